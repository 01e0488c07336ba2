/// <summary>
/// An object that takes part in a multiplayer game: it gets every message split on '/'.
/// </summary>
public interface IMultiplayerSync {
	void OnMessageReceived(string[] message);
	string GetID();
	void SendMessage(string message);
}
