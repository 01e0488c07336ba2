// Stand-in for UnityEngine.Networking's NetworkEventType and NetworkError: what NetworkTransport.Receive found, and the error codes its calls give out (as a byte).
namespace UnityEngine.Networking
{
	public enum NetworkEventType { DataEvent, ConnectEvent, DisconnectEvent, Nothing }

	public enum NetworkError { Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong, WrongOperation, VersionMismatch, CRCMismatch, DNSFailure }
}
