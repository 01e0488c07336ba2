using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using GameHost;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J31 LAN game through the lobby, J32 Google Play rooms, and the transport's echo screen.</summary>
	public class MultiplayerTests
	{
		/// <summary>Notes the first field of every message the game's listeners get.</summary>
		class Heard : IMultiplayerSync
		{
			public readonly List<string> Tags = new List<string>();
			public void OnMessageReceived(string[] message) => Tags.Add(message[0]);
			public string GetID() => "";
			public void SendMessage(string message) { }
		}

		static List<string> Roster => PlayersManager.Instance.Players.Select(p => p.Id).ToList();

		/// <summary>Steps frames until done, within a wall-clock limit (the other side of a LAN game runs in its own time).</summary>
		static bool StepUntil(Func<bool> done, double seconds)
		{
			var clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < seconds) Engine.Step();
			return done();
		}

		/// <summary>The host is a second Player (its own process, fed typed commands); this process is the client that joins it.</summary>
		[Fact]
		public void ALanGameSharesTheRosterChatAndTheHostsCar()
		{
			var output = new StringBuilder();
			var start = new ProcessStartInfo("dotnet", "\"" + typeof(Scenes).Assembly.Location + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
			start.Environment["GAME_DATA_PATH"] = GameRun.NewDataFolder();
			using Process host = Process.Start(start);
			host.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
			host.BeginOutputReadLine();
			Func<string, bool> hostSaid = text => { lock (output) return output.ToString().Contains(text); };
			try
			{
				GameRun.Boot();
				var heard = new Heard();
				MultiplayerController.Instance.AddListener(heard);
				GameRun.Do("type 127.0.0.1");
				host.StandardInput.Write("type 127.0.0.1\ntap _btnCreateGame\nscreen\nwait 20\n");
				host.StandardInput.Flush();
				Assert.True(StepUntil(() => hostSaid("_txStatus: Is Match Started"), 120)); // Create's callback came back
				GameRun.Do("tap _btnJoinGame");
				Assert.True(StepUntil(() => Roster.Count == 2, 120));
				Assert.Equal(MultiplayerController.Instance.GetSelfID(), Roster[0]);
				GameRun.Do("type hi");
				GameRun.Do("click Send Text");
				host.StandardInput.Write("tap _btnStartGame\nwait 2\ntap _btnclose\npress _ThrottleButton\nwait 10\nquit\n");
				host.StandardInput.Flush();
				string hostId = Roster[1];
				Func<CarController> hostCar = () => UnityEngine.Object.FindObjectsOfType<CarController>().FirstOrDefault(c => c.Id == hostId);
				StepUntil(() => hostCar()?.transform.position.z > 100 || host.HasExited, 300);
				Assert.True(hostCar()?.transform.position.z > 100, output.ToString());
				Assert.Subset(new HashSet<string> { "P", "Po", "Ms", "S", "Ct" }, new HashSet<string>(heard.Tags)); // roster, pong, chat echo, start, car sync
				Assert.DoesNotContain("0", heard.Tags); // the transport's empty "0/0/" never reaches the game
				Assert.True(host.WaitForExit(120000));
				host.WaitForExit(); // and its output is all read
				Assert.True(hostSaid("Text received from client: hi"));
				Assert.True(hostSaid("IsMultiplayerGame   2 players"));
			}
			finally
			{
				if (!host.HasExited) host.Kill();
			}
		}

		/// <summary>A client's copy of another car is marked on the map, takes its speed and spin from "Ct" and extrapolates both alike.</summary>
		[Fact]
		public void AClientsCopyOfACarIsOnTheMapAndExtrapolatesSpinAsItDoesSpeed()
		{
			GameRun.Boot();
			GameRun.Do("type 127.0.0.1", "tap _btnCreateGame", "tap _btnLeaveRoom");
			Assert.DoesNotContain("can't open UDP port", GameRun.Logged("tap _btnCreateGame")); // the room left let its port go
			GameRun.Do("tap _btnLeaveRoom");
			GameRun.Do("tap _btnJoinGame");
			MultiplayerController.Instance.OnMessageReceived("P/77/0/0/0/0/0");
			MultiplayerController.Instance.OnMessageReceived("S/SceneInGame/");
			Func<CarController> copy = () => UnityEngine.Object.FindObjectsOfType<CarController>().FirstOrDefault(c => c.Id == "77");
			Assert.True(Scenes.RunUntil(() => copy() != null, 500));
			Engine.Step(2);
			Assert.Single((List<GameObject>)Inspector.Get(UnityEngine.Object.FindObjectOfType<Gps>(), "_mpCarSprite")); // the map marks it
			Rigidbody body = copy().CarRigidbody;
			body.velocity = body.angularVelocity = Vector3.zero;
			((IMultiplayerSync)copy().GetComponent<CarMultiplayer>()).OnMessageReceived("Ct/77/4/0/80/0/0/0/1/0/0/3/0/3/0/99/".Split('/'));
			Assert.Equal(body.velocity.z, body.angularVelocity.y);
			CarMultiplayer sync = copy().GetComponent<CarMultiplayer>();
			float ahead = ((Vector3)Inspector.Get(sync, "_targetPosition")).z - 80, turned = ((Quaternion)Inspector.Get(sync, "_targetRotation")).eulerAngles.y * Mathf.Deg2Rad;
			Assert.Equal(ahead, turned, 3); // metres ahead as radians turned
		}

		[Fact]
		public void TheEchoScreenEchoesOverTheTransport()
		{
			GameRun.Start();
			new GameObject("Server").AddComponent<TestLLAPI>().Set("id", 1);
			new GameObject("Client").AddComponent<TestLLAPI>().Set("id", 2);
			Engine.Step();
			GameRun.Do("click start server");
			GameRun.Do("click start client");
			GUI.HostBeginPass();
			Engine.GuiPass();
			Assert.Equal(new[] { "Sent: 1", "Recv: 2", "Sent: 2", "Recv: 1" }, GUI.HostDrawn.Where(d => d.Kind == "Label").Select(d => d.Text));
		}

		[Fact]
		public void AGooglePlayRoomSignsInHostsAndTalksWithAPeer()
		{
			GameRun.Start();
			Environment.SetEnvironmentVariable("GAME_MULTIPLAYER", "gps");
			PlayGamesPlatform.HostSignInFails = true;
			try { Assert.True(Scenes.Boot()); }
			finally { Environment.SetEnvironmentVariable("GAME_MULTIPLAYER", null); }
			PlayGamesPlatform.HostSignInFails = false;
			GameRun.Do("tap _btnLogin");
			TextMesh status = Commands.Find("_txStatus").GetComponent<TextMesh>();
			Assert.Equal("Login successfull", status.text);
			GameRun.Do("tap _btnCreateGame");
			Assert.Equal("Is Match Started", status.text);
			var room = PlayGamesPlatform.Instance.RealTime;
			room.HostAddPeer("p_peer");
			foreach (string m in new[] { "P/p_peer/3/1/0/0/0", "Mc/hello/", "Pi/p_peer/" }) room.HostPeerSend("p_peer", Encoding.ASCII.GetBytes(m), false);
			Assert.Equal(new[] { "p_self", "p_peer" }, Roster);
			var heard = room.HostReceived["p_peer"].Select(d => Encoding.ASCII.GetString(d).TrimEnd('\0')).ToList();
			Assert.Equal(new[] { "P/p_self/0/0/0/0/0", "P/p_peer/3/1/0/0/0", "Ms/hello/", "Po/p_peer/" }, heard);
			Assert.All(room.HostReceived["p_peer"], d => Assert.DoesNotContain((byte)0, d)); // sent as long as written, not padded
			GameRun.Do("tap _btnLeaveRoom");
			Assert.Null(Commands.Find("_btnStartGame")); // no match to start without a room
			Assert.NotNull(Commands.Find("_btnJoinGame")); // still signed in: host or join again
			Assert.DoesNotContain("Exception", GameRun.Logged("click Send Text")); // no room, so no server to send to
			PlayGamesPlatform.Instance.SignOut(); // the session is lost: Create makes no room
			GameRun.Do("tap _btnCreateGame");
			Assert.Null(Commands.Find("_btnStartGame"));
			GameRun.Do("tap _btnLeaveRoom", "tap _btnLogin", "tap _btnJoinGame");
			Assert.Equal("Conectado", status.text);
			room.HostAddPeer("p_peer");
			room.HostPeerSend("p_peer", Encoding.ASCII.GetBytes("Po/p_self/"), false);
			Assert.InRange(MultiplayerController.Instance.Ping, 0f, 0.5f); // the round trip, within the join's frames
			GPSMultiplayer.Instance.OnRoomConnected(false); // Play Games reports the room lost
			Assert.Equal("Conectado: Error", status.text);
		}
	}
}
