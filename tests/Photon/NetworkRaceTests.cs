using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;
using RageRun.Tests.Race;
using RageRun.Tests.Screens;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace RageRun.Tests.Photon
{
	/// <summary>The networked race: the race world of the race tests with the player prefab's network parts, entered
	/// from a room of the Photon stand-in as the room jobs leave it (my room, the map set, the master starts the game).</summary>
	public class NetworkRaceTests : IDisposable
	{
		NetworkRoom room;
		UINetworkHelper helper;
		RageRun.Server.GameServer server;
		readonly List<byte> events = new List<byte>();

		public NetworkRaceTests()
		{
			Host.Reset();
			PhotonServer.Reset();
			RaceWorld.WithPropsBox = false; RaceWorld.BoxProps = null; RaceWorld.FinishX = 40f; RaceWorld.SlowStripX = null; RaceWorld.WallX = null;
		}

		public void Dispose()
		{
			PhotonNetwork.OnEventCall -= Record;
			Host.Reset();
			PhotonServer.Reset();
			RaceWorld.Networked = false;
			Global.Clear();
			Global.IsNetworkGame = false;
			RaceWorld.FinishX = 120f;
			if (server != null) server.Dispose();
		}

		void Record(byte code, object content, int sender) { events.Add(code); }

		static void Until(Func<bool> condition, int frames = 300) { Assert.True(Host.RunUntil(condition, frames), (GameManager.Instance == null ? "" : "players " + string.Join(",", GameManager.Instance.Players.Select(p => p.Player == null ? "?" : p.Id)) + " scene " + Host.LoadedScene) + "\n" + Log()); }

		static string Log() { lock (Debug.Lines) return string.Join("\n", Debug.Lines.Where(l => !l.StartsWith("I")).Distinct().Take(15)); }

		/// <summary>Signs me in and connects as the main menu does, makes my room through the join window with the AI players
		/// and the other players given (each signed up through his quick start, ready), sets the map if one is given (else
		/// the room stays on "random"), and starts the game as its master, through the count-down and the Loading scene to
		/// the race; returns the other players.</summary>
		PhotonPlayer[] EnterRace(string map, int aiCount, params string[] others)
		{
			server = ScreenKit.StartServer();
			var ui = ScreenKit.StartScreens();
			room = new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			helper = new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			new GameObject("UIAcrossScene").AddComponent<UI.UIAcrossScene>();
			Host.Frame();
			ScreenKit.SignIn(ui, "me");
			RageRun.Example.Scenes.RegisterAll();
			RaceWorld.Networked = true;
			RaceWorld.Assets();
			// the other maps of the game's table as the editor holds them: laid out as the test's map, with their series' assets
			foreach (var id in MapLoader.Maps.Where(m => m != RaceWorld.Map))
			{
				Host.RegisterScene(id, () => Application.LoadLevelAdditive(RaceWorld.Map));
				Host.AddResource("Sounds_" + id.Substring(0, 2) + "/bgm", new AudioClip { name = "bgm", length = 60f });
				foreach (var scheme in new[] { "common", "night" }) Host.AddResource("_MapBackGround/" + id.Substring(0, 2) + "_" + scheme + "_bg", new GameObject("background"));
			}
			UINetworkHelper.Connect(); // as the main menu connects
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
			JoinOrCreateGame.Action = JoinGameAction.CreateRoom;
			var join = new GameObject("UINetdingGame").AddComponent<JoinOrCreateGame>();
			join.StartJoin();
			join.CanJoinIn = true;
			Until(() => PhotonNetwork.room != null);
			PhotonNetwork.isMessageQueueRunning = true;
			var remote = others.Select(n => RoomJobTests.OtherJoins(server, PhotonNetwork.room, n)).ToArray();
			foreach (var p in remote) PhotonServer.SendOperationAs(p, (byte)MomoClientOperations.UIChangeReadiness, new Dictionary<byte, object> { { 0, true } });
			for (int i = 0; i < aiCount; i++) { var ai = RaceWorld.Bot(i); room.AddAIPlayer(RaceWorld.BotProperties(ai), ai); }
			Until(() => room.PlayerCount == 1 + aiCount + others.Length && remote.All(p => room.GetPlayerByRoleId(p.customProperties["r"].ToString()).Data.IsReady));
			if (map != null) helper.MasterSetMap(map, false);
			UI.UIAcrossScene.Instance.fcStartMultiplayerGames();
			Until(() => Host.LoadedScene == "Loading", 400);
			Until(() => GameManager.Instance != null && Me != null, 400);
			PhotonNetwork.OnEventCall += Record;
			return remote;
		}

		static PlayerController Me { get { return GameManager.Instance.MyPlayer; } }

		[Fact]
		public void PositionReportsAndTheAIFinishGiveRanksThroughTheServersFinishEvent()
		{
			EnterRace(RaceWorld.Map, 1);
			var game = GameManager.Instance;
			Until(() => game.Players.Count == 2, 100);
			Assert.True(Me.IsMine);
			Assert.NotNull(Me.GetComponent<PhotonView>());
			// every player's 114 brings the start (13)
			Until(() => Me.IsStarted, 400);
			Assert.Equal(new byte[] { 13 }, events.Where(e => e == 14 || e == 13).ToArray());
			var bot = game.Players.First(p => p.IsAI);
			// I wait: the AI crosses first, and its finish (102) comes back ranked first
			Me.StopPlayerMovement(1000f);
			Until(() => bot.Player.IsRanked, 900);
			Assert.Equal(1, bot.Player.Rank);
			Assert.Contains(PhotonServer.Operations, o => o.Code == 102 && (string)o.Parameters[0] == bot.Id);
			// it reports its time in the race, in seconds
			Assert.InRange(float.Parse((string)PhotonServer.Operations.First(o => o.Code == 102).Parameters[1]), 0f, 600f);
			// the first finish starts the end-of-race count-down (14) for those still racing
			Until(() => events.Contains(14));
			Assert.True(GameManager.Instance.ComponentsCache.TheRaceCounter.gameObject.activeSelf);
			Me.ActivePlayerMovement();
			// my reliable position report past the line (101) ranks me second, and the game ends (15)
			Until(() => Me.Player.IsRanked, 900);
			Assert.Equal(2, Me.Player.Rank);
			Assert.Contains(PhotonServer.Operations, o => o.Code == 101 && o.Reliable && o.Sender.isLocal);
			// my finish shows the settlement, a row per ranked player in rank order, the power buttons gone
			var settlement = game.ComponentsCache.Settlement.GetComponent<RaceSettlementManager>();
			Assert.True(settlement.TextSucc.activeSelf);
			Assert.False(game.ComponentsCache.PowerButtons.gameObject.activeSelf);
			Until(() => new[] { "bot0", "me" }.SequenceEqual(settlement.Settlements.Where(r => r.gameObject.activeSelf).Select(r => r.PlayerName.Text)));
			Until(() => events.Contains(15));
			Assert.Equal(2, events.Count(e => e == 1));
		}

		[Fact]
		public void APropsFiredByAnotherPlayerReachesItsTargetHere()
		{
			RaceWorld.FinishX = 1000f;
			var bob = EnterRace(RaceWorld.Map, 0, "Bob")[0];
			// Bob's client spawns his player just ahead of mine (this machine gets its copy) and is ready for the race
			PhotonServer.InstantiateAs(bob, "_Players/Player", new Vector3(3f, 0.5f, 0f), Quaternion.identity, Spawned(bob));
			PhotonServer.SendOperationAs(bob, (byte)MomoClientOperations.PlayerReadyForStartRace, null);
			Until(() => GameManager.Instance.Players.Count == 2);
			var his = GameManager.Instance.GetPlayerById(bob.customProperties["i"].ToString());
			Assert.False(his.IsMine);
			Until(() => Me.IsStarted, 400);
			Assert.False(Me.IsInSlowEffect);
			// Bob fires a bubble at me: his copy here releases it once its state is due, and it flies to me
			PhotonServer.SendRpcAs(bob, his.GetComponent<PhotonView>().viewID, "RPCPlayerReleasePropsHandler",
				his.transform.position.x, his.transform.position.y, 0f, Vector2.zero, (int)PropsType.Bubble, Me.transform.position, GameManager.GetCurrentPlayerId());
			Until(() => Me.IsInSlowEffect, 90);
			Assert.Contains(PropsType.Bubble, Me.Player.PlayerProps);
			Assert.False(his.IsInSlowEffect);
		}

		/// <summary>What his client's PlayerSpawner sends with his player: character, user id, name, role id.</summary>
		static object[] Spawned(PhotonPlayer p) { return new[] { p.customProperties["c"], p.customProperties["i"], p.customProperties["n"], p.customProperties["r"] }; }

		[Fact]
		public void TwoSignedInHumansRaceOnARandomMapTheOneWhoNeverFinishesIsStoppedAndBothArePaidByTheirRanks()
		{
			RaceWorld.WithPropsBox = true;
			RaceWorld.BoxProps = PropsType.Bubble;
			RaceWorld.FinishX = 120f;
			// Bob, signed in on his own machine, joins the room I make and gets ready; the room stays on "random"
			var bob = EnterRace(null, 0, "Bob")[0];
			Assert.Contains(Global.CurrentMap, MapLoader.Maps);
			PhotonServer.InstantiateAs(bob, "_Players/Player", new Vector3(-1.5f, 0.5f, 0f), Quaternion.identity, Spawned(bob));
			PhotonServer.SendOperationAs(bob, (byte)MomoClientOperations.PlayerReadyForStartRace, null);
			Until(() => Me != null && Me.IsStarted, 400);
			var his = GameManager.Instance.GetPlayerById(bob.customProperties["i"].ToString());
			// Bob jumps well ahead: his copy here takes his place and jumps; my own jump goes to him
			PhotonServer.SendRpcAs(bob, his.GetComponent<PhotonView>().viewID, "RPCJumpEvent", 35f, 0.5f, new Vector2(8f, 10f), false);
			Until(() => his.transform.position.x >= 35f && his.transform.position.y > 0.6f, 15);
			Me.CharacterController.DoJump(false);
			Assert.Contains(PhotonServer.Rpcs, r => r.Method == "RPCJumpEvent" && r.Sender.isLocal);
			// the box's bubble, fired from my props button, goes to his machine aimed at him
			Until(() => Me.HasPropsInSlot1, 400);
			GameObject.Find("ButtonProps1").GetComponent<tk2dUIItem>().Press();
			Until(() => PhotonServer.Rpcs.Any(r => r.Method == "RPCPlayerReleasePropsHandler" && (PropsType)r.Parameters[4] == PropsType.Bubble && Equals(r.Parameters[6], bob.customProperties["i"])), 30);
			// Bob's client reports his way unreliably, then his pass of the line reliably: he is first
			Me.StopPlayerMovement(1000f);
			PhotonServer.SendOperationAs(bob, PhotonServer.OpPositionReport, new Dictionary<byte, object> { { 0, 20f }, { 1, 1f } }, false);
			Host.RunFrames(5);
			Assert.False(his.Player.IsRanked);
			PhotonServer.SendOperationAs(bob, PhotonServer.OpPositionReport, new Dictionary<byte, object> { { 0, RaceWorld.FinishX + 1f }, { 1, 2f } });
			Until(() => his.Player.IsRanked);
			Assert.Equal(1, his.Player.Rank);
			// I never reach the line: when the count-down his finish started is over, the server stops me second
			Until(() => events.Contains(14));
			Until(() => Me.Player.IsRanked, (PhotonServer.RaceCountDownSeconds + 1) * 30);
			Assert.Equal(2, Me.Player.Rank);
			var settlement = GameManager.Instance.ComponentsCache.Settlement.GetComponent<RaceSettlementManager>();
			Assert.True(settlement.TextFail.activeSelf);
			// the server's result: both in the settlement, each paid by his rank, and the room out of the race
			Until(() => Global.Results != null && Global.Results.Count > 0, 900);
			Assert.Equal(new[] { "Bob", "me" }, Global.Results.Select(r => r.Name));
			Assert.Equal(new[] { "Bob", "me" }, settlement.Settlements.Where(r => r.gameObject.activeSelf).Select(r => r.PlayerName.Text));
			Assert.Equal(1400, server.Api.Roles[bob.customProperties["r"].ToString()].Gold);
			Assert.Equal(1300, server.Api.Roles[MomoClient.CurrentPlayer.Id].Gold);
			// the Race scene left for the rank screen with no error; again from there: back in the room; I leave it, and the
			// lobby lists it out of the race
			lock (Debug.Lines) Debug.Lines.Clear();
			Until(() => Host.LoadedScene == "Rank", 300);
			Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception"));
			// my level rose: the level-up window opens, and I close it
			Until(() => UI.UIGradeUp.Instance.goRoot.activeSelf);
			UI.UIGradeUp.Instance.Close();
			UnityEngine.Object.FindObjectOfType<UI.UISettlement>().OnAgainClicked();
			Until(() => UINetworkHelper.CurrentInstance != null, 300);
			UINetworkHelper.CurrentInstance.LeaveGame();
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
			var list = GameRoomInfo.GetRoomsByType(GameType.Mixed);
			int refreshed = 0;
			list.Refreshed += l => refreshed++;
			list.Refresh();
			Until(() => refreshed == 1);
			Assert.False(list.Data.Single().IsInRace);
		}
	}
}
