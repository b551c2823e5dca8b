/*
 * xUnit tests that drive the game's client singleton against an in-process GameServer and check
 * both sides of each exchange. Each test instance points the client's address setting and Unity's
 * persistent data path at a fresh server and a temp folder, then restores both on Dispose. Run
 * starts a client coroutine on the JobScreen component and calls Host.Frame until the coroutine
 * ends. The tests then read the callback names and arguments that JobScreen recorded, and the role
 * state held in server.Api. SignUp repeats the start screens' boot sequence, so most tests begin
 * from a newly created role with its starting balances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using RageRun.Server;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Server
{
	/// <summary>A screen that runs the client's jobs and receives the messages the client sends back.</summary>
	public class JobScreen : MonoBehaviour
	{
		/// <summary>
		/// Callback names in arrival order; tests either read the newest entry or search the whole
		/// list.
		/// </summary>
		public readonly List<string> Messages = new List<string>();
		/// <summary>
		/// Argument of the newest callback, or null for callbacks that carry none; tests cast it to
		/// the type that callback was given.
		/// </summary>
		public object Last;
		/// <summary>
		/// Every handler funnels through here, so Messages and Last are always updated together by
		/// the same callback.
		/// </summary>
		void Got(string name, object arg) { Messages.Add(name); Last = arg; }
		/// <summary>
		/// Each handler records its own method name verbatim, so the strings the tests assert must
		/// match these method names exactly.
		/// </summary>
		void OnMomoQueriedVersion(string v) { Got("OnMomoQueriedVersion", v); }
		void OnMomoQueryVersionFailed(MomoRequestResult r) { Got("OnMomoQueryVersionFailed", r); }
		void OnMomoQuickStartRegisterd() { Got("OnMomoQuickStartRegisterd", null); }
		void OnMomoRegistered() { Got("OnMomoRegistered", null); }
		void OnMomoRegistrationFailed(MomoRequestResult r) { Got("OnMomoRegistrationFailed", r); }
		void OnMomoLoggedIn(MomoUser u) { Got("OnMomoLoggedIn", u); }
		void OnMomoLoginFailed(MomoRequestResult r) { Got("OnMomoLoginFailed", r); }
		void OnMomoRefreshedUser(MomoUser u) { Got("OnMomoRefreshedUser", u); }
		void OnMomoRefreshFailed(MomoRequestResult r) { Got("OnMomoRefreshFailed", r); }
		void OnChannelPrepared() { Got("OnChannelPrepared", null); }
		void OnChannelPreparationFailed(MomoRequestResult r) { Got("OnChannelPreparationFailed", r); }
		void OnMomoBoughtItem(object p) { Got("OnMomoBoughtItem", p); }
		void OnMomoBuyItemFailed(MomoRequestResult r) { Got("OnMomoBuyItemFailed", r); }
		void OnMomoUpgradedSkill(MomoPlayerSkillLevel l) { Got("OnMomoUpgradedSkill", l); }
		void OnMomoUpgradeSkillFailed(MomoRequestResult r) { Got("OnMomoUpgradeSkillFailed", r); }
		void OnMomoSelectedItem(object o) { Got("OnMomoSelectedItem", o); }
		void OnMomoChangeName(object o) { Got("OnMomoChangeName", o); }
		void OnMomoGotWorldRank(MomoWorldRank r) { Got("OnMomoGotWorldRank", r); }
		void OnMomoGotNotice(object o) { Got("OnMomoGotNotice", o); }
		void OnMomoStartedGame(object o) { Got("OnMomoStartedGame", o); }
		void OnMomoStartGameFailed(MomoRequestResult r) { Got("OnMomoStartGameFailed", r); }
		void OnMomoGotSingleGameResult(object o) { Got("OnMomoGotSingleGameResult", o); }
		void OnMomoFinishedGame() { Got("OnMomoFinishedGame", null); }
		void OnMomoGotGameResult(object o) { Got("OnMomoGotGameResult", o); }
		void OnMomoGotPlayerInfos(object o) { Got("OnMomoGotPlayerInfos", o); }
		void OnMomoLoggedEvent() { Got("OnMomoLoggedEvent", null); }
		void OnMomoGetGiftList(MomoRequestResult r) { Got("OnMomoGetGiftList", r); }
		void OnMomoUpgradeStar(object o) { Got("OnMomoUpgradeStar", o); }
		void OnMomoUpgradeStarFailed(MomoRequestResult r) { Got("OnMomoUpgradeStarFailed", r); }
		void OnMomoGotDailyHP(object o) { Got("OnMomoGotDailyHP", o); }
		void OnMomoGetDailyHPFailed(MomoRequestResult r) { Got("OnMomoGetDailyHPFailed", r); }
	}

	/// <summary>
	/// xUnit builds a new instance for every test, so the constructor and Dispose bracket each test
	/// with its own server and data folder.
	/// </summary>
	public class ServerJobTests : IDisposable
	{
		/// <summary>
		/// Owned by the test instance: started in the constructor and disposed in Dispose.
		/// </summary>
		readonly GameServer server;
		readonly JobScreen screen;
		/// <summary>
		/// The old values are captured before being overwritten, so Dispose can put the
		/// process-wide settings back.
		/// </summary>
		readonly string dataPath, oldDataPath, oldAddress;
		/// <summary>
		/// Always the shared singleton, so login state and the current player carry across tests
		/// unless they are logged off.
		/// </summary>
		MomoClient Client { get { return MomoClient.Instance; } }

		public ServerJobTests()
		{
			// Host is reset first, before anything is created that could depend on its state.
			Host.Reset();
			oldDataPath = Application.persistentDataPath;
			oldAddress = MomoClientSettings.sIP;
			// The "N" format gives 32 hex digits with no dashes, so every instance gets its own
			// folder and files saved by one test, such as the item database, are not read by
			// another.
			dataPath = Path.Combine(Path.GetTempPath(), "ragerun-server-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			// Port 0 is passed, and the real address is then read from BaseUrl after Start rather
			// than assumed.
			server = new GameServer(0);
			server.Start();
			// The client reaches the server stand-in through the address setting the game reads.
			MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
			// This component is the target passed to every client job and records what the client
			// reports back.
			screen = new GameObject("UIMain").AddComponent<JobScreen>();
			// Logs off at the start in case an earlier test left the singleton logged in.
			Run(Client.Logoff(screen));
		}

		/// <summary>
		/// Logs off while the server is still running, then stops it, and only then restores the
		/// address and data path.
		/// </summary>
		public void Dispose()
		{
			// The client is one per program: leave it logged off for the next test.
			Run(Client.Logoff(screen));
			server.Dispose();
			MomoClientSettings.sIP = oldAddress;
			Application.persistentDataPath = oldDataPath;
		}

		/// <summary>
		/// Polls for up to 15 seconds, calling Host.Frame with a 1 ms sleep between checks. A job
		/// that never ends therefore fails this assertion instead of hanging the test run.
		/// </summary>
		void Run(IEnumerator job)
		{
			bool done = false;
			screen.StartCoroutine(Wrap(job, () => done = true));
			var watch = Stopwatch.StartNew();
			while (!done && watch.Elapsed.TotalSeconds < 15) { Host.Frame(); Thread.Sleep(1); }
			Assert.True(done, "the job did not finish");
		}

		/// <summary>
		/// The job runs as a nested coroutine, so end fires only after the job's whole chain of
		/// yields has completed.
		/// </summary>
		IEnumerator Wrap(IEnumerator job, Action end)
		{
			yield return screen.StartCoroutine(job);
			end();
		}

		/// <summary>
		/// The callback stores the result it is handed, and the method asserts it fired at least
		/// once. If it fires more than once, the last result wins.
		/// </summary>
		MomoRequestResult RunWithCallback(Func<MomoClientCallBack, IEnumerator> job)
		{
			MomoRequestResult got = null;
			Run(job(r => got = r));
			Assert.NotNull(got);
			return got;
		}

		/// <summary>Boot as the start screens do: version, servers, register, role, then the channel's preparation.</summary>
		MomoPlayer SignUp(string username, string roleName)
		{
			Run(Client.QueryVersion(screen));
			RunWithCallback(cb => Client.QueryServers(screen, cb));
			// Registers with the login type from GameSettings cast to int, an empty second
			// argument and a fixed password.
			Run(Client.Register(screen, (int)GameSettings.LoginType, "", username, "secret"));
			// Role creation must succeed, otherwise the preparation below would have no role to
			// load.
			Assert.True(RunWithCallback(cb => Client.CreatRole(screen, roleName, cb)).IsSuccessful);
			Run(Client.PrepareChannel(screen, true));
			Assert.Contains("OnChannelPrepared", screen.Messages);
			// Tests keep this reference and read its balances after later jobs; most start from
			// 1000 coins.
			return MomoClient.CurrentPlayer;
		}

		[Fact]
		public void QueryVersionAndServersPointTheClientAtTheServer()
		{
			Run(Client.QueryVersion(screen));
			Assert.Equal("OnMomoQueriedVersion", screen.Messages[0]);
			// The version string is checked exactly as the server returns it.
			Assert.Equal("1.1.10.1", screen.Last);
			Assert.Equal(server.BaseUrl.TrimEnd('/'), Client.CurrentVersions.IP);
			var servers = RunWithCallback(cb => Client.QueryServers(screen, cb));
			Assert.True(servers.IsSuccessful);
			Assert.Equal("Local", Client.CurrentServer.Name);
		}

		[Fact]
		public void QuickStartGivesAUserWithAToken()
		{
			Run(Client.QueryVersion(screen));
			Run(Client.QuickStartRegister(screen, "Runner"));
			Assert.Contains("OnMomoQuickStartRegisterd", screen.Messages);
			Assert.False(string.IsNullOrEmpty(Client.CurrentUser.AccessToken));
			Assert.True(Client.IsLoggedIn);
		}

		[Fact]
		public void RegisterThenLoginRefusesAWrongPassword()
		{
			// the password goes in the login's body, never in its url
			var methods = new List<string>();
			// Wraps the existing route handler so every login request records its HTTP method
			// before being passed on; the lock guards the list that the server's handler and the
			// test share.
			var login = server.Routes["/v1/passport/login"];
			server.Routes["/v1/passport/login"] = q => { lock (methods) methods.Add(q.Method); return login(q); };
			Run(Client.QueryVersion(screen));
			Run(Client.Register(screen, 0, "", "alice", "secret"));
			Assert.Contains("OnMomoRegistered", screen.Messages);
			Run(Client.Login(screen, 0, "", "", "alice", "wrong"));
			Assert.Equal("OnMomoLoginFailed", screen.Messages[screen.Messages.Count - 1]);
			Assert.Equal("wrong username or password", ((MomoRequestResult)screen.Last).ResultObject);
			Run(Client.Login(screen, 0, "", "", "alice", "secret"));
			Assert.Equal("OnMomoLoggedIn", screen.Messages[screen.Messages.Count - 1]);
			Assert.Equal("alice", Client.CurrentUser.Username);
			// Both logins, the refused one and the accepted one, must be POSTs; registration does
			// not go through this route.
			Assert.Equal(new[] { "POST", "POST" }, methods);
			string token = Client.CurrentUser.AccessToken;
			Run(Client.RefreshCurrentUser(screen));
			Assert.Equal("OnMomoRefreshedUser", LastMessage);
			// A refresh must issue a new access token, not return the old one.
			Assert.NotEqual(token, Client.CurrentUser.AccessToken);
		}

		[Fact]
		public void CheckAndCreateRoleThenPrepareTheChannel()
		{
			Run(Client.QueryVersion(screen));
			RunWithCallback(cb => Client.QueryServers(screen, cb));
			Run(Client.Register(screen, 0, "", "bob", "secret"));
			// CheckRole reports 0 before the role exists and 1 after it is created.
			Assert.Equal(0, RunWithCallback(cb => Client.CheckRole(screen, cb)).ResultObject);
			var created = RunWithCallback(cb => Client.CreatRole(screen, "Bob", cb));
			Assert.True(created.IsSuccessful);
			Assert.Equal(1, RunWithCallback(cb => Client.CheckRole(screen, cb)).ResultObject);
			Run(Client.PrepareChannel(screen, true));
			Assert.Contains("OnChannelPrepared", screen.Messages);
			Assert.False(Client.ItemsDB.IsEmpty);
			Assert.Equal("Bob", MomoClient.CurrentPlayer.Name);
			Assert.Equal(1000, MomoClient.CurrentPlayer.Coins);
			// The client's level for character 101 must equal the star count the server stores for
			// that role.
			Assert.Equal(server.Api.Roles[MomoClient.CurrentPlayer.Id].Stars[101], ((MomoPlayerCharacterItem)MomoClient.CurrentPlayer.GetMyItemById(101)).Level);
			Assert.True(MomoClient.CurrentPlayer.IsChatServerReady);
			// the item database is saved and read back at the next start
			Client.ItemsDB.Clear();
			Client.LoadAllDB();
			Assert.False(Client.ItemsDB.IsEmpty);
			// logged off and in again, a preparation that fails is reported as failed
			Run(Client.Logoff(screen));
			Run(Client.Login(screen, 0, "", "", "bob", "secret"));
			// Stopping the server here makes the next preparation fail; Dispose later disposes the
			// server a second time.
			server.Dispose();
			Run(Client.PrepareChannel(screen, true));
			Assert.Equal("OnChannelPreparationFailed", LastMessage);
		}

		[Fact]
		public void BuyingACharacterWithTooLittleMoneyIsRefusedAndTheBalanceStays()
		{
			// Starting at 1000 coins: character 102 is refused and the balance stays 1000, then
			// 103 costs 800, which leaves 200.
			var player = SignUp("carol", "Carol");
			Run(Client.BuyCharacter(screen, MomoPlayerItemPaymentType.ByCoins, "102", false));
			Assert.Equal("OnMomoBuyItemFailed", screen.Messages[screen.Messages.Count - 1]);
			Assert.Equal(1000, player.Coins);
			Run(Client.BuyCharacter(screen, MomoPlayerItemPaymentType.ByCoins, "103", false));
			Assert.Equal("OnMomoBoughtItem", screen.Messages[screen.Messages.Count - 1]);
			Assert.Equal(200, player.Coins);
			Assert.NotNull(player.GetMyItemById(103));
		}

		[Fact]
		public void ItemsAMapStaminaARoomPropAndAGiftForAFriendTakeTheirPrice()
		{
			var player = SignUp("dave", "Dave");
			// Three of item 301 take 1000 down to 400, so 200 each. The map then costs 2 (398),
			// and a second purchase of the same map is refused.
			Run(Client.BuyItem(screen, MomoPlayerItemPaymentType.ByCoins, "301", 3));
			Assert.Equal(400, player.Coins);
			Assert.Equal(3, server.Api.Roles[player.Id].Props["301"]);
			Assert.True(RunWithCallback(cb => Client.BuyOneMap(screen, "01_02", cb)).IsSuccessful);
			Assert.Equal(398, player.Coins);
			Assert.False(RunWithCallback(cb => Client.BuyOneMap(screen, "01_02", cb)).IsSuccessful);
			// Buying stamina leaves 8 diamonds and 30 stamina.
			Run(Client.BuyHP(screen));
			Assert.Equal(8, player.Diamonds);
			Assert.Equal(30, player.PhysicalPower);
			// Room props at their own price and pay type; a prop of another kind is no room prop.
			Assert.True(RunWithCallback(cb => Client.BuyGameRoomProp(screen, "1001", cb)).IsSuccessful);
			Assert.True(RunWithCallback(cb => Client.BuyGameRoomProp(screen, "1002", cb)).IsSuccessful);
			Assert.False(RunWithCallback(cb => Client.BuyGameRoomProp(screen, "601", cb)).IsSuccessful);
			// The two room props together cost 50 coins and 1 diamond (398 to 348 and 8 to 7);
			// prop 601 was refused and charged nothing.
			Assert.Equal(348, player.Coins);
			Assert.Equal(7, player.Diamonds);
			// A gift package goes to a friend only, at the shipped package's price.
			var una = RageRun.Tests.Screens.ScreenKit.OtherPlayer(server, "Una");
			var friend = una.Role;
			// Una is not yet a friend, so the first g1 gift is refused and nothing is charged.
			Assert.False(RunWithCallback(cb => Client.BuyGiftPackageToSend(screen, friend.Id, "g1", cb)).IsSuccessful);
			// Una applies through the raw endpoint first, so Dave has an application to agree to.
			RageRun.Tests.Screens.ScreenKit.Post(server, "v2/friend/apply", "access_token", una.Token, "name", "Dave");
			Assert.True(RunWithCallback(cb => Client.AgreeApplyFriend(screen, friend.Id, 1, cb)).IsSuccessful);
			Assert.False(RunWithCallback(cb => Client.BuyGiftPackageToSend(screen, friend.Id, "g9", cb)).IsSuccessful);
			// After g9 is refused, g1 costs 5 diamonds (7 to 2) and the friend holds exactly one
			// g1.
			Assert.True(RunWithCallback(cb => Client.BuyGiftPackageToSend(screen, friend.Id, "g1", cb)).IsSuccessful);
			Assert.Equal(2, player.Diamonds);
			Assert.Equal(new[] { "g1" }, friend.Gifts);
		}

		[Fact]
		public void UpgradeASkillWithSkillPoints()
		{
			var player = SignUp("erin", "Erin");
			// Upgrading skill 2 once brings it to level 1 and leaves 4 skill points.
			Run(Client.UpgradeSkill(screen, MomoPlayerSkillUpgradeType.ByCoins, 2));
			Assert.Equal("OnMomoUpgradedSkill", screen.Messages[screen.Messages.Count - 1]);
			Assert.Equal(1, ((MomoPlayerSkillLevel)screen.Last).Level);
			Assert.Equal(4, player.SkillPoints);
			Assert.Contains(player.MySkills, l => l.SkillId == 2 && l.Level == 1);
		}

		[Fact]
		public void ChangeNameCostsDiamondsAndRenamesTheRole()
		{
			var player = SignUp("fay", "Fay");
			Run(Client.ChangeName(screen, "Faye"));
			Assert.Contains("OnMomoChangeName", screen.Messages);
			Assert.Equal("Faye", player.Name);
			Assert.Equal(5, player.Diamonds);
			Assert.Equal("Faye", server.Api.Roles[player.Id].Name);
		}

		[Fact]
		public void DailySignInOnlyOncePerDay()
		{
			var player = SignUp("gus", "Gus");
			// The sign-in pays 100 (1000 to 1100). A second claim on the same day returns a server
			// error and the balance stays at 1100.
			Assert.True(RunWithCallback(cb => Client.GetSginList(screen, cb)).IsSuccessful);
			Assert.True(RunWithCallback(cb => Client.GetDaySgin(screen, cb)).IsSuccessful);
			Assert.Equal(1100, player.Coins);
			var again = RunWithCallback(cb => Client.GetDaySgin(screen, cb));
			Assert.Equal(MomoServerResponseType.ReturnedError, again.ServerResponse);
			Assert.Equal(1100, player.Coins);
		}

		[Fact]
		public void MailListReadAttachmentsDeleteAndGmMail()
		{
			var player = SignUp("hal", "Hal");
			var list = RunWithCallback(cb => Client.GetMailList(screen, cb));
			var mails = (List<MomoMail>)list.ResultObject;
			// A new role starts with exactly one mail.
			Assert.Single(mails);
			int id = mails[0].id;
			Run(Client.ReadMail(screen, id));
			Assert.True(RunWithCallback(cb => Client.GetMailAttachments(screen, id, cb)).IsSuccessful);
			// The attachment pays 100 coins once; the second claim is refused and the balance
			// stays at 1100.
			Assert.Equal(1100, player.Coins);
			Assert.False(RunWithCallback(cb => Client.GetMailAttachments(screen, id, cb)).IsSuccessful);
			Assert.Equal(1100, player.Coins);
			Assert.True(RunWithCallback(cb => Client.DeleteMail(screen, id.ToString(), cb)).IsSuccessful);
			Assert.Empty(server.Api.Roles[player.Id].Mails);
			Assert.True(RunWithCallback(cb => Client.SendGMMail(screen, "1", "my car is slow", cb)).IsSuccessful);
			// GM mails are stored as type and text joined by a colon.
			Assert.Equal("1:my car is slow", server.Api.GmMails[0]);
		}

		[Fact]
		public void TasksGiveTheirRewardOnceCompleted()
		{
			var player = SignUp("ivy", "Ivy");
			Assert.True(RunWithCallback(cb => Client.GetTaskList(screen, cb)).IsSuccessful);
			// The task reward is refused until a race has completed the task.
			Assert.False(RunWithCallback(cb => Client.GetTaskReward(screen, "1", cb)).IsSuccessful);
			Run(Client.GetSingleGameResult(screen, "room1", 1, GameDifficulty.Hard, 0, 0, 0));
			Assert.True(RunWithCallback(cb => Client.GetTaskReward(screen, "1", cb)).IsSuccessful);
			// The expected 1300 is written as the starting 1000 plus 200 and then 100.
			Assert.Equal(1000 + 200 + 100, player.Coins);
			Assert.False(RunWithCallback(cb => Client.GetTaskReward(screen, "1", cb)).IsSuccessful);
			// One task's score is short of the first score gift of the table.
			Assert.False(RunWithCallback(cb => Client.TaskPeck(screen, 1, cb)).IsSuccessful);
			Assert.True(RunWithCallback(cb => Client.GetAchieveList(screen, cb)).IsSuccessful);
			Assert.True(RunWithCallback(cb => Client.GetAchieveReward(screen, "1", cb)).IsSuccessful);
			// The achievement reward adds 200 (1300 to 1500).
			Assert.Equal(1500, player.Coins);
		}

		[Fact]
		public void FriendsApplyAgreeDeleteAndBlackList()
		{
			var player = SignUp("jo", "Jo");
			var kim = RageRun.Tests.Screens.ScreenKit.OtherPlayer(server, "Kim");
			var other = kim.Role;
			// Applying by name puts Jo's id in Kim's pending applications.
			Assert.True(RunWithCallback(cb => Client.ApplyFriend(screen, "Kim", "c01", cb)).IsSuccessful);
			Assert.Contains(player.Id, other.Applies);
			// Kim also applies to Jo through the raw endpoint before Jo agrees.
			RageRun.Tests.Screens.ScreenKit.Post(server, "v2/friend/apply", "access_token", kim.Token, "name", "Jo");
			Assert.True(RunWithCallback(cb => Client.AgreeApplyFriend(screen, other.Id, 1, cb)).IsSuccessful);
			Assert.True(RunWithCallback(cb => Client.GetFriendsList(screen, cb)).IsSuccessful);
			Assert.Contains(other.Id, server.Api.Roles[player.Id].Friends);
			Assert.True(RunWithCallback(cb => Client.DeleteFriend(screen, other.Id, cb)).IsSuccessful);
			// Deleting the friend empties the other role's friend list as well.
			Assert.Empty(other.Friends);
			Assert.True(RunWithCallback(cb => Client.BlackFriend(screen, other.Id, cb)).IsSuccessful);
			Assert.True(RunWithCallback(cb => Client.GetBlackList(screen, cb)).IsSuccessful);
			Assert.Contains(other.Id, server.Api.Roles[player.Id].Black);
			Assert.True(RunWithCallback(cb => Client.BlackRemove(screen, other.Id, cb)).IsSuccessful);
			// A second removal from the black list is refused because the id is no longer on it.
			Assert.False(RunWithCallback(cb => Client.BlackRemove(screen, other.Id, cb)).IsSuccessful);
		}

		[Fact]
		public void WorldRankListsTheRoles()
		{
			SignUp("lee", "Lee");
			Run(Client.GetWorldRank(screen, 1));
			var rank = (MomoWorldRank)screen.Last;
			// A fresh server holds only this role, so it ranks first.
			Assert.Equal(1, rank.Self.Rank);
			Assert.Equal("Lee", rank.Players[0].Name);
		}

		[Fact]
		public void StartGameTakesStaminaAndSingleResultPaysTheRank()
		{
			var player = SignUp("max", "Max");
			// Finishing second on Hard pays 150 coins (1000 to 1150).
			Run(Client.GetSingleGameResult(screen, "room1", 2, GameDifficulty.Hard, 1, 0, 0));
			Assert.Contains("OnMomoGotSingleGameResult", screen.Messages);
			Assert.Equal(1150, player.Coins);
		}

		/// <summary>
		/// Throws if no callback has arrived yet.
		/// </summary>
		string LastMessage { get { return screen.Messages[screen.Messages.Count - 1]; } }

		/// <summary>
		/// Returns only the server-side role of the created player, not its token.
		/// </summary>
		Role OtherPlayer(string name)
		{
			return RageRun.Tests.Screens.ScreenKit.OtherPlayer(server, name).Role;
		}

		[Fact]
		public void SelectAnItemASkinAndAnEffect()
		{
			var player = SignUp("olga", "Olga");
			// Selecting a skin the role does not own is refused.
			Assert.False(RunWithCallback(cb => Client.SeleteSkin(screen, "k01", cb)).IsSuccessful);
			Run(Client.BuySkin(screen, "k01"));
			Assert.Equal("OnMomoBoughtItem", LastMessage);
			Assert.True(player.IsMySkin("k01"));
			Assert.True(RunWithCallback(cb => Client.SeleteSkin(screen, "k01", cb)).IsSuccessful);
			Assert.Equal("k01", server.Api.Roles[player.Id].Skin);
			Run(Client.BuyItem(screen, MomoPlayerItemPaymentType.ByCoins, "201", 1));
			Run(Client.SelectItem(screen, 201));
			Assert.Equal("OnMomoSelectedItem", LastMessage);
			Assert.Equal(201, player.GetMySelectedItemByCategory(MomoPlayerItemCategory.SpecialEffect).Id);
			// The skin and effect 201 together cost 900 of the starting 1000.
			Assert.Equal(100, player.Coins);
		}

		[Fact]
		public void UpgradeACharacterStarTakesItsPrice()
		{
			var player = SignUp("pia", "Pia");
			// The first star upgrade takes character 101 from level 1 to 2 for 500 coins.
			Run(Client.UpgradeStar(screen, 101));
			Assert.Equal("OnMomoUpgradeStar", LastMessage);
			Assert.Equal(2, ((MomoPlayerCharacterItem)screen.Last).Level);
			Assert.Equal(500, player.Coins);
			Run(Client.UpgradeStar(screen, 101));
			Run(Client.UpgradeStar(screen, 101));
			// The second upgrade spends the remaining 500 and the third is refused with the
			// balance at 0.
			Assert.Equal("OnMomoUpgradeStarFailed", LastMessage);
			Assert.Equal(0, player.Coins);
		}

		[Fact]
		public void GiftListGiftCodeFirstPayAndShare()
		{
			var player = SignUp("quin", "Quin");
			Run(Client.GetGiftList(screen));
			Assert.Equal("OnMomoGetGiftList", LastMessage);
			// The gift code pays 100 once; reusing it and using an unknown code are both refused.
			Assert.True(RunWithCallback(cb => Client.GetGiftCode(screen, RageRunApi.GiftCode, cb)).IsSuccessful);
			Assert.Equal(1100, player.Coins);
			Assert.False(RunWithCallback(cb => Client.GetGiftCode(screen, RageRunApi.GiftCode, cb)).IsSuccessful);
			Assert.False(RunWithCallback(cb => Client.GetGiftCode(screen, "NOPE", cb)).IsSuccessful);
			// Nothing was ever paid, so there is no first-pay gift.
			Assert.False(RunWithCallback(cb => Client.GetFirstPayGift(screen, cb)).IsSuccessful);
			// The share gift adds 50 (1100 to 1150).
			Assert.True(RunWithCallback(cb => Client.GetShareGift(screen, cb)).IsSuccessful);
			Assert.Equal(1150, player.Coins);
		}

		[Fact]
		public void InviteCodeUseAndInfo()
		{
			var player = SignUp("rex", "Rex");
			var inviter = OtherPlayer("Sam");
			// An unknown code is refused; the inviter's code pays 100 coins and counts one invite
			// for Sam.
			Assert.False(RunWithCallback(cb => Client.UseInviteCode(screen, "I0000", cb)).IsSuccessful);
			Assert.True(RunWithCallback(cb => Client.UseInviteCode(screen, inviter.InviteCode, cb)).IsSuccessful);
			Assert.Equal("Sam", player.myInvitor);
			Assert.Equal(1100, player.Coins);
			Assert.Equal(1, inviter.Invited);
			Assert.False(RunWithCallback(cb => Client.UseInviteCode(screen, inviter.InviteCode, cb)).IsSuccessful);
			Assert.True(RunWithCallback(cb => Client.GetMyInvitationCode(screen, cb)).IsSuccessful);
			// A role's own invitation code is "I" followed by its id.
			Assert.Equal("I" + player.Id, player.inviteCode);
			Assert.Equal(1, player.invitestatu);
		}

		[Fact]
		public void CallBackAFriend()
		{
			var player = SignUp("tom", "Tom");
			var friend = OtherPlayer("Una");
			Assert.True(RunWithCallback(cb => Client.CallBackFriend(screen, friend.Id, cb)).IsSuccessful);
			// Pushes are recorded as sender id and target id joined by ">"; the unknown id "404"
			// is refused.
			Assert.Equal(new[] { player.Id + ">" + friend.Id }, server.Api.Pushes);
			Assert.False(RunWithCallback(cb => Client.CallBackFriend(screen, "404", cb)).IsSuccessful);
		}

		[Fact]
		public void NoticeListsTheNotices()
		{
			SignUp("vic", "Vic");
			Run(Client.GetNotice(screen));
			Assert.Equal("OnMomoGotNotice", LastMessage);
			Assert.Equal("Welcome", ((List<MomoNotice>)screen.Last)[0].Name);
			// The notice window's web view opens the page under the version's notice address.
			var page = new WWW(Client.CurrentVersions.NoticeAddress + "/a/notice.html");
			Run(Wait(page));
			Assert.Contains("<h2>Welcome</h2>", page.text);
		}

		static IEnumerator Wait(WWW www) { yield return www; }

		[Fact]
		public void StartAndFinishAGameThenTheMultiplayerResultPaysEachByHisFinish()
		{
			var vee = SignUp("vee", "Vee");
			// Vee finishes room7 in 58000 ms before Wes exists; SignUp then replaces the current
			// player with Wes on the same client.
			Run(Client.FinishGame(screen, "room7", "1", 1000, 58000));
			var player = SignUp("wes", "Wes");
			Run(Client.StartGame(screen, "room7", "1", 1000));
			Assert.Equal("OnMomoStartedGame", LastMessage);
			// Starting the race leaves Wes's role with 19 stamina.
			Assert.Equal(19, server.Api.Roles[player.Id].Physical);
			Run(Client.FinishGame(screen, "room7", "1", 1000, 61000));
			Assert.Equal("OnMomoFinishedGame", LastMessage);
			// a race of humans only: the client sends no rank, the race record ranks both, each paid once
			Run(Client.GetGameResult(screen, "room7"));
			Assert.Equal("OnMomoGotGameResult", LastMessage);
			var results = (List<MomoPlayerGameResult>)screen.Last;
			// Results come back ordered by finish: Vee (58 s) gets 400 and Wes (61 s) gets 300.
			Assert.Equal(new[] { 400, 300 }, results.Select(r => r.CoinsAdded));
			Assert.Equal(new[] { "Vee", "Wes" }, results.Select(r => r.Name));
			Assert.Equal(61m, results[1].RaceTimeSeconds);
			// A second request pays nothing more: Wes has 1000 + 300 and Vee has 1000 + 400.
			Run(Client.GetGameResult(screen, "room7"));
			Assert.Equal(1300, player.Coins);
			Assert.Equal(1400, server.Api.Roles[vee.Id].Gold);
		}

		[Fact]
		public void PlayerInfosOfTheRoomPlayers()
		{
			var player = SignUp("xia", "Xia");
			Run(Client.GetPlayerInfos(screen, new[] { player.Id }, "1"));
			Assert.Equal("OnMomoGotPlayerInfos", LastMessage);
			var info = ((IList<MomoPlayerInfo>)screen.Last)[0];
			Assert.Equal("WhiteMan", info.Character);
			Assert.Equal("03", info.Skill);
			// At the starting star, the character's skill data is 2 for each of its three values
			// and no buff is set.
			Assert.Equal(new[] { 2f, 2f, 2f }, info.SkillData);
			Assert.Equal(0, info.Buff);
			// my character raised to its top star, paid as the game raises it
			for (int star = 1; star < RageRun.Server.RageRunApi.MaxStar; star++) Run(Client.UpgradeStar(screen, 101));
			Run(Client.GetPlayerInfos(screen, new[] { player.Id }, "1"));
			info = ((IList<MomoPlayerInfo>)screen.Last)[0];
			Assert.Equal(new[] { 4f, 4f, 4f }, info.SkillData);
			Assert.Equal(1, info.Buff);
			Assert.Equal(new[] { 1f, 2f }, info.BuffData);
		}

		[Fact]
		public void LogAnEvent()
		{
			SignUp("yan", "Yan");
			Run(Client.LogEvent(screen, "race", DateTime.Now, 1, "map1"));
			Assert.Equal("OnMomoLoggedEvent", LastMessage);
			// Events are stored as the event name and the map joined by a colon.
			Assert.Contains("race:map1", server.Api.Events);
		}

		[Fact]
		public void FreeStaminaOncePerReachedTimePointOfTheTable()
		{
			var player = SignUp("zed", "Zed");
			// Counts the configured hours that the current hour has reached, so the result depends
			// on the clock; when it is 0, only the refusal below is checked.
			int reached = LorvaTo.Server.Configs.Config.Systems.GetSystemConfigInts("FreeHPGetTime").Count(h => DateTime.Now.Hour >= h);
			for (int i = 1; i <= reached; i++)
			{
				Run(Client.GetDailyHP(screen));
				Assert.Equal("OnMomoGotDailyHP", LastMessage);
				// Stamina starts at 20 and each claim adds 30, so the second claim gives 80.
				Assert.Equal(20 + 30 * i, player.PhysicalPower);
			}
			Run(Client.GetDailyHP(screen));
			Assert.Equal("OnMomoGetDailyHPFailed", LastMessage);
		}

		[Fact]
		public void ThirdPartyLoginFindsOrCreatesTheAccountOfItsUserId()
		{
			Run(Client.QueryVersion(screen));
			Run(Client.Login3P(screen, 2, "session", "qihoo-9", "Nine", "channel", "product"));
			Assert.Equal("OnMomoLoggedIn", LastMessage);
			string id = Client.CurrentUser.Id;
			Assert.Equal("qihoo-9", Client.CurrentUser.ThirdPartyUserId);
			Run(Client.Logoff(screen));
			// A new session with the same third-party user id must map back to the same account
			// id.
			Run(Client.Login3P(screen, 2, "session2", "qihoo-9", "Nine", "channel", "product"));
			Assert.Equal("OnMomoLoggedIn", LastMessage);
			Assert.Equal(id, Client.CurrentUser.Id);
		}

		[Fact]
		public void AnOrderStaysUnpaid()
		{
			SignUp("ned", "Ned");
			var order = RunWithCallback(cb => Client.NewOrder(screen, "pay1", 1, "1", cb));
			Assert.True(order.IsSuccessful);
			string orderNo = order.ResultObject as string;
			Assert.False(string.IsNullOrEmpty(orderNo));
			var query = RunWithCallback(cb => Client.QueryOrder(screen, orderNo, cb));
			// A new order reads as Processing on the client and is stored with status 0 on the
			// server.
			Assert.Equal(MomoOrderPaymentStatus.Processing, ((MomoOrderInfo)query.ResultObject).Status);
			Assert.Equal(0, server.Api.Orders[orderNo].Status);
		}
	}
}
