using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;
using RageRun.Server;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Debug = UnityEngine.Debug;

namespace RageRun.Tests.Photon
{
	/// <summary>The room jobs: NetworkRoom, UINetworkHelper and the dialog window as the start scene holds them, a
	/// player signed up on the server stand-in, and the Photon stand-in's game server holding the other players' rooms.</summary>
	public class RoomJobTests : IDisposable
	{
		readonly GameServer server;
		readonly NetworkRoom room;
		UINetworkHelper helper;
		readonly DialogWindowSimple toast;

		public RoomJobTests()
		{
			Host.Reset();
			PhotonServer.Reset();
			RageRun.Tests.Screens.ScreenKit.NoWindowQueued();
			var dataPath = Path.Combine(Path.GetTempPath(), "ragerun-photon-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			server = new GameServer(0);
			server.Start();
			MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
			SignUp();
			room = new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			helper = new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			toast = DialogWindowAsInTheScene();
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		/// <summary>The dialog window with its buttons, message label and the toast list (DialogWindowSimple); returns the toast list.</summary>
		static DialogWindowSimple DialogWindowAsInTheScene()
		{
			var go = new GameObject("DialogWindow");
			go.SetActive(false);
			var d = go.AddComponent<DialogWindow>();
			d.LeftPointObj = Child(go, "Left");
			d.MidPointObj = Child(go, "Mid");
			d.RightPointObj = Child(go, "Right");
			d.DialogWindowRoot = Child(go, "Root");
			d.OkButton = Child(d.DialogWindowRoot, "Button_OK");
			d.OkButton.AddComponent<UIButton>();
			d.OkButtonLabel = Child(d.OkButton, "Label").AddComponent<UILabel>();
			d.CancelButton = Child(d.DialogWindowRoot, "Button_CANCEL");
			d.CancelButton.AddComponent<UIButton>();
			d.CancelButtonLabel = Child(d.CancelButton, "Label").AddComponent<UILabel>();
			d.Message = Child(d.DialogWindowRoot, "Message").AddComponent<UILabel>();
			d.simple = Child(go, "Simple").AddComponent<DialogWindowSimple>();
			d.simple.mode = Child(d.simple.gameObject, "Item");
			Child(d.simple.mode, "Label").AddComponent<UILabel>();
			d.simple.mode.SetActive(false);
			go.SetActive(true);
			return d.simple;
		}

		/// <summary>Back to an offline player for the tests that follow.</summary>
		public void Dispose()
		{
			Host.Reset();
			var screen = new GameObject("UIStart").AddComponent<Screen>();
			Run(screen, MomoClient.Instance.Logoff(screen));
			Assert.False(MomoClient.Instance.IsLoggedIn);
			server.Dispose();
			Host.Reset();
			PhotonServer.Reset();
			Global.IsNetworkGame = false;
		}

		class Screen : MonoBehaviour { }

		static void SignUp()
		{
			var screen = new GameObject("UIStart").AddComponent<Screen>();
			var client = MomoClient.Instance;
			Run(screen, client.QueryVersion(screen));
			Run(screen, client.QueryServers(screen, r => { }));
			Run(screen, client.Register(screen, (int)GameSettings.LoginType, "", "runner" + Guid.NewGuid().ToString("N").Substring(0, 8), "secret"));
			Run(screen, client.CreatRole(screen, "Runner", r => { }));
			Run(screen, client.PrepareChannel(screen, true));
			Assert.NotNull(MomoClient.CurrentPlayer);
			UnityEngine.Object.Destroy(screen.gameObject);
		}

		static void Run(MonoBehaviour owner, IEnumerator job)
		{
			bool done = false;
			owner.StartCoroutine(Then(owner, job, () => done = true));
			var watch = Stopwatch.StartNew();
			while (!done && watch.Elapsed.TotalSeconds < 15) { Host.Frame(); Thread.Sleep(1); }
			Assert.True(done, "the job did not finish");
		}

		static IEnumerator Then(MonoBehaviour owner, IEnumerator job, Action end) { yield return owner.StartCoroutine(job); end(); }

		static void Until(Func<bool> condition) { Assert.True(Host.RunUntil(condition, 300)); }

		static void Connect()
		{
			UINetworkHelper.Connect();
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
		}

		/// <summary>Another player, signed up through the server's quick start, joins the room from his own client: with the
		/// properties his client sets (UINetworkHelper.UpdatePlayerProperties), his served character, and his token.</summary>
		internal static PhotonPlayer OtherJoins(GameServer server, Room room, string name)
		{
			var a = Other(server, name);
			var character = server.Api.Goods.First(g => g.Category == 1 && a.Role.Selected.Contains(g.Id)).Code;
			var props = new Hashtable { { "i", a.UserId }, { "r", a.Role.Id }, { "s", MomoClient.CurrentPlayer.ServerId }, { "n", name }, { "l", a.Role.Level }, { "c", character } };
			return PhotonServer.AddRemotePlayer(room, props, a.Token + ",device," + a.UserId);
		}

		/// <summary>Another player: signed up through his quick start the first time.</summary>
		static Account Other(GameServer server, string name) { return server.Api.Accounts.Values.FirstOrDefault(x => x.Role != null && x.Role.Name == name) ?? RageRun.Tests.Screens.ScreenKit.OtherPlayer(server, name); }

		static string RoleId(PhotonPlayer p) { return p.customProperties["r"].ToString(); }

		/// <summary>A room another player made in the game's lobby, as NetworkUtils.GetRoomOptions makes them with his served
		/// level (a new player's if he has none yet), with the password his room screen set.</summary>
		PhotonPlayer OthersRoom(string name, string password, string master)
		{
			int level = Other(server, master).Role.Level;
			var r = PhotonServer.AddRoom(name, new Hashtable { { "C0", level }, { "C1", password ?? "" }, { "p", password }, { "n", master }, { "c", level } }, GameSettings.GetMaxPlayers(), NetworkUtils.Lobby);
			return OtherJoins(server, r, master);
		}

		class ResultScreen : MonoBehaviour { public List<MomoPlayerGameResult> Results; void OnMomoGotGameResult(List<MomoPlayerGameResult> r) { Results = Global.Results = r; } }

		/// <summary>A race in my room, which I start as its master: the other player's client reports his pass of the line
		/// first, the server stops me second at the end of its count-down, and my client asks for the race's result, which
		/// pays us both by our ranks and is kept for the Rank scene, as the race's GameManager keeps it.</summary>
		List<MomoPlayerGameResult> Race(PhotonPlayer other)
		{
			Ready(other);
			string last = room.ResultRecordName;
			helper.MasterStartGame();
			Until(() => room.IsGameStarting && room.ResultRecordName != last);
			PhotonServer.SendOperationAs(other, PhotonServer.OpPositionReport, new Dictionary<byte, object> { { 0, 1000f }, { 1, 1f } });
			Assert.True(Host.RunUntil(() => server.Api.Races.ContainsKey(room.ResultRecordName) && server.Api.Races[room.ResultRecordName].Count == 2, (PhotonServer.RaceCountDownSeconds + 1) * 30));
			var screen = new GameObject("Result").AddComponent<ResultScreen>();
			Run(screen, MomoClient.Instance.GetGameResult(screen, room.ResultRecordName));
			return screen.Results;
		}

		/// <summary>The join window, once the main menu has connected.</summary>
		static void Join(JoinGameAction action, string target)
		{
			if (!PhotonNetwork.connected) Connect();
			JoinOrCreateGame.Action = action;
			JoinOrCreateGame.TargetRoom = target;
			var join = new GameObject("UINetdingGame").AddComponent<JoinOrCreateGame>();
			join.StartJoin();
			join.CanJoinIn = true;
		}

		/// <summary>Joined as JoinOrCreateGame leaves it (queue paused), then the room screen takes the join window's place
		/// and resumes the queue.</summary>
		void Entered()
		{
			Until(() => PhotonNetwork.room != null);
			Assert.False(PhotonNetwork.isMessageQueueRunning);
			UnityEngine.Object.Destroy(GameObject.Find("UINetdingGame"));
			PhotonNetwork.isMessageQueueRunning = true;
			Until(() => room.MyPlayer != null);
		}

		void Ready(PhotonPlayer player)
		{
			PhotonServer.SendOperationAs(player, (byte)MomoClientOperations.UIChangeReadiness, new Dictionary<byte, object> { { 0, true } });
			Until(() => room.GetPlayerByRoleId(player.customProperties["r"].ToString()).Data.IsReady);
		}

		[Fact]
		public void ConnectJoinsTheGameLobbyWithThePlayersPropertiesAndAForgedTokenIsRefused()
		{
			Connect();
			Assert.Equal(MomoClient.CurrentPlayer.Id, PhotonNetwork.playerName);
			Assert.Equal(LobbyType.SqlLobby, PhotonNetwork.lobby.Type);
			Assert.Equal(NetworkUtils.NetworkGameLobbyName, PhotonNetwork.lobby.Name);
			Assert.Equal(MomoClient.CurrentPlayer.Name, PhotonNetwork.player.customProperties["n"]);
			// a client presenting a token the game server never gave is refused before the lobby, and disconnected
			UINetworkHelper.Disconnect();
			Until(() => !PhotonNetwork.connected);
			bool disconnected = false;
			helper.OnDisconnected += (s, e) => disconnected = true;
			PhotonNetwork.AuthValues = new AuthenticationValues { AuthParameters = "forged-token-123,device,999999" };
			PhotonNetwork.ConnectUsingSettings("1");
			Until(() => disconnected);
			Assert.False(PhotonNetwork.connected);
			Assert.False(PhotonNetwork.insideLobby);
		}

		static GameRoomList Listed(GameType type)
		{
			var list = GameRoomInfo.GetRoomsByType(type);
			int refreshed = 0;
			list.Refreshed += l => refreshed++;
			list.Refresh();
			Until(() => refreshed == 1);
			return list;
		}

		[Fact]
		public void RoomsAreListedByChannelAndPage()
		{
			// Dave races in my room, first each time, me second: five races take us both past the junior level
			Join(JoinGameAction.CreateRoom, null);
			Entered();
			var dave = OtherJoins(server, PhotonNetwork.room, "Dave");
			Until(() => room.PlayerCount == 2);
			List<MomoPlayerGameResult> results = null;
			for (int i = 0; i < 5; i++) results = Race(dave);
			Assert.Equal(new[] { 6, 6 }, results.Select(r => r.LevelAfterGame));
			Assert.True(results[1].LastGradeExp == 100 && results[1].GradeExp == 150 && results[1].NextGradeExp == 210);
			// the Rank scene's experience bar passes my level 5 and opens the level-up window, which fetches my new level;
			// closed, "again" takes me back to my room in the Start scene
			Host.RegisterScene("Rank", RageRun.Example.Scenes.BuildRank);
			Host.RegisterScene("Start", () => { helper = new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>(); DialogWindowAsInTheScene(); });
			lock (Debug.Lines) Debug.Lines.Clear();
			SceneManager.Rank();
			Assert.True(RageRun.Tests.Screens.ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.Level == 6));
			Assert.True(UI.UIGradeUp.Instance.goRoot.activeSelf);
			Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception"));
			UI.UIGradeUp.Instance.Close();
			UnityEngine.Object.FindObjectOfType<UI.UISettlement>().OnAgainClicked();
			Until(() => Host.LoadedScene == "Start");
			PhotonServer.RemoveRemotePlayer(dave);
			helper.LeaveGame();
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
			for (int i = 0; i < 10; i++) OthersRoom("junior" + i, null, "Bob" + i);
			OthersRoom("senior", null, "Dave");
			Assert.Equal(new[] { "senior" }, Listed(GameType.Senior).Data.Select(r => r.Name));
			var list = Listed(GameType.Junior);
			int pages = 0;
			list.ReceivedPageData += l => pages++;
			Assert.Equal(8, list.Data.Count);
			Assert.True(list.HasMoreData);
			Assert.Equal("Bob0", list.Data[0].MasterName);
			Assert.Equal(1, list.Data[0].CurrentPlayers);
			list.RetrieveNextPage();
			Until(() => pages == 1);
			Assert.Equal(10, list.Data.Count);
			Assert.False(list.HasMoreData);
			Assert.Equal("junior9", list.Data[9].Name);
			Assert.Empty(Listed(GameType.Team).Data);
			// a room made in the game (mine: senior now; made a team room on its screen) is listed in the lobby
			Join(JoinGameAction.CreateRoom, null);
			Entered();
			room.GameType = GameType.Team;
			var mine = PhotonNetwork.room.name;
			OtherJoins(server, PhotonNetwork.room, "Bob");
			helper.LeaveGame();
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
			Assert.Equal(mine, Listed(GameType.Team).Data.Single().Name);
			Assert.Equal(new[] { "senior", mine }, Listed(GameType.Senior).Data.Select(r => r.Name));
			Assert.Equal(2, Listed(GameType.Mixed).TotalPages);
		}

		[Fact]
		public void CreatedRoomWithAPasswordIsHeldByItsMaster()
		{
			Join(JoinGameAction.CreateRoom, null);
			Entered();
			Assert.True(PhotonNetwork.isMasterClient);
			Assert.True(room.MyPlayer.IsMaster);
			room.GameType = GameType.Team;
			room.Password = "1234";
			Until(() => room.HasPassword);
			Assert.Equal(GameType.Team, room.GameType);
			Assert.Equal("1234", PhotonNetwork.room.customProperties["C1"]);
		}

		[Fact]
		public void JoinRandomSkipsRoomsWithAPasswordAndJoinByNameDoesNot()
		{
			var bob = OthersRoom("locked", "1234", "Bob");
			var carl = OthersRoom("open", null, "Carl");
			Join(JoinGameAction.RandomJoinRoom, null);
			Entered();
			Assert.Equal("open", PhotonNetwork.room.name);
			Assert.Equal(2, room.PlayerCount);
			Assert.False(PhotonNetwork.isMasterClient);
			Assert.True(room.GetPlayerByRoleId(RoleId(carl)).IsMaster);
			helper.LeaveGame();
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
			Join(JoinGameAction.JoinExistingRoom, "locked");
			Entered();
			Assert.Equal("locked", PhotonNetwork.room.name);
			Assert.Equal("1234", room.Password);
			Assert.NotNull(room.GetPlayerByRoleId(RoleId(bob)));
		}

		[Fact]
		public void JoiningARoomThatIsGoneShowsTheServersMessage()
		{
			Connect();
			Join(JoinGameAction.JoinExistingRoom, "gone");
			Host.RunFrames(20);
			Assert.Null(PhotonNetwork.room);
			Assert.Contains(Array.ConvertAll(toast.GetComponentsInChildren<UILabel>(true), l => l.text), t => t == UI.ServerMessages.GetMessage(32758));
		}

		[Fact]
		public void MasterSetsTheMapPlayersGetReadyAndTheMasterStartsTheGame()
		{
			Join(JoinGameAction.CreateRoom, null);
			Entered();
			var bob = OtherJoins(server, PhotonNetwork.room, "Bob");
			Until(() => room.PlayerCount == 2);
			string map = null, started = null;
			helper.OnMasterSetMap += (m, random) => map = m;
			helper.MasterStartedGame += (m, players) => started = players;
			helper.MasterSetMap("map3", false);
			Until(() => map == "map3");
			helper.MasterStartGame();
			Host.RunFrames(10);
			Assert.Null(started); // Bob is not ready yet
			Ready(bob);
			helper.MasterStartGame();
			Until(() => started != null);
			Assert.Equal(MomoClient.CurrentPlayer.Id + "," + RoleId(bob), started);
			Assert.True(room.IsGameStarting);
			Assert.Equal("map3", Global.CurrentMap);
			Assert.False(PhotonNetwork.room.open);
		}

		[Fact]
		public void SeatChangeToAFreeSeatAndKick()
		{
			Join(JoinGameAction.CreateRoom, null);
			Entered();
			var bob = RoleId(OtherJoins(server, PhotonNetwork.room, "Bob"));
			Until(() => room.PlayerCount == 2);
			Assert.Equal(1, room.GetPlayerByRoleId(bob).Position);
			room.ChangeMyPosition(1); // Bob's seat: refused
			room.ChangeMyPosition(3);
			Until(() => room.MyPlayer.Position == 3);
			Assert.Same(room.MyPlayer, room.GetPlayerAtPosition(3));
			Assert.Null(room.GetPlayerAtPosition(0));
			room.KickPlayer(bob);
			Until(() => room.PlayerCount == 1);
			Assert.Equal(1, PhotonNetwork.room.playerCount);
		}

		[Fact]
		public void SwitchToAIClosesTheRoomAndTheMasterSeatsAIPlayers()
		{
			Join(JoinGameAction.CreateRoom, null);
			Entered();
			bool switched = false;
			Assert.True(room.AllowAI); // a new player's room
			room.SwitchedToAIGame += () => switched = true;
			room.SwitchToAIRoom();
			Until(() => switched);
			Assert.False(PhotonNetwork.room.open);
			var ai = room.AddRandomAIPlayer();
			Assert.Equal(1, ai.Position);
			Until(() => ai.Data.IsReady);
			Assert.Equal(2, room.PlayerCount);
		}

		[Fact]
		public void LeavingReturnsToTheLobbyAndTheNextRandomJoinSkipsThatRoom()
		{
			OthersRoom("first", null, "Bob");
			Join(JoinGameAction.RandomJoinRoom, null);
			Entered();
			helper.LeaveGame();
			Until(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby);
			Assert.Equal("first", helper.LastLeftRoomName);
			Assert.Equal(0, room.PlayerCount);
			Assert.False(room.IsNewRoom);
			Join(JoinGameAction.RandomJoinRoom, null);
			Entered();
			Assert.NotEqual("first", PhotonNetwork.room.name);
			Assert.True(PhotonNetwork.isMasterClient);
		}
	}
}
