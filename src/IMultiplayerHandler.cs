using System;

/// <summary>
/// A multiplayer transport (Google Play real-time rooms or LAN) as MultiplayerController drives it.
/// </summary>
public interface IMultiplayerHandler {
	void SignIn(Action<bool> callback);
	void LeaveRoom();
	void CreateWithInvitationScreen(int MinOpponents, int MaxOpponents, Action<bool, string, string, string> callback);
	void AccesptFromInbox();
	void SendPacket(string message);
	void SendPacket(string message, string participantId);
	bool IsLogedIn();
	string GetSelf();
	string GetServerId();
	void AddListener(MPListener listener);
	void RemoveListener(MPListener listener);
}
