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

		static Hashtable Props(string id, string name)
		{
			return new Hashtable { { "i", id }, { "r", id }, { "s", "1" }, { "n", name }, { "l", "1" }, { "c", RaceWorld.Character } };
		}

		/// <summary>Connects, creates my room with the AI players and the other players given, sets the map, starts the
		/// game as its master and loads the race; returns the other players.</summary>
		PhotonPlayer[] EnterRace(int aiCount, params string[] others)
		{
			RaceWorld.Networked = true;
			RaceWorld.Prepare();
			room = new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			helper = new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			PhotonNetwork.player.SetCustomProperties(Props(RaceWorld.MyId, "me"));
			PhotonNetwork.ConnectUsingSettings("1");
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
			PhotonNetwork.CreateRoom("race", new RoomOptions { maxPlayers = 4 }, NetworkUtils.Lobby);
			Until(() => room.MyPlayer != null);
			var remote = others.Select(n => PhotonServer.AddRemotePlayer(PhotonNetwork.room, Props(n, n))).ToArray();
			foreach (var n in others) GameManager.SetCache(n, RaceWorld.PlayerInfo(n, RaceWorld.Character));
			foreach (var p in remote) PhotonServer.SendOperationAs(p, (byte)MomoClientOperations.UIChangeReadiness, new Dictionary<byte, object> { { 0, true } });
			for (int i = 0; i < aiCount; i++) { var ai = RaceWorld.Bot(i); room.AddAIPlayer(RaceWorld.BotProperties(ai), ai); }
			Until(() => room.PlayerCount == 1 + aiCount + others.Length);
			helper.MasterSetMap(RaceWorld.Map, false);
			bool started = false;
			helper.MasterStartedGame += (m, players) => started = true;
			helper.MasterStartGame();
			Until(() => started);
			PhotonNetwork.OnEventCall += Record;
			Assert.True(SceneManager.StartNetworkLevel());
			Host.RunFrames(3);
			return remote;
		}

		static PlayerController Me { get { return GameManager.Instance.MyPlayer; } }

		[Fact]
		public void PositionReportsAndTheAIFinishGiveRanksThroughTheServersFinishEvent()
		{
			EnterRace(1);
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
			// the first finish starts the end-of-race count-down (14) for those still racing
			Until(() => events.Contains(14));
			Assert.True(GameManager.Instance.ComponentsCache.TheRaceCounter.gameObject.activeSelf);
			Me.ActivePlayerMovement();
			// my reliable position report past the line (101) ranks me second, and the game ends (15)
			Until(() => Me.Player.IsRanked, 900);
			Assert.Equal(2, Me.Player.Rank);
			Assert.Contains(PhotonServer.Operations, o => o.Code == 101 && o.Reliable && o.Sender.isLocal);
			Until(() => events.Contains(15));
			Assert.Equal(2, events.Count(e => e == 1));
		}

		[Fact]
		public void MyFinishShowsTheSettlementWithTheRankedPlayersInRankOrder()
		{
			EnterRace(1);
			var game = GameManager.Instance;
			var settlement = game.ComponentsCache.Settlement.GetComponent<RaceSettlementManager>();
			Until(() => Me.IsStarted, 400);
			Until(() => Me.Player.IsRanked, 900);
			Assert.True(settlement.gameObject.activeSelf);
			Assert.True(settlement.TextSucc.activeSelf);
			Assert.False(game.ComponentsCache.PowerButtons.gameObject.activeSelf);
			// a row per ranked player, in rank order, once the AI's finish is shown too
			Until(() => game.Players.All(p => p.Player.IsRanked), 600);
			var names = game.Players.OrderBy(p => p.Player.Rank).Select(p => p.Player.PlayerName).ToArray();
			Until(() => names.SequenceEqual(settlement.Settlements.Where(r => r.gameObject.activeSelf).Select(r => r.PlayerName.Text)));
			Assert.Contains("me", names);
		}

		[Fact]
		public void APropsFiredByAnotherPlayerReachesItsTargetHere()
		{
			RaceWorld.FinishX = 1000f;
			var bob = EnterRace(0, "bob")[0];
			// Bob's client spawns his player just ahead of mine (this machine gets its copy) and is ready for the race
			PhotonServer.InstantiateAs(bob, "_Players/Player", new Vector3(3f, 0.5f, 0f), Quaternion.identity, new object[] { RaceWorld.Character, "bob", "bob", "bob" });
			PhotonServer.SendOperationAs(bob, (byte)MomoClientOperations.PlayerReadyForStartRace, null);
			Until(() => GameManager.Instance.Players.Count == 2);
			var his = GameManager.Instance.GetPlayerById("bob");
			Assert.False(his.IsMine);
			Until(() => Me.IsStarted, 400);
			Assert.False(Me.IsInSlowEffect);
			// Bob fires a bubble at me: his copy here releases it once its state is due, and it flies to me
			PhotonServer.SendRpcAs(bob, his.GetComponent<PhotonView>().viewID, "RPCPlayerReleasePropsHandler",
				his.transform.position.x, his.transform.position.y, 0f, Vector2.zero, (int)PropsType.Bubble, Me.transform.position, RaceWorld.MyId);
			Until(() => Me.IsInSlowEffect, 90);
			Assert.Contains(PropsType.Bubble, Me.Player.PlayerProps);
			Assert.False(his.IsInSlowEffect);
		}

		[Fact]
		public void TwoSignedInHumansRaceFromTheRoomThroughTheLoadingSceneAndArePaidByTheirRanks()
		{
			server = ScreenKit.StartServer();
			var ui = ScreenKit.StartScreens();
			room = new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			helper = new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			new GameObject("UIAcrossScene").AddComponent<UI.UIAcrossScene>();
			Host.Frame();
			ScreenKit.SignIn(ui, "Runner");
			RageRun.Example.Scenes.RegisterAll();
			RaceWorld.Networked = true;
			RaceWorld.WithPropsBox = true;
			RaceWorld.BoxProps = PropsType.Bubble;
			RaceWorld.Assets();
			// Bob, signed in on his own machine, joins the room I make and gets ready
			var account = ScreenKit.OtherPlayer(server, "Bob");
			string id = account.Role.Id, user = "user-" + id;
			UINetworkHelper.Connect(); // as the main menu connects
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
			JoinOrCreateGame.Action = JoinGameAction.CreateRoom;
			var join = new GameObject("UINetdingGame").AddComponent<JoinOrCreateGame>();
			join.StartJoin();
			join.CanJoinIn = true;
			Until(() => PhotonNetwork.room != null);
			PhotonNetwork.isMessageQueueRunning = true;
			var props = RoomJobTests.Player(id, "Bob");
			props["c"] = RaceWorld.Character;
			var bob = PhotonServer.AddRemotePlayer(PhotonNetwork.room, props, account.Token + ",device," + user);
			PhotonServer.SendOperationAs(bob, (byte)MomoClientOperations.UIChangeReadiness, new Dictionary<byte, object> { { 0, true } });
			Until(() => room.PlayerCount == 2 && room.GetPlayerByRoleId(id).Data.IsReady);
			helper.MasterSetMap(RaceWorld.Map, false);
			// the start counts down, goes through the Loading scene and loads the race
			UI.UIAcrossScene.Instance.fcStartMultiplayerGames();
			Until(() => Host.LoadedScene == "Loading", 400);
			Until(() => GameManager.Instance != null, 400);
			PhotonServer.InstantiateAs(bob, "_Players/Player", new Vector3(-1.5f, 0.5f, 0f), Quaternion.identity, new object[] { RaceWorld.Character, user, "Bob", id });
			PhotonServer.SendOperationAs(bob, (byte)MomoClientOperations.PlayerReadyForStartRace, null);
			Until(() => Me != null && Me.IsStarted, 400);
			var his = GameManager.Instance.GetPlayerById(user);
			// Bob jumps well ahead: his copy here takes his place and jumps; my own jump goes to him
			PhotonServer.SendRpcAs(bob, his.GetComponent<PhotonView>().viewID, "RPCJumpEvent", 35f, 0.5f, new Vector2(8f, 10f), false);
			Until(() => his.transform.position.x >= 35f && his.transform.position.y > 0.6f, 15);
			Me.CharacterController.DoJump(false);
			Assert.Contains(PhotonServer.Rpcs, r => r.Method == "RPCJumpEvent" && r.Sender.isLocal);
			// the box's bubble, fired from my props button, goes to his machine aimed at him
			Until(() => Me.HasPropsInSlot1, 400);
			GameObject.Find("ButtonProps1").GetComponent<tk2dUIItem>().Press();
			Until(() => PhotonServer.Rpcs.Any(r => r.Method == "RPCPlayerReleasePropsHandler" && (PropsType)r.Parameters[4] == PropsType.Bubble && (string)r.Parameters[6] == user), 30);
			// Bob's client reports his way unreliably, then his pass of the line reliably: he is first
			Me.StopPlayerMovement(1000f);
			PhotonServer.SendOperationAs(bob, PhotonServer.OpPositionReport, new Dictionary<byte, object> { { 0, 20f }, { 1, 1f } }, false);
			Host.RunFrames(5);
			Assert.False(his.Player.IsRanked);
			PhotonServer.SendOperationAs(bob, PhotonServer.OpPositionReport, new Dictionary<byte, object> { { 0, RaceWorld.FinishX + 1f }, { 1, 2f } });
			Until(() => his.Player.IsRanked);
			Assert.Equal(1, his.Player.Rank);
			Me.ActivePlayerMovement();
			Until(() => Me.Player.IsRanked, 900);
			Assert.Equal(2, Me.Player.Rank);
			// the server's result: both in the settlement, each paid by his rank
			Until(() => Global.Results != null && Global.Results.Count > 0, 900);
			Assert.Equal(new[] { "Bob", "Runner" }, Global.Results.Select(r => r.Name));
			var settlement = GameManager.Instance.ComponentsCache.Settlement.GetComponent<RaceSettlementManager>();
			Assert.Equal(new[] { "Bob", "Runner" }, settlement.Settlements.Where(r => r.gameObject.activeSelf).Select(r => r.PlayerName.Text));
			Assert.Equal(1400, account.Role.Gold);
			Assert.Equal(1300, server.Api.Roles[MomoClient.CurrentPlayer.Id].Gold);
		}
	}
}
