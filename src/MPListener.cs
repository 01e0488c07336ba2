/// <summary>
/// Receives what a multiplayer handler hears: room connection results and raw messages.
/// </summary>
public interface MPListener {
	void OnMessageReceived(string message);
	void OnRoomConnected(bool success);
}
