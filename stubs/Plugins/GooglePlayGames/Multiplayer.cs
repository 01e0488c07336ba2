// Stand-in for Google Play Games' real-time multiplayer (GooglePlayGames.BasicApi.Multiplayer): a room connects the
// signed-in local player alone, as its server, on the next frame. A test may add peers (HostAddPeer), send as a peer
// (HostPeerSend) and read what each peer received (HostReceived).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PluginStandIns;

namespace GooglePlayGames.BasicApi.Multiplayer {
	public interface RealTimeMultiplayerListener {
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnParticipantLeft(Participant participant);
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class Participant {
		internal Participant(string id) { ParticipantId = id; }
		public string ParticipantId { get; private set; }
		public override string ToString() { return ParticipantId; }
	}

	public class Invitation {
		public enum InvitationTypes { RealTime }

		internal Invitation(string id, Participant inviter) { InvitationId = id; Inviter = inviter; }
		public InvitationTypes InvitationType { get { return InvitationTypes.RealTime; } }
		public string InvitationId { get; private set; }
		public Participant Inviter { get; private set; }
	}

	public class RealTimeMultiplayerClient {
		public const string SelfId = "p_self";
		readonly PlayGamesPlatform _platform;
		readonly Participant _self = new Participant(SelfId);
		readonly List<Participant> _peers = new List<Participant>();
		RealTimeMultiplayerListener _listener;
		Invitation _room;

		/// <summary>Test hook: the messages each peer received from the local player, by peer id.</summary>
		public readonly Dictionary<string, List<byte[]>> HostReceived = new Dictionary<string, List<byte[]>>();

		internal RealTimeMultiplayerClient(PlayGamesPlatform platform) { _platform = platform; }

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) { Join(listener); }
		public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) { Join(listener); }
		public void AcceptFromInbox(RealTimeMultiplayerListener listener) { Join(listener); }
		public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener) { Join(listener); }
		public void DeclineInvitation(string invitationId) { Debug.Log("PlayGames: invitation " + invitationId + " declined"); }

		void Join(RealTimeMultiplayerListener listener)
		{
			_listener = listener;
			bool ok = _platform.IsAuthenticated();
			_peers.Clear();
			_room = ok ? new Invitation("room_" + Time.frameCount, _self) : null;
			Debug.Log("PlayGames: room " + (ok ? "opened, local player alone as server" : "failed, not signed in"));
			NextFrame.Run(() => {
				if (ok)
					listener.OnRoomSetupProgress(100f);
				listener.OnRoomConnected(ok);
			});
		}

		public void LeaveRoom()
		{
			RealTimeMultiplayerListener listener = _listener;
			_room = null;
			_peers.Clear();
			_listener = null;
			Debug.Log("PlayGames: room left");
			if (listener != null)
				NextFrame.Run(listener.OnLeftRoom);
		}

		public Participant GetSelf() { return _self; }

		public List<Participant> GetConnectedParticipants()
		{
			List<Participant> all = _room == null ? new List<Participant>() : new List<Participant>(_peers) { _self };
			return all.OrderBy(p => p.ParticipantId, StringComparer.Ordinal).ToList();
		}

		/// <summary>The invitation of the open room; its inviter, the room's server, is the local player.</summary>
		public Invitation GetInvitation() { return _room; }

		public void SendMessageToAll(bool reliable, byte[] data)
		{
			foreach (Participant p in _peers)
				HostReceived[p.ParticipantId].Add(data);
		}

		public void SendMessage(bool reliable, string participantId, byte[] data)
		{
			if (_peers.Any(p => p.ParticipantId == participantId))
				HostReceived[participantId].Add(data);
		}

		/// <summary>Test hook: a peer joins the open room.</summary>
		public void HostAddPeer(string id)
		{
			if (_room == null)
				throw new InvalidOperationException("No room is open");
			_peers.Add(new Participant(id));
			HostReceived[id] = new List<byte[]>();
			_listener.OnPeersConnected(new[] { id });
		}

		/// <summary>Test hook: a peer of the open room sends a message to the local player.</summary>
		public void HostPeerSend(string id, byte[] data, bool reliable)
		{
			if (!_peers.Any(p => p.ParticipantId == id))
				throw new InvalidOperationException("No peer " + id + " in the room");
			_listener.OnRealTimeMessageReceived(reliable, id, data);
		}
	}
}
