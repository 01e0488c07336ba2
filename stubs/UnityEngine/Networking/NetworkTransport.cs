// Stand-in for UnityEngine.Networking's NetworkTransport (LLAPI): real UDP sockets on this machine with a tiny connection protocol
// (connect request and accept, data, disconnect datagrams), so two Players can play a LAN game. Connection ids count from 1 per host.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
	public static class NetworkTransport
	{
		// A datagram: kind, the sender's connection id, the receiver's connection id (0 in a request), channel, then the payload.
		const byte Request = 1, Accept = 2, Payload = 3, Close = 4;
		const int HeaderSize = 10;
		/// <summary>
		/// These are fixed here. Unity takes the connect timeout and the number of connect attempts
		/// from the ConnectionConfig, which this stub does not read.
		/// </summary>
		const double RetrySeconds = 0.5, ConnectTimeoutSeconds = 10;

		sealed class Host
		{
			public UdpClient Socket;
			public int Max, NextId = 1;
			public readonly Dictionary<int, Link> Links = new Dictionary<int, Link>();
		}

		sealed class Link
		{
			public IPEndPoint Remote;
			public int RemoteId;
			public bool Open;
			public double Started, LastTry;
		}

		static readonly Dictionary<int, Host> _hosts = new Dictionary<int, Host>();
		static readonly Queue<(NetworkEventType type, int host, int connection, int channel, byte[] data, NetworkError error)> _events = new Queue<(NetworkEventType, int, int, int, byte[], NetworkError)>();
		static readonly Stopwatch _clock = Stopwatch.StartNew();
		static int _nextHost;

		static double Now => _clock.Elapsed.TotalSeconds;

		/// <summary>
		/// Empty here, and hosts open without it; in Unity, Init sets up the transport and is to be
		/// called before any other NetworkTransport call.
		/// </summary>
		public static void Init()
		{
		}

		public static void Shutdown()
		{
			foreach (Host host in _hosts.Values)
				host.Socket?.Dispose();
			_hosts.Clear();
			_events.Clear();
			_nextHost = 0;
		}

		/// <summary>A UDP socket on the port (0: any free port); -1 when the port can't be had.</summary>
		public static int AddHost(HostTopology topology, int port = 0, string ip = null)
		{
			try
			{
				UdpClient socket = new UdpClient(new IPEndPoint(ip == null ? IPAddress.Any : IPAddress.Parse(ip), port));
				return Add(new Host { Socket = socket, Max = topology.MaxDefaultConnections });
			}
			catch (SocketException e)
			{
				Debug.LogError("NetworkTransport: can't open UDP port " + port + ": " + e.Message);
				return -1;
			}
		}

		/// <summary>WebSocket peers are browsers, and none run here: the host is made but listens on nothing, leaving the UDP port to AddHost.</summary>
		public static int AddWebsocketHost(HostTopology topology, int port, string ip = null) => Add(new Host { Max = topology.MaxDefaultConnections });

		static int Add(Host host)
		{
			_hosts[_nextHost] = host;
			return _nextHost++;
		}

		/// <summary>Starts connecting; a ConnectEvent follows when the peer accepts, a DisconnectEvent (Timeout) if it never does.</summary>
		public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error)
		{
			error = (byte)NetworkError.WrongHost;
			if (!_hosts.TryGetValue(hostId, out Host host) || host.Socket == null)
				return 0;
			IPAddress ipAddress = null;
			try
			{
				ipAddress = IPAddress.TryParse(address, out IPAddress parsed) ? parsed : Array.Find(Dns.GetHostAddresses(address), a => a.AddressFamily == AddressFamily.InterNetwork);
			}
			catch (SocketException)
			{
			}
			error = (byte)NetworkError.DNSFailure;
			if (ipAddress == null)
				return 0;
			int id = host.NextId++;
			host.Links[id] = new Link { Remote = new IPEndPoint(ipAddress, port), Started = Now, LastTry = Now };
			Post(host, id, Request, 0, null, 0);
			error = (byte)NetworkError.Ok;
			return id;
		}

		public static bool Disconnect(int hostId, int connectionId, out byte error)
		{
			if (!Find(hostId, connectionId, out Host host, out Link link, out error))
				return false;
			if (link.Open)
				Post(host, connectionId, Close, 0, null, 0);
			host.Links.Remove(connectionId);
			return true;
		}

		public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
		{
			if (!Find(hostId, connectionId, out Host host, out Link link, out error))
				return false;
			if (!link.Open)
			{
				error = (byte)NetworkError.WrongOperation;
				return false;
			}
			// Every channel, Reliable or not, goes out as one plain UDP datagram sent once. Unity
			// resends on Reliable channels until the datagram is acknowledged, so a datagram lost
			// here is simply lost.
			Post(host, connectionId, Payload, (byte)channelId, buffer, size);
			return true;
		}

		/// <summary>The next event of any host, or Nothing; never waits.</summary>
		public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			Poll();
			hostId = connectionId = channelId = receivedSize = 0;
			error = (byte)NetworkError.Ok;
			if (_events.Count == 0)
				return NetworkEventType.Nothing;
			var e = _events.Dequeue();
			(hostId, connectionId, channelId, error) = (e.host, e.connection, e.channel, (byte)e.error);
			if (e.data != null)
			{
				receivedSize = Math.Min(e.data.Length, bufferSize);
				Buffer.BlockCopy(e.data, 0, buffer, 0, receivedSize);
				if (e.data.Length > bufferSize)
					error = (byte)NetworkError.MessageToLong;
			}
			return e.type;
		}

		static bool Find(int hostId, int connectionId, out Host host, out Link link, out byte error)
		{
			link = null;
			error = (byte)NetworkError.WrongHost;
			if (!_hosts.TryGetValue(hostId, out host))
				return false;
			error = (byte)NetworkError.WrongConnection;
			if (!host.Links.TryGetValue(connectionId, out link))
				return false;
			error = (byte)NetworkError.Ok;
			return true;
		}

		static void Post(Host host, int connectionId, byte kind, byte channel, byte[] data, int size)
		{
			Link link = host.Links[connectionId];
			byte[] datagram = new byte[HeaderSize + size];
			datagram[0] = kind;
			BitConverter.TryWriteBytes(datagram.AsSpan(1), connectionId);
			BitConverter.TryWriteBytes(datagram.AsSpan(5), link.RemoteId);
			datagram[9] = channel;
			if (size > 0)
				Buffer.BlockCopy(data, 0, datagram, HeaderSize, size);
			try
			{
				host.Socket.Send(datagram, datagram.Length, link.Remote);
			}
			catch (SocketException)
			{
				// An unreachable address: the connection times out.
			}
		}

		static void Poll()
		{
			foreach (var (hostId, host) in _hosts)
			{
				if (host.Socket == null)
					continue;
				foreach (var (id, link) in new List<KeyValuePair<int, Link>>(host.Links))
				{
					// Open connections are skipped, so one whose peer vanishes without sending a
					// Close datagram stays open here. Unity's transport drops such a connection
					// after its DisconnectTimeout and raises a DisconnectEvent.
					if (link.Open)
						continue;
					if (Now - link.Started > ConnectTimeoutSeconds)
					{
						host.Links.Remove(id);
						_events.Enqueue((NetworkEventType.DisconnectEvent, hostId, id, 0, null, NetworkError.Timeout));
					}
					else if (Now - link.LastTry > RetrySeconds)
					{
						link.LastTry = Now;
						Post(host, id, Request, 0, null, 0);
					}
				}
				while (true)
				{
					IPEndPoint from = null;
					byte[] d;
					try
					{
						if (host.Socket.Available == 0)
							break;
						d = host.Socket.Receive(ref from);
					}
					catch (SocketException)
					{
						break;
					}
					if (d.Length >= HeaderSize)
						Take(hostId, host, from, d);
				}
			}
		}

		static void Take(int hostId, Host host, IPEndPoint from, byte[] d)
		{
			int sender = BitConverter.ToInt32(d, 1), target = BitConverter.ToInt32(d, 5);
			host.Links.TryGetValue(target, out Link link);
			switch (d[0])
			{
				case Request:
					// A repeated request (our accept was lost) gets the same connection again.
					int id = 0;
					foreach (var (known, l) in host.Links)
						if (l.Open && l.RemoteId == sender && l.Remote.Equals(from))
							id = known;
					if (id == 0)
					{
						if (host.Links.Count >= host.Max)
							return;
						id = host.NextId++;
						host.Links[id] = new Link { Remote = from, RemoteId = sender, Open = true };
						_events.Enqueue((NetworkEventType.ConnectEvent, hostId, id, 0, null, NetworkError.Ok));
					}
					Post(host, id, Accept, 0, null, 0);
					break;
				case Accept:
					if (link != null && !link.Open && link.Remote.Port == from.Port)
					{
						link.RemoteId = sender;
						link.Open = true;
						_events.Enqueue((NetworkEventType.ConnectEvent, hostId, target, 0, null, NetworkError.Ok));
					}
					break;
				case Payload:
					if (link != null && link.Open && link.RemoteId == sender)
						_events.Enqueue((NetworkEventType.DataEvent, hostId, target, d[9], d.AsSpan(HeaderSize).ToArray(), NetworkError.Ok));
					break;
				case Close:
					if (link != null && link.RemoteId == sender)
					{
						host.Links.Remove(target);
						_events.Enqueue((NetworkEventType.DisconnectEvent, hostId, target, 0, null, NetworkError.Ok));
					}
					break;
			}
		}
	}
}
