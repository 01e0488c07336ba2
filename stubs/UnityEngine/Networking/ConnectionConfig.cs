// Stand-in for UnityEngine.Networking's ConnectionConfig, QosType and HostTopology: the channels and connection limit a NetworkTransport host is set up with.
namespace UnityEngine.Networking
{
	public enum QosType { Unreliable, Reliable }

	public class ConnectionConfig
	{
		byte _channels;

		/// <summary>Returns the new channel's id. Loopback loses nothing, so every kind of channel is sent the same way.</summary>
		public byte AddChannel(QosType value) => _channels++;
	}

	public class HostTopology
	{
		public int MaxDefaultConnections { get; }

		public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections) => MaxDefaultConnections = maxDefaultConnections;
	}
}
