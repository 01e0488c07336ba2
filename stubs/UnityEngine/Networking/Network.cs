// Stand-in for UnityEngine's legacy Network.player: this machine's loopback address, where LAN games run here.
namespace UnityEngine
{
	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}

	public struct NetworkPlayer
	{
		public string ipAddress => "127.0.0.1";
	}
}
