// Stand-in for Google Play Games' native real-time manager type: the game only names it for a field that nothing sets.
namespace GooglePlayGames.Native.PInvoke {
	public class RealtimeManager {
	}
}
