/*
 * Tests the online room screen against both the game server and the Photon server. The constructor
 * starts both, creates the NetworkRoom, UINetworkHelper and UIAcrossScene objects, signs in and
 * blocks until the lobby is joined. Bench and Number wire the room prefab's seats and digit rows.
 * The single test runs one long sequence in which each step relies on the state left by the one
 * before. The player buys an enter-room effect, keeps it over a new sign-in, is kicked from
 * another player's room and creates their own. The master then locks the room and is refused a
 * start until enough players are ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UI;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Screens
{
	/// <summary>The room screen: a signed-in player creates a room through the join window, and the room screen seats
	/// the players of the Photon stand-in's room on its benches.</summary>
	public class RoomScreenTests : IDisposable
	{
		readonly RageRun.Server.GameServer server;
		/// <summary>
		/// Kept for starting client coroutines on and for reading HasPassword and IsGameStarting.
		/// </summary>
		readonly NetworkRoom room;

		public RoomScreenTests()
		{
			server = ScreenKit.StartServer();
			// Cleared before the screens start, so no room from an earlier test is visible in the
			// lobby.
			PhotonServer.Reset();
			var ui = ScreenKit.StartScreens();
			room = new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			new GameObject("UIAcrossScene").AddComponent<UIAcrossScene>();
			Host.Frame();
			ScreenKit.SignIn(ui, "Runner");
			UINetworkHelper.Connect(); // as the main menu connects
			// The constructor waits here, so every test starts already in the lobby.
			Assert.True(ScreenKit.WaitFor(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby));
		}

		/// <summary>
		/// Undoes the constructor's state; Global.IsNetworkGame is static and would otherwise carry
		/// into the next test class.
		/// </summary>
		public void Dispose()
		{
			Host.Reset();
			PhotonServer.Reset();
			server.Dispose();
			Global.IsNetworkGame = false;
		}

		/// <summary>A seat as the room prefab holds it: the seated and empty looks, the name, the symbols.</summary>
		static void Bench(UIOnlineGame screen, int seat)
		{
			// Each bench is named "Bench" plus its seat index, which Seat later finds by name, and
			// benchCount holds that same index.
			var b = ScreenKit.Child<UIOnlineGameBench>(screen, "Bench" + seat);
			ScreenKit.Set(b, "benchCount", seat);
			b.peopleObject = ScreenKit.Child(b, "People");
			b.emptyObject = ScreenKit.Child(b, "Empty");
			b.masterBanish = ScreenKit.Child(b, "Banish");
			b.addFriend = ScreenKit.Child(b, "AddFriend");
			// The character parent and the name, master, ready and medal sprites sit under People,
			// so they hide together when the seat is empty.
			b.character = ScreenKit.Child(b.peopleObject, "Character").transform;
			b.effect = ScreenKit.Child(b, "Effect").transform;
			b.chat = ScreenKit.Child<UIOnlineGameFastTalk>(b, "Chat");
			b.chat.goOtherShow = ScreenKit.Child(b.chat, "Other");
			b.masterSymbol = ScreenKit.Child<UISprite>(b.peopleObject, "Master");
			b.readySymbol = ScreenKit.Child<UISprite>(b.peopleObject, "Ready");
			b.medal = ScreenKit.Child<UISprite>(b.peopleObject, "Medal");
			b.playerName = ScreenKit.Child<UILabel>(b.peopleObject, "Name");
			b.nameBack = ScreenKit.Child<UISprite>(b.peopleObject, "NameBack");
		}

		/// <summary>A number drawn as a row of digit sprites, as the room number and the count-down show it.</summary>
		static UISpriteNumber Number(Component parent, string name)
		{
			var grid = ScreenKit.Child<UIGrid>(parent, name);
			var number = grid.gameObject.AddComponent<UISpriteNumber>();
			// One hidden "Digit" child is the template copied per digit. Combined with the prefix
			// "Num", digit 5 is drawn with sprite "Num5", as the final assertion checks.
			var digit = ScreenKit.Child(grid, "Digit");
			digit.AddComponent<UISprite>();
			digit.SetActive(false);
			ScreenKit.Set(number, "modes", digit);
			ScreenKit.Set(number, "spriteName", "Num");
			return number;
		}

		/// <summary>
		/// GameObject.Find only returns active objects, so this works only while the room screen
		/// and its benches are shown.
		/// </summary>
		static UIOnlineGameBench Seat(int seat) { return GameObject.Find("Bench" + seat).GetComponent<UIOnlineGameBench>(); }

		/// <summary>
		/// Casts the current view, so it throws if anything other than the room screen is on top.
		/// </summary>
		static void Start() { ((UIOnlineGame)UIManager.SCurrentView).OnStartClicked(); }

		/// <summary>
		/// The first label under the short-lived dialog, which holds the text of the latest toast.
		/// </summary>
		static string Toast() { return DialogWindow.Instance.simple.GetComponentInChildren<UILabel>().text; }

		[Fact]
		public void RoomScreenSeatsThePlayersAndTheMasterStartsOnlyWhenEnoughAreReady()
		{
			// my enter-room effect: bought with my diamonds in the shop that the player-info screen opens, then listed and
			// chosen in its effect window, kept with its days left over a new sign-in, and shown as I enter a room
			Host.AddResource("_UIResources/Effect/EnterRoomEffect/RoomEffect02", ScreenKit.Child(ScreenKit.Shelf.gameObject, "RoomEffect02"));
			var good = ScreenKit.Prefab<UIShopItem>("_test", "ShopItem", i =>
			{
				foreach (var f in new[] { "icon", "buyIcon" }) ScreenKit.Set(i, f, ScreenKit.Child<UISprite>(i, f));
				foreach (var f in new[] { "buyNumber", "boxNumber", "persion", "names" }) ScreenKit.Set(i, f, ScreenKit.Child<UILabel>(i, f));
				foreach (var f in new[] { "buyIconBack", "vip" }) ScreenKit.Set(i, f, ScreenKit.Child(i, f));
			});
			ScreenKit.Prefab<UIShop>("_UIResources/Prefab", "UIPShop", s =>
			{
				s.scroll = ScreenKit.Child<UIScrollList>(s, "Scroll");
				s.scroll.item = good;
				s.scroll1 = ScreenKit.Child<UIScrollList>(s, "Scroll1");
				// Eight channel tabs, each with its name label as a child of the tab sprite.
				s.channel = new UISprite[8];
				s.channelName = new UILabel[8];
				for (int i = 0; i < 8; i++) { s.channel[i] = ScreenKit.Child<UISprite>(s, "Channel" + i); s.channelName[i] = ScreenKit.Child<UILabel>(s.channel[i], "Name"); }
				var bought = ScreenKit.Child<UIShopBuyWindow>(s, "Bought");
				ScreenKit.Set(bought, "tween", bought.gameObject.AddComponent<TweenScale>());
				ScreenKit.Set(bought, "root", ScreenKit.Child(bought, "Root"));
				ScreenKit.Set(bought, "icon", ScreenKit.Child<UISprite>(bought, "Icon"));
				foreach (var f in new[] { "num", "button" }) ScreenKit.Set(bought, f, ScreenKit.Child<UILabel>(bought, f));
				ScreenKit.Set(s, "buyShow", bought);
			});
			var info = ScreenKit.PushPlayerInfo();
			var owned = ScreenKit.Get<UIGrid>(info, "effectGrid").transform;
			// A new player owns no effects, so the grid starts empty.
			Assert.Equal(0, owned.childCount);
			info.OnEnterShop();
			Host.Frame();
			var shop = (UIShop)UIManager.SCurrentView;
			((UIShopItem)shop.scroll.fcGetListChild().Single(i => i.itemData.IDData == "1101")).Buy();
			ScreenKit.Click(DialogWindow.Instance.OkButton);
			// The purchase spends all of the player's diamonds, so zero is the sign that it went
			// through.
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.Diamonds == 0), DialogWindow.Instance.Message.text);
			UIManager.SPopViewController();
			// Popping the shop returns to the player-info screen, which then lists the bought
			// effect.
			Assert.True(ScreenKit.WaitFor(() => owned.childCount == 1), string.Join("\n", Debug.Lines));
			owned.GetChild(0).GetComponent<UIPlayerInfoItem>().OnItemClicked();
			// The clicked choice is awaited only after the info screen is popped, because the
			// player's effect is checked only from that point on.
			UIManager.SPopViewController();
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.GetRoomEnterEffect() == "RoomEffect02"));
			// signed in again: logged off, then in with my account on the login window
			var me = server.Api.Accounts[MomoClient.Instance.CurrentUser.Id];
			room.StartCoroutine(MomoClient.Instance.Logoff(room));
			Assert.True(ScreenKit.WaitFor(() => !MomoClient.Instance.IsLoggedIn));
			// meanwhile a new player on this machine bought the effect once: his days are the server's, not added to mine
			ScreenKit.SignIn(room, "Second");
			// A second account on the same client buys the same item once.
			room.StartCoroutine(MomoClient.Instance.BuyItem(room, MomoPlayerItemPaymentType.ByDiamonds, "1101", 1));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.IsMyShopItem("1101")));
			// The client's expiry is the server's value for this second role, which is seven days
			// away.
			Assert.Equal(server.Api.Roles[MomoClient.CurrentPlayer.Id].Expires["1101"], MomoClient.CurrentPlayer.GetShopItem("1101").expireTime);
			Assert.Equal(7, MomoClient.CurrentPlayer.GetShopItem("1101").RemainingDaysUntilExpire);
			room.StartCoroutine(MomoClient.Instance.Logoff(room));
			Assert.True(ScreenKit.WaitFor(() => !MomoClient.Instance.IsLoggedIn));
			// Back on the first account, the item still has seven days left, so the other
			// account's purchase did not extend it.
			ScreenKit.SignIn(room, me.Username, me.Password);
			Assert.True(MomoClient.CurrentPlayer.IsMyShopItem("1101"));
			Assert.Equal(7, MomoClient.CurrentPlayer.GetShopItem("1101").RemainingDaysUntilExpire);

			// The networked player object: a PhotonView plus the room info script, registered
			// under GUI_QUICKPLAY_PLAYER so instantiation by that path finds it.
			var player = new GameObject("UIOnlineGamePlayerInfo");
			player.transform.parent = ScreenKit.Shelf;
			player.AddComponent<PhotonView>();
			player.AddComponent<UIOnlineGamePlayerInfo>();
			Host.AddResource(ResourceLoader.GUI_QUICKPLAY_PLAYER, player);
			// The body of the currently chosen character, loaded by path when a seat shows that
			// player.
			Host.AddResource("CharacterRes/" + GameManager.GetCurrentPlayerCharacter() + "/Body", ScreenKit.Child(ScreenKit.Shelf.gameObject, "Body"));
			ScreenKit.Prefab<JoinGameVC>("_UIResources/Prefab", "UIWJoinGame", j => j.NetworkGame = j.gameObject.AddComponent<JoinOrCreateGame>());
			ScreenKit.Prefab<UIOnlineGame>("_UIResources/Prefab", "UIPOnlineGame", g =>
			{
				g.roomNumber = Number(g, "RoomNumber");
				g.countDown = ScreenKit.Child<UIOnlineGameCountdown>(g, "CountDown");
				ScreenKit.Set(g.countDown, "countNum", Number(g.countDown, "Count"));
				g.countDown.anima = g.countDown.gameObject.AddComponent<TweenScale>();
				g.countDown.gameObject.SetActive(false);
				foreach (var field in new[] { "masterOpreat", "nonMasterOpreat", "team", "melee", "locked", "unlocked", "readyButton", "noReadyButton", "readyFlash", "startFlash" })
					ScreenKit.Set(g, field, ScreenKit.Child(g, field));
				g.roomMapName = ScreenKit.Child<UILabel>(g, "Map");
				g.roomPassword = ScreenKit.Child<UILabel>(g, "Password");
				g.passwordInput = ScreenKit.Child<UIOnlineGamePasswordInput>(g, "PasswordPad");
				ScreenKit.Set(g.passwordInput, "shows", new[] { ScreenKit.Child<UILabel>(g.passwordInput, "1"), ScreenKit.Child<UILabel>(g.passwordInput, "2"), ScreenKit.Child<UILabel>(g.passwordInput, "3") });
				g.passwordInput.gameObject.SetActive(false);
				ScreenKit.Set(g, "enterEffectRoot", ScreenKit.Child(g, "Effects").transform);
				// One bench per possible player, seats 0 up to GetMaxPlayers() minus one.
				for (int seat = 0; seat < GameSettings.GetMaxPlayers(); seat++) Bench(g, seat);
			});
			// Kim's room, entered from the main menu: Kim, its master, kicks me; I am back on the main menu, connected, told why
			var kim = RageRun.Tests.Photon.RoomJobTests.OtherJoins(server, PhotonServer.AddRoom("Kim's", null, GameSettings.GetMaxPlayers(), NetworkUtils.Lobby), "Kim");
			ScreenKit.MainMenu();
			// These static values tell the join window what to do once it is pushed.
			JoinOrCreateGame.TargetRoom = "Kim's";
			JoinOrCreateGame.Action = JoinGameAction.JoinExistingRoom;
			UIManager.SPushViewController("UIWJoinGame", true);
			// The room already holds its master on bench 0, so the joining player is looked for on
			// bench 1.
			Assert.True(ScreenKit.WaitFor(() => UIManager.SCurrentView is UIOnlineGame && Seat(1).playerName.text.Contains(MomoClient.CurrentPlayer.Name)), string.Join("\n", Debug.Lines));
			// The kick operation carries the kicked player's UserId under key 0.
			PhotonServer.SendOperationAs(kim, PhotonServer.OpKickPlayer, new Dictionary<byte, object> { { 0, MomoClient.CurrentPlayer.UserId } });
			// All three must hold together: back on the main menu, reconnected to the lobby, and
			// shown the kicked message.
			Assert.True(ScreenKit.WaitFor(() => UIManager.SCurrentView is UIMain && PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby && Toast() == GUIMessages.DialogBeBanished), string.Join("\n", Debug.Lines));
			Assert.True(ScreenKit.WaitFor(() => !DialogWindow.Instance.simple.gameObject.activeSelf)); // its line goes by

			// Creating a room makes this player its master, seated on bench 0.
			JoinOrCreateGame.Action = JoinGameAction.CreateRoom;
			UIManager.SPushViewController("UIWJoinGame", true);
			Assert.True(ScreenKit.WaitFor(() => UIManager.SCurrentView is UIOnlineGame && Seat(0).playerName.text.Contains(MomoClient.CurrentPlayer.Name)), string.Join("\n", Debug.Lines));
			var screen = (UIOnlineGame)UIManager.SCurrentView;
			var effects = ScreenKit.Get<Transform>(screen, "enterEffectRoot");
			// Unity appends "(Clone)" to instantiated objects, hence StartsWith rather than an
			// exact name.
			Assert.True(ScreenKit.WaitFor(() => effects.childCount == 1 && effects.GetChild(0).name.StartsWith("RoomEffect02")));
			Assert.True(screen.masterOpreat.activeSelf);
			// No map was chosen, so the room shows the random-map label.
			Assert.Equal(GUIMessages.NounRandomMap, screen.roomMapName.text);
			Assert.True(Seat(0).masterSymbol.enabled);
			Assert.True(Seat(1).emptyObject.activeSelf);
			Assert.NotNull(screen.GetComponent<QuickPlayStarter>()); // a junior master's room lets AI players in

			// the master's password button opens the pad, whose digits lock the room; the next click takes the password off
			screen.OnPasswordClicked();
			Assert.True(screen.passwordInput.gameObject.activeSelf);
			// Three presses of 7 followed by OK set the password "777", which the label shows
			// through NounHavePassWord.
			for (int i = 0; i < 3; i++) screen.passwordInput.OnNumber7Clicked();
			screen.passwordInput.OnNumberOKClicked();
			Assert.True(ScreenKit.WaitFor(() => screen.roomPassword.text == string.Format(GUIMessages.NounHavePassWord, "777")));
			screen.OnPasswordClicked();
			Assert.True(ScreenKit.WaitFor(() => !room.HasPassword));

			Start();
			// With the master alone, starting is refused with the too-few-players message,
			// formatted with 2.
			Assert.Equal(string.Format(GUIMessages.DialogMustHaveThreePlayers, 2), Toast());

			var bob = RageRun.Tests.Photon.RoomJobTests.OtherJoins(server, PhotonNetwork.room, "Bob");
			// The second player's object is created with their custom properties and name as
			// instantiation data, as a real client would send them.
			PhotonServer.InstantiateAs(bob, ResourceLoader.GUI_QUICKPLAY_PLAYER, Vector3.zero, Quaternion.identity, new object[] { bob.customProperties["c"], bob.customProperties["r"], "Bob", bob.customProperties["l"].ToString() });
			Assert.True(ScreenKit.WaitFor(() => Seat(1).playerName.text == "Bob"));
			Assert.True(Seat(1).peopleObject.activeSelf);
			// A newly seated player is not ready, so the next start is refused with the
			// everyone-ready message.
			Assert.False(Seat(1).readySymbol.enabled);
			Start();
			Assert.Equal(GUIMessages.DialogMustEveryAlready, Toast());

			// The readiness operation sent as the other player, with true under key 0.
			PhotonServer.SendOperationAs(bob, (byte)MomoClientOperations.UIChangeReadiness, new Dictionary<byte, object> { { 0, true } });
			Assert.True(ScreenKit.WaitFor(() => Seat(1).readySymbol.enabled));
			Start();
			Assert.True(ScreenKit.WaitFor(() => room.IsGameStarting));
			// Once the game is starting the room is closed, so no one else can join.
			Assert.False(PhotonNetwork.room.open);
			Assert.True(ScreenKit.WaitFor(() => screen.countDown.gameObject.activeSelf));
			// The count-down starts at 5, drawn with the digit sprite "Num5".
			Assert.Equal("Num5", screen.countDown.GetComponentInChildren<UISprite>().spriteName);
		}
	}
}
