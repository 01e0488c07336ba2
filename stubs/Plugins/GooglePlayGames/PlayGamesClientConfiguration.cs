// Stand-in for Google Play Games' client configuration (GooglePlayGames.BasicApi): it holds what the game's builder sets.
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi {
	/// <summary>
	/// Holds only the saved-games flag and the invitation delegate that the builder sets.
	/// </summary>
	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

	public class PlayGamesClientConfiguration {
		public bool SavedGamesEnabled { get; private set; }
		public InvitationReceivedDelegate InvitationDelegate { get; private set; }

		public class Builder {
			readonly PlayGamesClientConfiguration _config = new PlayGamesClientConfiguration();

			public Builder EnableSavedGames() { _config.SavedGamesEnabled = true; return this; }
			public Builder WithInvitationDelegate(InvitationReceivedDelegate d) { _config.InvitationDelegate = d; return this; }
			public PlayGamesClientConfiguration Build() { return _config; }
		}
	}
}
