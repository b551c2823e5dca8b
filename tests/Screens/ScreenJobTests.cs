/*
 * Tests server-backed screens: shop, mail, tasks, sign-in, rename, stamina, achievements,
 * characters, invites, friends, rank, single-player setup, player info, server list, settlement
 * and main menu. The constructor starts the server, opens the title screen and signs in a new
 * player. Each test wires its screen's named children, calls the handler a button would call,
 * confirms dialogs with Ok, and waits for the client player and the server Role to agree. The
 * amounts checked assume the new player starts with 1000 coins and 10 diamonds. Other accounts are
 * set up by posting to the server's endpoints with their tokens.
 */
using System;
using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UI;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Screens
{
	/// <summary>The server-backed screen jobs: a player signed in against the server stand-in, each screen built
	/// as its prefab holds it, its handler called as its button would.</summary>
	public class ScreenJobTests : IDisposable
	{
		readonly RageRun.Server.GameServer server;
		/// <summary>
		/// Kept as the host for starting client coroutines that no screen owns.
		/// </summary>
		readonly UIManager ui;

		public ScreenJobTests()
		{
			server = ScreenKit.StartServer();
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIPTitleScreen", null);
			ui = ScreenKit.StartScreens();
			Host.Frame();
			ScreenKit.SignIn(ui, "Runner");
		}

		public void Dispose() { server.Dispose(); }

		RageRun.Server.Role Role { get { return server.Api.Roles[MomoClient.CurrentPlayer.Id]; } }

		/// <summary>
		/// Purchases and other confirmed actions are sent only once the shared dialog's OK is
		/// clicked.
		/// </summary>
		static void Ok() { ScreenKit.Click(DialogWindow.Instance.OkButton); }

		[Fact]
		public void ShopBuysASkinAndShowsWhatWasBought()
		{
			// The template for scroll1, the list used by the Skin and GiftPackage channels; the
			// "good" template below serves every other channel.
			var row = ScreenKit.Prefab<UIShopItem1>("_test", "ShopItem1", i =>
			{
				i.icon = ScreenKit.Child<UISprite>(i, "Icon");
				i.texture = ScreenKit.Child<UITexture>(i, "Texture");
				i.buyIcon = ScreenKit.Child<UISprite>(i, "BuyIcon");
				i.buyNumber = ScreenKit.Child<UILabel>(i, "BuyNumber");
				i.buyType = ScreenKit.Child<UILabel>(i, "BuyType");
				i.names = ScreenKit.Child<UILabel>(i, "Name");
				ScreenKit.Set(i, "vip", ScreenKit.Child(i, "Vip"));
			});
			var good = ScreenKit.Prefab<UIShopItem>("_test", "ShopItem", i =>
			{
				i.icon = ScreenKit.Child<UISprite>(i, "Icon");
				i.buyIcon = ScreenKit.Child<UISprite>(i, "BuyIcon");
				i.buyIconBack = ScreenKit.Child(i, "BuyIconBack");
				i.buyNumber = ScreenKit.Child<UILabel>(i, "BuyNumber");
				i.boxNumber = ScreenKit.Child<UILabel>(i, "BoxNumber");
				i.persion = ScreenKit.Child<UILabel>(i, "Percent");
				ScreenKit.Set(i, "names", ScreenKit.Child<UILabel>(i, "Name"));
				ScreenKit.Set(i, "vip", ScreenKit.Child(i, "Vip"));
			});
			// Set before the push, so the shop opens straight on the skin list in scroll1.
			UIShop.lastchannel = MomoShopItem.eShopItemType.Skin;
			var shop = ScreenKit.Push<UIShop>("UIPShop", s =>
			{
				s.scroll = ScreenKit.Child<UIScrollList>(s, "Scroll");
				s.scroll.item = good;
				s.scroll1 = ScreenKit.Child<UIScrollList>(s, "Scroll1");
				s.scroll1.item = row;
				s.channel = new UISprite[8];
				s.channelName = new UILabel[8];
				for (int i = 0; i < 8; i++) { s.channel[i] = ScreenKit.Child<UISprite>(s, "Channel" + i); s.channelName[i] = ScreenKit.Child<UILabel>(s.channel[i], "Name"); }
				var bought = ScreenKit.Child<UIShopBuyWindow>(s, "Bought");
				ScreenKit.Set(bought, "tween", bought.gameObject.AddComponent<TweenScale>());
				var shown = ScreenKit.Child(bought, "Root");
				// Hidden at first, so root becoming active later shows that the bought window
				// opened for this purchase.
				shown.SetActive(false);
				ScreenKit.Set(bought, "root", shown);
				ScreenKit.Set(bought, "icon", ScreenKit.Child<UISprite>(bought, "Icon"));
				ScreenKit.Set(bought, "num", ScreenKit.Child<UILabel>(bought, "Num"));
				ScreenKit.Set(bought, "button", ScreenKit.Child<UILabel>(bought, "Button"));
				ScreenKit.Set(s, "buyShow", bought);
			});
			var skins = shop.scroll1.fcGetListChild();
			Assert.NotEmpty(skins);
			var skin = (UIShopItem1)skins[0];
			int gold = MomoClient.CurrentPlayer.Coins;

			skin.Buy();
			Ok();
			var root = ScreenKit.Get<GameObject>(ScreenKit.Get<UIShopBuyWindow>(shop, "buyShow"), "root");
			Assert.True(ScreenKit.WaitFor(() => root.activeSelf), DialogWindow.Instance.Message.text);
			// The server records the bought skin on the role, and the client's coins drop by its
			// price.
			Assert.Contains(skin.itemData.IDData, Role.Skins);
			Assert.True(MomoClient.CurrentPlayer.Coins < gold);

			// Every channel must list at least one good. Each switch gets a frame to refill, and
			// the list checked is scroll1 for skins and gift packages and scroll for the rest.
			foreach (MomoShopItem.eShopItemType channel in Enum.GetValues(typeof(MomoShopItem.eShopItemType)))
			{
				shop.OnChannelChanged(channel);
				Host.Frame();
				var list = channel == MomoShopItem.eShopItemType.Skin || channel == MomoShopItem.eShopItemType.GiftPackage ? shop.scroll1 : shop.scroll;
				Assert.True(list.fcGetListChild().Count > 0, channel + " has no goods");
			}
		}

		[Fact]
		public void MailAttachmentTakenAndTheMailLeavesTheList()
		{
			var row = ScreenKit.Prefab<UIMailItem>("_test", "MailItem", i =>
			{
				i.background = ScreenKit.Child<UISprite>(i, "Background");
				i.iconback = ScreenKit.Child<UISprite>(i, "IconBack");
				i.icon = ScreenKit.Child<UISprite>(i, "Icon");
				i.title = ScreenKit.Child<UILabel>(i, "Title");
				i.buttonGet = ScreenKit.Child(i, "Get");
				i.buttonDelete = ScreenKit.Child(i, "Delete");
			});
			var mail = ScreenKit.Push<UIMail>("UIPMail", m =>
			{
				m.currentList = ScreenKit.Child<UIScrollList>(m, "List");
				m.currentList.item = row;
				m.centerPoint = ScreenKit.Child(m, "Center").transform;
				m.leftPoint = ScreenKit.Child(m, "Left").transform;
				m.nullMail = ScreenKit.Child(m, "NoMail");
				m.content = ScreenKit.Child<UIMailContent>(m, "Content");
				m.content.title = ScreenKit.Child<UILabel>(m.content, "Title");
				m.content.content = ScreenKit.Child<UILabel>(m.content, "Text");
				m.content.contentCollider = m.content.gameObject.AddComponent<BoxCollider>();
				m.content.grid = ScreenKit.Child<UIGrid>(m.content, "Grid");
				m.content.rewardMode = ScreenKit.Reward();
				// MainObjects lists the mail list and the mail content.
				ScreenKit.Set(m, "MainObjects", new[] { m.currentList.gameObject, m.content.gameObject });
			});
			// A new account has exactly one mail, and the test waits for it to arrive.
			Assert.True(ScreenKit.WaitFor(() => mail.currentList.fcGetListChild().Count == 1));
			var welcome = (UIMailItem)mail.currentList.fcGetListChild()[0];
			Assert.True(welcome.buttonGet.activeSelf);

			// Taking the attachment removes the mail and pays 100 coins: 1000 becomes 1100 on both
			// the server and the client.
			welcome.OnGetAttachments();
			Assert.True(ScreenKit.WaitFor(() => mail.currentList.fcGetListChild().Count == 0));
			Assert.Equal(1100, Role.Gold);
			Assert.Equal(1100, MomoClient.CurrentPlayer.Coins);
		}

		[Fact]
		public void TaskRewardAndScoreGiftClaimedFromTheTaskList()
		{
			// my friend Kim and I finished a race together, and I finished a single race (4th, paid 50) with a prop used
			var kim = ScreenKit.OtherPlayer(server, "Kim");
			// Another account applies to this player by name, and this player accepts with op "1",
			// using the token of the account whose role is this one.
			ScreenKit.Post(server, "v2/friend/apply", "access_token", kim.Token, "name", "Runner");
			ScreenKit.Post(server, "v2/friend/op", "access_token", server.Api.Accounts.Values.Single(a => a.Role == Role).Token, "friend_id", kim.Role.Id, "op", "1");
			// Both finishes of race "r1" are reported, and then a single race placed fourth, which
			// pays 50.
			ScreenKit.Post(server, "v1/role/end", "access_token", kim.Token, "room_id", "r1", "consuming_time", "60");
			ui.StartCoroutine(MomoClient.Instance.FinishGame(ui, "r1", "1", 1000, 61000));
			ui.StartCoroutine(MomoClient.Instance.GetSingleGameResult(ui, string.Empty, 4, GameDifficulty.Idot, 0, 1, 0));
			// 1000 plus the 50 for fourth place makes 1050, and race "r1" must hold two finishers
			// before the task list is read.
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.Coins == 1050 && server.Api.Races["r1"].Count == 2));
			var got = ScreenKit.GetSomething();
			var reward = ScreenKit.Reward();
			// The reward template also carries the gift reward script that task rows fill.
			reward.AddComponent<UIGiftItemReward>();
			var row = ScreenKit.Prefab<UITaskItem>("_test", "TaskItem", i =>
			{
				foreach (var f in new[] { "progressContent", "des" }) ScreenKit.Set(i, f, ScreenKit.Child<UILabel>(i, f));
				foreach (var f in new[] { "progress", "background" }) ScreenKit.Set(i, f, ScreenKit.Child<UISprite>(i, f));
				ScreenKit.Set(i, "progressBottom", ScreenKit.Child<UIStretch>(i, "Bottom"));
				ScreenKit.Set(i, "progressEnd", ScreenKit.Child<UIAnchor>(i, "End"));
				ScreenKit.Set(i, "progressRoot", ScreenKit.Child(i, "Progress"));
				ScreenKit.Set(i, "grid", ScreenKit.Child<UIGrid>(i, "Grid"));
				ScreenKit.Set(i, "mode", reward);
			});
			var tasks = ScreenKit.Push<UITask>("UIPTask", t =>
			{
				var list = ScreenKit.Child<UIScrollList>(t, "List");
				list.item = row;
				ScreenKit.Set(t, "scroll", list);
				ScreenKit.Set(t, "scroe", ScreenKit.Child<UISprite>(t, "Score"));
				ScreenKit.Set(t, "scroeBottom", ScreenKit.Child<UIStretch>(t, "ScoreBottom"));
				ScreenKit.Set(t, "scroeEnd", ScreenKit.Child<UIAnchor>(t, "ScoreEnd"));
				ScreenKit.Set(t, "complete", ScreenKit.Child<UILabel>(t, "Complete"));
			});
			var items = ScreenKit.Get<UIScrollList>(tasks, "scroll").fcGetListChild();
			Assert.True(ScreenKit.WaitFor(() => items.Count > 0), string.Join("\n", Debug.Lines));
			// The task list opens with every listed task already complete.
			Assert.True(items.All(x => ((UITaskItem)x).data.packageData.isAlreadyComplete));
			// All three score gifts start unclaimed.
			Assert.Equal(new[] { 0, 0, 0 }, MomoClient.CurrentPlayer.scroeGiftStatue);

			// Each claim is awaited before the next one, so the two requests never overlap.
			foreach (var done in items.Take(2).Cast<UITaskItem>())
			{
				done.OnGetReward();
				Assert.True(ScreenKit.WaitFor(() => done.data.packageData.alreadyGet));
			}
			// The two task rewards add 200 together: 1050 becomes 1250.
			Assert.Equal(1250, MomoClient.CurrentPlayer.Coins);
			ScreenKit.CloseRewards(got);
			// the two rewards' score reaches the first score gift, as the list shows it when loaded again
			tasks.StartCoroutine(MomoClient.Instance.GetTaskList(tasks, null));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.scroeGiftStatue[0] == 1));
			// The first score gift pays 100 (1250 becomes 1350), and the server records gift
			// "peck1" on the role.
			tasks.OnGetScroeGift1();
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.Coins == 1350), DialogWindow.Instance.Message.text);
			Assert.Contains("peck1", Role.Gifts);
		}

		[Fact]
		public void SignInTakesTodaysReward()
		{
			var got = ScreenKit.GetSomething();
			var sign = ScreenKit.Push<UISign>("UIWSign", s =>
			{
				// Seven day items, each with its sprites, number label and "Got" marker set by
				// field name.
				var days = new UISignItem[7];
				for (int d = 0; d < 7; d++)
				{
					var i = days[d] = ScreenKit.Child<UISignItem>(s, "Day" + d);
					foreach (var f in new[] { "daysBack", "icons", "back", "backTop", "backFrame" }) ScreenKit.Set(i, f, ScreenKit.Child<UISprite>(i, f));
					ScreenKit.Set(i, "numbers", ScreenKit.Child<UILabel>(i, "Number"));
					ScreenKit.Set(i, "gets", ScreenKit.Child(i, "Got"));
				}
				ScreenKit.Set(s, "items", days);
				ScreenKit.Set(s, "bar", ScreenKit.Child<UISprite>(s, "Bar"));
				var today = ScreenKit.Child(s, "Light");
				// Hidden at the start, so becoming active shows the screen marked today as
				// claimable.
				today.SetActive(false);
				ScreenKit.Set(s, "light", today);
			});
			var light = ScreenKit.Get<GameObject>(sign, "light");
			Assert.True(ScreenKit.WaitFor(() => light.activeSelf));
			var first = ScreenKit.Get<UISignItem[]>(sign, "items")[0];

			// Claiming day 0 turns the light off, records day 1 on the server, pays 100 coins and
			// shows the day as got.
			first.OnItemClicked();
			Assert.True(ScreenKit.WaitFor(() => !light.activeSelf));
			Assert.Equal(new[] { 1 }, Role.CheckinDays);
			Assert.Equal(1100, MomoClient.CurrentPlayer.Coins);
			Assert.True(ScreenKit.Get<GameObject>(first, "gets").activeSelf);
			ScreenKit.CloseRewards(got);
		}

		[Fact]
		public void ChangeNamePaysItsDiamondsAndRenames()
		{
			var rename = ScreenKit.Push<UIChangeName>("UIWChangeName", c =>
			{
				c.uilCurrent = ScreenKit.Child<UILabel>(c, "Current");
				c.uiiInput = ScreenKit.Child<UIInput>(c, "Input");
			});
			Assert.Contains("Runner", rename.uilCurrent.text);
			rename.uiiInput.value = "Dasher";

			// ChangeName first asks for confirmation, with the new name in the message. After OK
			// the server renames the player and charges RenameDiamond out of the starting 10.
			rename.ChangeName();
			Assert.Contains("Dasher", DialogWindow.Instance.Message.text);
			Ok();
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.Name == "Dasher"), DialogWindow.Instance.Message.text);
			Assert.Equal("Dasher", Role.Name);
			Assert.Equal(10 - RageRun.Server.RageRunApi.RenameDiamond, MomoClient.CurrentPlayer.Diamonds);
		}

		[Fact]
		public void BuyStaminaShowsItsPriceAndBuys()
		{
			var top = ScreenKit.Push<UIPTop>("UIPTop", null);
			int physical = MomoClient.CurrentPlayer.PhysicalPower;

			// The confirm message shows the price followed by the diamond noun. After OK the
			// server adds PhysicalPerBuy stamina and charges PhysicalDiamond.
			top.OnBuyPHClicked();
			Assert.Contains(RageRun.Server.RageRunApi.PhysicalDiamond + GUIMessages.NounDiamonds, DialogWindow.Instance.Message.text);
			Ok();
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.PhysicalPower == physical + RageRun.Server.RageRunApi.PhysicalPerBuy));
			Assert.Equal(10 - RageRun.Server.RageRunApi.PhysicalDiamond, MomoClient.CurrentPlayer.Diamonds);
		}

		[Fact]
		public void AchievementRewardClaimed()
		{
			// my first race finished (4th, paid 50): its result completes the first achievement
			ui.StartCoroutine(MomoClient.Instance.GetSingleGameResult(ui, string.Empty, 4, GameDifficulty.Idot, 0, 0, 0));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.Coins == 1050));
			ScreenKit.GetSomething();
			var reward = ScreenKit.Reward();
			reward.AddComponent<UIGiftItemReward>();
			var row = ScreenKit.Prefab<UIAchieveItem>("_test", "AchieveItem", i =>
			{
				foreach (var f in new[] { "progressContent", "des" }) ScreenKit.Set(i, f, ScreenKit.Child<UILabel>(i, f));
				foreach (var f in new[] { "progress", "background", "icon" }) ScreenKit.Set(i, f, ScreenKit.Child<UISprite>(i, f));
				ScreenKit.Set(i, "grid", ScreenKit.Child<UIGrid>(i, "Grid"));
				ScreenKit.Set(i, "mode", reward);
			});
			var achieve = ScreenKit.Push<UIAchieve>("UIPAchieve", a =>
			{
				var list = ScreenKit.Child<UIScrollList>(a, "List");
				list.item = row;
				ScreenKit.Set(a, "scroll", list);
				var select = ScreenKit.Child<UISelectChannel>(a, "Channels");
				var channels = new System.Collections.Generic.List<UILabel>();
				for (int c = 0; c < 4; c++) channels.Add(ScreenKit.Child<UILabel>(select, "Channel" + c));
				ScreenKit.Set(select, "canSelectes", channels);
				ScreenKit.Set(select, "slider", ScreenKit.Child(select, "Slider").transform);
				ScreenKit.Set(a, "select", select);
			});
			var items = ScreenKit.Get<UIScrollList>(achieve, "scroll").fcGetListChild();
			Assert.True(ScreenKit.WaitFor(() => items.Count > 0));
			var first = (UIAchieveItem)items[0];

			first.OnGetReward();
			// The claimed achievement moves to status 2 on the server and pays 200: 1050 becomes
			// 1250.
			Assert.True(ScreenKit.WaitFor(() => Role.AchieveStatus["1"] == 2));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.Coins == 1250));
		}
		/// <summary>The character screen as its prefab holds it: the list of character rows and the bought window.</summary>
		static UICharacter PushCharacters()
		{
			var row = ScreenKit.Prefab<UICharacterItem>("_test", "CharacterItem", i =>
			{
				// The row's state objects, one shown at a time for unknown, locked, unlocked,
				// unselected and selected.
				foreach (var f in new[] { "unkonwObject", "loackObject", "unlockObject", "unseleteObject", "seleteObject" }) ScreenKit.Set(i, f, ScreenKit.Child(i, f));
				i.man = ScreenKit.Child<UITexture>(i, "Man");
				i.icon = ScreenKit.Child<UISprite>(i, "Icon");
				i.playerName = ScreenKit.Child<UILabel>(i, "Name");
				i.lockedContent = ScreenKit.Child<UILabel>(i, "Locked");
				// Index 0 is the diamond price and index 1 the gold price, in both arrays.
				i.unlockBuys = new[] { ScreenKit.Child(i, "BuyDiamond"), ScreenKit.Child(i, "BuyGold") };
				i.unlockBuyNumbers = new[] { ScreenKit.Child<UILabel>(i, "Diamond"), ScreenKit.Child<UILabel>(i, "Gold") };
			});
			var characters = ScreenKit.Push<UICharacter>("UIPCharacter", c =>
			{
				c.scrollList = ScreenKit.Child<UIScrollList>(c, "List");
				c.scrollList.item = row;
				var bought = ScreenKit.Child<UICharacterBuyWindow>(c, "Bought");
				ScreenKit.Set(bought, "tween", bought.gameObject.AddComponent<TweenScale>());
				// Hidden at first, as in the shop test, so the window's opening can be observed.
				var shown = ScreenKit.Child(bought, "Root");
				shown.SetActive(false);
				ScreenKit.Set(bought, "root", shown);
				ScreenKit.Set(bought, "icon", ScreenKit.Child<UITexture>(bought, "Icon"));
				ScreenKit.Set(c, "buyShow", bought);
			});
			return characters;
		}

		[Fact]
		public void CharactersBoughtWithGoldAndWithDiamondsThenOneSelected()
		{
			var characters = PushCharacters();
			var items = characters.scrollList.fcGetListChild();
			Assert.True(ScreenKit.WaitFor(() => items.Count > 0), string.Join("\n", Debug.Lines));
			var honey = (UICharacterItem)items.Find(x => x.itemData.IDData == "103");
			var wangnimei = (UICharacterItem)items.Find(x => x.itemData.IDData == "102");
			Assert.True(honey.unlockObject.activeSelf);
			// Character 103 costs 800 gold (label index 1), and character 102 costs 8 diamonds
			// (label index 0).
			Assert.Equal("800", honey.unlockBuyNumbers[1].text);
			Assert.Equal("8", wangnimei.unlockBuyNumbers[0].text);

			honey.OnGoldBuy();
			Ok();
			Assert.True(ScreenKit.WaitFor(() => honey.unseleteObject.activeSelf), DialogWindow.Instance.Message.text);
			Assert.Contains(103, Role.Goods);
			// The gold purchase leaves 1000 - 800 = 200 coins.
			Assert.Equal(1000 - 800, MomoClient.CurrentPlayer.Coins);
			wangnimei.OnDiamond();
			Ok();
			Assert.True(ScreenKit.WaitFor(() => wangnimei.unseleteObject.activeSelf), DialogWindow.Instance.Message.text);
			// The diamond purchase leaves 10 - 8 = 2 diamonds and does not touch the coins.
			Assert.Equal(10 - 8, MomoClient.CurrentPlayer.Diamonds);
			Assert.Equal(1000 - 800, MomoClient.CurrentPlayer.Coins);

			// Selecting 103 replaces 101, the character a new player starts with, in the server's
			// selected list.
			honey.OnSelectItem();
			Assert.True(ScreenKit.WaitFor(() => honey.seleteObject.activeSelf), DialogWindow.Instance.Message.text);
			Assert.Contains(103, Role.Selected);
			Assert.DoesNotContain(101, Role.Selected);
		}
		/// <summary>The information screen of a character as its prefab holds it (details, star and skill panel, skin list), opened from its row.</summary>
		static UICharacterContent PushCharacterInformation(UICharacter characters, UICharacterItem row)
		{
			ScreenKit.Prefab<UICharacterContent>("_UIResources/Prefab", "UIPCharacterInfomation", c =>
			{
				foreach (var f in new[] { "rootShow", "rootbuy", "details" }) ScreenKit.Set(c, f, ScreenKit.Child(c, f));
				ScreenKit.Set(c, "character", ScreenKit.Child(c, "Character").transform);
				ScreenKit.Set(c, "characterContent", ScreenKit.Child<UILabel>(c, "Content"));
				ScreenKit.Set(c, "characterName", ScreenKit.Child<UILabel>(c, "Name"));
				var info = ScreenKit.Child<UICharacterContentInfo>(c, "Info");
				foreach (var f in new[] { "skillName", "wakeContent", "upstarNumber" }) ScreenKit.Set(info, f, ScreenKit.Child<UILabel>(info, f));
				foreach (var f in new[] { "wakeIcon", "upstarIcon", "unlockIcon" }) ScreenKit.Set(info, f, ScreenKit.Child<UISprite>(info, f));
				foreach (var f in new[] { "buttonGotoShop", "buttonUpStar", "buttonSelete", "statuAlreadySelete", "statuLocked", "statuMaxStar", "statuStar", "skillCDContent0", "skillCDContent1" }) ScreenKit.Set(info, f, ScreenKit.Child(info, f));
				var labels = new UILabel[6];
				for (int i = 0; i < 6; i++) labels[i] = ScreenKit.Child<UILabel>(info, "Label" + i);
				ScreenKit.Set(info, "skillCDs", new[] { labels[0], labels[1], labels[2] });
				ScreenKit.Set(info, "skillContents", new[] { labels[3], labels[4], labels[5] });
				var stars = new UISprite[3];
				var flashes = new UIAnimationSprite[3];
				for (int i = 0; i < 3; i++) { stars[i] = ScreenKit.Child<UISprite>(info, "Star" + i); flashes[i] = ScreenKit.Child<UIAnimationSprite>(stars[i], "Flash"); flashes[i].uis = flashes[i].gameObject.AddComponent<UISprite>(); flashes[i].gameObject.SetActive(false); }
				ScreenKit.Set(info, "star", stars);
				ScreenKit.Set(info, "starAnimation", flashes);
				ScreenKit.Set(c, "infomation", info);
				var skin = ScreenKit.Child<UICharacterContentSkin>(c, "Skin");
				var skinRow = ScreenKit.Child<UICharacterContentSkinItem>(skin, "Mode");
				ScreenKit.Set(skinRow, "icon", ScreenKit.Child<UITexture>(skinRow, "Icon"));
				foreach (var f in new[] { "names", "hadTimeNumber" }) ScreenKit.Set(skinRow, f, ScreenKit.Child<UILabel>(skinRow, f));
				foreach (var f in new[] { "have", "selete", "hadTimeRoot" }) ScreenKit.Set(skinRow, f, ScreenKit.Child(skinRow, f));
				skinRow.gameObject.SetActive(false);
				ScreenKit.Set(skin, "mode", skinRow.gameObject);
				ScreenKit.Set(skin, "grid", ScreenKit.Child<UIGrid>(skin, "Grid"));
				foreach (var f in new[] { "noHave", "gotoShop" }) ScreenKit.Set(skin, f, ScreenKit.Child(skin, f));
				ScreenKit.Set(c, "skin", skin);
				skin.gameObject.SetActive(false);
			});
			// The information screen is pushed from the row. The helper waits until its buy root
			// is shown, which means the details have loaded.
			characters.OnOpenInformation(row);
			Host.Frame();
			var content = (UICharacterContent)UIManager.SCurrentView;
			Assert.True(ScreenKit.WaitFor(() => ScreenKit.Get<GameObject>(content, "rootbuy").activeSelf), string.Join("\n", Debug.Lines));
			return content;
		}

		[Fact]
		public void CharacterStarUpgradedOnItsInformationScreen()
		{
			var characters = PushCharacters();
			var items = characters.scrollList.fcGetListChild();
			Assert.True(ScreenKit.WaitFor(() => items.Count > 0), string.Join("\n", Debug.Lines));
			// Honey, not yet bought, shows the skill of her base star
			var honey = PushCharacterInformation(characters, (UICharacterItem)items.Find(x => x.itemData.IDData == "103"));
			// An unbought character shows the skill text of its base star in the first slot.
			Assert.Equal("Blocks a prop within 1 s and keeps it", ScreenKit.Get<UILabel[]>(ScreenKit.Get<UICharacterContentInfo>(honey, "infomation"), "skillContents")[0].text);
			// The log is cleared, so the exception check below covers only the closing of the
			// screen.
			lock (Debug.Lines) Debug.Lines.Clear();
			// EventDelegate calls ReturnLast by name, as a button bound to it would.
			new EventDelegate(honey, "ReturnLast").Execute();
			// A destroyed Unity object compares equal to null, so this waits until the screen is
			// gone and the list is current again.
			Assert.True(ScreenKit.WaitFor(() => UIManager.SCurrentView == characters && honey == null));
			Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception"));
			// Wangnimei, bought on the list, is at her base star on my client and, as the character screen opened again fetches my details, on the server
			var wangnimei = (UICharacterItem)items.Find(x => x.itemData.IDData == "102");
			wangnimei.OnDiamond();
			Ok();
			Assert.True(ScreenKit.WaitFor(() => wangnimei.unseleteObject.activeSelf), DialogWindow.Instance.Message.text);
			// A freshly bought character starts at level 0.
			Assert.Equal(0, wangnimei.data.packageData.Level);
			new EventDelegate(characters, "ReturnLast").Execute();
			// The character screen is rebuilt, so its rows reflect details fetched from the server
			// again.
			characters = PushCharacters();
			items = characters.scrollList.fcGetListChild();
			Assert.True(ScreenKit.WaitFor(() => items.Count > 0), string.Join("\n", Debug.Lines));
			wangnimei = (UICharacterItem)items.Find(x => x.itemData.IDData == "102");
			Assert.Equal(0, wangnimei.data.packageData.Level);
			var content = PushCharacterInformation(characters, wangnimei);
			var info = ScreenKit.Get<UICharacterContentInfo>(content, "infomation");
			Assert.Equal("Shrugs off props for 1 s", ScreenKit.Get<UILabel[]>(info, "skillContents")[1].text);
			// The upgrade price label shows StarGold.
			Assert.Equal(RageRun.Server.RageRunApi.StarGold.ToString(), ScreenKit.Get<UILabel>(info, "upstarNumber").text);

			// The upgrade raises the level to 1 on the client and on the server and charges
			// StarGold from the 1000 coins.
			content.OnUpgradeStar();
			Assert.True(ScreenKit.WaitFor(() => wangnimei.data.packageData.Level == 1), DialogWindow.Instance.Message.text);
			Assert.Equal(1, Role.Stars[102]);
			Assert.Equal(1000 - RageRun.Server.RageRunApi.StarGold, MomoClient.CurrentPlayer.Coins);
		}
		[Fact]
		public void CharacterSkinChosenOnItsInformationScreen()
		{
			// The skin bought as the shop buys it; the information screen then puts it on.
			ui.StartCoroutine(MomoClient.Instance.BuySkin(ui, "k01"));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.IsMySkin("k01")), string.Join("\n", Debug.Lines));
			Assert.Equal(1000 - RageRun.Server.RageRunApi.SkinGold, MomoClient.CurrentPlayer.Coins);
			var characters = PushCharacters();
			var items = characters.scrollList.fcGetListChild();
			Assert.True(ScreenKit.WaitFor(() => items.Count > 0), string.Join("\n", Debug.Lines));
			var content = PushCharacterInformation(characters, (UICharacterItem)items.Find(x => x.itemData.IDData == "101"));
			content.OnOpenSkin();
			var grid = ScreenKit.Get<UIGrid>(ScreenKit.Get<UICharacterContentSkin>(content, "skin"), "grid");
			var k01 = grid.GetComponentsInChildren<UICharacterContentSkinItem>().First(x => x.skin.Code == "k01");
			// The skin row for "k01" shows that it is owned.
			Assert.True(ScreenKit.Get<GameObject>(k01, "have").activeSelf);

			// Selecting only marks the skin. The wait after ReturnLast shows it reaches the server
			// and the client once the screen is closed.
			k01.OnSeleted();
			lock (Debug.Lines) Debug.Lines.Clear();
			new EventDelegate(content, "ReturnLast").Execute();
			Assert.True(ScreenKit.WaitFor(() => Role.Skin == "k01" && MomoClient.CurrentPlayer.CurrentSkin != null && content == null), DialogWindow.Instance.Message.text + string.Join("\n", Debug.Lines));
			Assert.Equal("k01", MomoClient.CurrentPlayer.CurrentSkin.Code);
			Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception"));
		}
		[Fact]
		public void InviteCodeOfAFriendUsedForItsReward()
		{
			var kimAccount = ScreenKit.OtherPlayer(server, "Kim");
			var kim = kimAccount.Role;
			var got = ScreenKit.GetSomething();
			var invite = ScreenKit.Push<UIInviteFriends>("UIPInviteFriends", v =>
			{
				var number = ScreenKit.Child<UISpriteNumber>(v, "Number");
				number.gameObject.AddComponent<UIGrid>();
				ScreenKit.Set(number, "modes", ScreenKit.Child<UISprite>(number, "Digit").gameObject);
				ScreenKit.Set(v, "number", number);
				ScreenKit.Set(v, "myCode", ScreenKit.Child<UILabel>(v, "MyCode"));
				ScreenKit.Set(v, "inviteGuy", ScreenKit.Child<UILabel>(v, "InviteGuy"));
				ScreenKit.Set(v, "scroll", ScreenKit.Child<UIScrollList>(v, "Scroll"));
				var window = ScreenKit.Child(v, "InputWindow");
				window.SetActive(false);
				ScreenKit.Set(v, "inputWindow", window);
				var input = ScreenKit.Child<UIInput>(window, "Input");
				input.label = ScreenKit.Child<UILabel>(input, "Label");
				ScreenKit.Set(v, "input", input);
				ScreenKit.Set(v, "grid", ScreenKit.Child<UIGrid>(v, "Grid"));
				ScreenKit.Set(v, "mode", ScreenKit.Reward());
				// Index 0 is shown while a code can still be entered, and index 1 once one has
				// been used.
				ScreenKit.Set(v, "opreats", new[] { ScreenKit.Child(v, "CanUse"), ScreenKit.Child(v, "Used") });
			});
			var myCode = ScreenKit.Get<UILabel>(invite, "myCode");
			// The player's own code label begins with the invite code the server gave the role.
			Assert.True(ScreenKit.WaitFor(() => myCode.text.StartsWith(Role.InviteCode)), string.Join("\n", Debug.Lines));
			Assert.True(ScreenKit.Get<GameObject[]>(invite, "opreats")[0].activeSelf);

			invite.OnOpenInputCodeWindow();
			ScreenKit.Get<UIInput>(invite, "input").value = kim.InviteCode;
			invite.OnUseCode();
			// The server records the used code and the input window closes.
			Assert.True(ScreenKit.WaitFor(() => Role.UsedInviteCode == kim.InviteCode && !ScreenKit.Get<GameObject>(invite, "inputWindow").activeSelf), DialogWindow.Instance.Message.text + string.Join("\n", Debug.Lines));
			// The code's owner now counts one player invited.
			Assert.Equal(1, kim.Invited);
			ScreenKit.CloseRewards(got);
			// Kim, on his own machine, takes the reward of his achievement "invite a friend"
			ScreenKit.Post(server, "v2/achieve/award", "access_token", kimAccount.Token, "id", "2");
			Assert.Equal(1200, kim.Gold);
			Assert.Equal(1000 + 100, MomoClient.CurrentPlayer.Coins);
			Assert.True(ScreenKit.Get<GameObject[]>(invite, "opreats")[1].activeSelf);
			// the invite button shares my code through the social agent
			Application.platform = RuntimePlatform.Android;
			invite.OnInvite();
			Application.platform = RuntimePlatform.LinuxPlayer;
			// The recorded share call must carry this player's invite code.
			Assert.Contains(global::Sdk.Recorder.Calls, c => c.StartsWith("Social.OpenShareWithImagePath") && c.Contains(Role.InviteCode));
		}
		[Fact]
		public void FriendListShowsAFriendWhoIsThenDeleted()
		{
			// Kim asked to be my friend before, and I agreed
			var kimAccount = ScreenKit.OtherPlayer(server, "Kim");
			var kim = kimAccount.Role;
			// The application is made by name and accepted with op "1" using this player's token,
			// as in the task test.
			ScreenKit.Post(server, "v2/friend/apply", "access_token", kimAccount.Token, "name", "Runner");
			ScreenKit.Post(server, "v2/friend/op", "access_token", server.Api.Accounts.Values.Single(a => a.Role == Role).Token, "friend_id", kim.Id, "op", "1");
			var row = ScreenKit.Prefab<UIFriendItem>("_test", "FriendItem", i =>
			{
				ScreenKit.Set(i, "isReaded", ScreenKit.Child(i, "New"));
				foreach (var f in new[] { "sure", "opreatShowCancle", "opreatShowKonw", "opreat" }) ScreenKit.Set(i, f, ScreenKit.Child(i, f));
				foreach (var f in new[] { "head", "medal", "statu", "background" }) ScreenKit.Set(i, f, ScreenKit.Child<UISprite>(i, f));
				i.names = ScreenKit.Child<UILabel>(i, "Name");
			});
			var fast = ScreenKit.Prefab<UIChatItemFast>("_test", "Fast", f =>
			{
				f.word = ScreenKit.Child<UILabel>(f, "Word");
				f.symbol = ScreenKit.Child<UISprite>(f, "Symbol");
				f.background = ScreenKit.Child<UISprite>(f, "Background");
				f.gameObject.AddComponent<BoxCollider>();
				f.gameObject.AddComponent<UIDragScrollView>();
				ScreenKit.Set(f, "point", ScreenKit.Child(f, "Point"));
			});
			var friends = ScreenKit.Push<UIFriend>("UIPFriend", u =>
			{
				u.symbolOpreat = u.gameObject.AddComponent<TweenPosition>();
				u.mode = fast.gameObject;
				u.gridSymbol = ScreenKit.Child<UIGrid>(u, "Symbols");
				u.gridSymbol.gameObject.AddComponent<UIScrollView>();
				u.input = ScreenKit.Child<UIInput>(u, "Input");
				u.scrollChat = ScreenKit.Child<UIScrollList>(u, "Chat");
				u.scrollShow = ScreenKit.Child<UIScrollList>(u, "Players");
				u.scrollShow.item = row;
				var select = ScreenKit.Child<UISelectChannel>(u, "Channels");
				var channels = new System.Collections.Generic.List<UILabel>();
				for (int c = 0; c < 3; c++) channels.Add(ScreenKit.Child<UILabel>(select, "Channel" + c));
				ScreenKit.Set(select, "canSelectes", channels);
				ScreenKit.Set(select, "slider", ScreenKit.Child(select, "Slider").transform);
				ScreenKit.Set(u, "select", select);
				ScreenKit.Set(u, "opreatRoot", ScreenKit.Child(u, "OpreatRoot"));
				ScreenKit.Set(u, "opreat", ScreenKit.Child(u, "Opreat"));
				ScreenKit.Set(u, "seleteName", ScreenKit.Child<UILabel>(u, "SeleteName"));
			});
			var players = friends.scrollShow.fcGetListChild();
			// One friend is listed after the screen loads.
			Assert.True(ScreenKit.WaitFor(() => players.Count == 1), string.Join("\n", Debug.Lines));
			var item = (UIFriendItem)players[0];
			Assert.Equal("Kim", item.names.text);
			// an application agreed while the screen is open adds its row
			var lee = ScreenKit.OtherPlayer(server, "Lee");
			ScreenKit.Post(server, "v2/friend/apply", "access_token", lee.Token, "name", "Runner");
			// An application processed while the screen is open adds its row second.
			friends.ProcessApply(new MomoCommunication.Communication(lee.Role.Id, "Lee", "", false), 1);
			Assert.True(ScreenKit.WaitFor(() => players.Count == 2 && ((UIFriendItem)players[1]).names.text == "Lee"));

			// the menu opened on Kim, then Kim picked: his name heads the chat
			item.OnOpenPlayerInfo();
			// Selecting the row puts the friend's name at the head of the chat.
			item.OnSelectItem();
			Assert.Equal("Kim", ScreenKit.Get<UILabel>(friends, "seleteName").text);
			// Deleting, confirmed with OK, removes the friendship on both sides: this player keeps
			// only the second friend, and the deleted one keeps none.
			friends.OnDeleteFriend();
			Ok();
			Assert.True(ScreenKit.WaitFor(() => !MomoCommunication.IsMyFriend(kim.Id)));
			Assert.Equal(new[] { lee.Role.Id }, Role.Friends);
			Assert.Empty(kim.Friends);
			// the screen closed after a look at the black list and opened again, and there a look at the black tab: Lee
			// blacked from the friends tab, his row goes
			friends.OnChannelSelected(new object[] { 2 });
			friends.OnChannelSelected(new object[] { 1 });
			UIManager.SPopViewController();
			Host.Frame();
			UIManager.SPushViewController("UIPFriend", false);
			Host.Frame();
			friends = (UIFriend)UIManager.SCurrentView;
			players = friends.scrollShow.fcGetListChild();
			Assert.True(ScreenKit.WaitFor(() => players.Count == 1));
			friends.OnChannelSelected(new object[] { 2 });
			friends.OnChannelSelected(new object[] { 1 });
			lock (Debug.Lines) Debug.Lines.Clear();
			((UIFriendItem)players[0]).OnSelectItem();
			friends.OnBlackFriend();
			Ok();
			Assert.True(ScreenKit.WaitFor(() => Role.Black.Contains(lee.Role.Id) && players.Count == 0));
			Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception"));
		}
		[Fact]
		public void WorldRankListsTheRolesAndMyPlace()
		{
			// Kim has won a race, I came second: our finishes reported, the results paid
			var kim = ScreenKit.OtherPlayer(server, "Kim");
			ScreenKit.Post(server, "v1/role/end", "access_token", kim.Token, "room_id", "r1", "consuming_time", "60");
			ui.StartCoroutine(MomoClient.Instance.FinishGame(ui, "r1", "1", 1000, 61000));
			Assert.True(ScreenKit.WaitFor(() => server.Api.Races["r1"].Count == 2));
			// The other account asks for the race result, so the race is paid out before the rank
			// is read.
			ScreenKit.Post(server, "v2/role/result", "access_token", kim.Token, "room_id", "r1");
			var row = ScreenKit.Prefab<UIRankDataItem>("_test", "RankItem", i =>
			{
				i.uilName = ScreenKit.Child<UILabel>(i, "Name");
				i.uilGrade = ScreenKit.Child<UILabel>(i, "Grade");
				i.uilScore = ScreenKit.Child<UILabel>(i, "Score");
				i.uisRankIcon = ScreenKit.Child<UISprite>(i, "RankIcon");
				i.uisBackground = ScreenKit.Child<UISprite>(i, "Background");
				i.uisRankNumber = new[] { ScreenKit.Child<UISprite>(i, "Number0"), ScreenKit.Child<UISprite>(i, "Number1"), ScreenKit.Child<UISprite>(i, "Number2") };
			});
			var rank = ScreenKit.Push<WorldRankVC>("UIPWorldRank", w =>
			{
				w.scrollList = ScreenKit.Child<UIScrollList>(w, "List");
				w.scrollList.item = row;
				w.selfData = ScreenKit.Child<UIWorldRankSelf>(w, "Self");
				w.selfData.uisHead = ScreenKit.Child<UISprite>(w.selfData, "Head");
				foreach (var f in new[] { "uilUpBang", "uilExplain", "uilName" }) ScreenKit.Set(w.selfData, f, ScreenKit.Child<UILabel>(w.selfData, f));
			});
			var rows = rank.scrollList.fcGetListChild();
			Assert.True(ScreenKit.WaitFor(() => rows.Count == 2), string.Join("\n", Debug.Lines));
			// The winner ranks first and this player second, and the first row uses the rank-1
			// icon.
			Assert.Equal(new[] { "Kim", "Runner" }, rows.Select(r => ((UIRankDataItem)r).uilName.text).ToArray());
			Assert.Equal("UIWorldRank_Icon_Rank1", ((UIRankDataItem)rows[0]).uisRankIcon.spriteName);
			Assert.Equal("Runner", rank.selfData.uilName.text);
			Assert.Equal("您排在第2位", rank.selfData.uilUpBang.text);
			// The explanation text is entry 8 of ArrayWorldRankNumber.
			Assert.Equal(GUIMessages.ArrayWorldRankNumber[8], ScreenKit.Get<UILabel>(rank.selfData, "uilExplain").text);
		}
		[Fact]
		public void AddFriendSendsAnApplicationByName()
		{
			var kim = ScreenKit.OtherPlayer(server, "Kim").Role;
			var add = ScreenKit.Push<UIApplyFriend>("UIPAddFriend", a =>
			{
				a.scroll = ScreenKit.Child<UIScrollList>(a, "List");
				a.scroll.item = ScreenKit.Prefab<UIApplyFriendItem>("_test", "ApplyFriendItem", null);
				a.select = ScreenKit.Child(a, "Select");
				a.inputName = ScreenKit.Child<UIInput>(a, "Name");
				// A single list tab label, named "Near".
				a.listSelect = new[] { ScreenKit.Child<UILabel>(a, "Near") };
			});
			add.inputName.value = "Kim";

			add.OnApplySomeFriend();
			// The application reaches the named player's Applies list on the server, and the
			// confirming toast follows.
			Assert.True(ScreenKit.WaitFor(() => kim.Applies.Contains(Role.Id)));
			Assert.True(ScreenKit.WaitFor(() => { var line = DialogWindow.Instance.simple.GetComponentInChildren<UILabel>(); return line != null && line.text == GUIMessages.NetworkSendApplyFriendFormat; }));
		}
		[Fact]
		public void SinglePlayerSetupShowsThePlayerAndTakesTheDifficulty()
		{
			var body = new GameObject("Body");
			body.transform.parent = ScreenKit.Shelf;
			// The body of the default character, registered for the setup screen's preview.
			Host.AddResource("CharacterRes/WhiteMan/Body", body);
			var setup = ScreenKit.PushSingleSetup();
			Host.Frame();
			Assert.Equal("Runner", setup.uiName.text);
			// A new player shows their name and grade sprite number 1.
			Assert.Equal("UIMultiplayer_Number_1", setup.uisOneGrade.spriteName);
			// the medium difficulty chosen before is chosen again when I come back
			ScreenKit.Click(setup.CommonBtn);
			UIManager.SPopViewController();
			UIManager.SPushViewController("UIPSingel", false);
			Host.Frame();
			setup = (UISingel)UIManager.SCurrentView;
			Assert.Equal(GameDifficulty.JuSoSo, Global.CurrentGameDifficulty);
			Assert.True(setup.ChoiceBtnBackground[1].enabled);

			// The hard button sets Hell, lights index 2 and turns index 0 off.
			ScreenKit.Click(setup.DifficultBtn);
			Assert.Equal(GameDifficulty.Hell, Global.CurrentGameDifficulty);
			Assert.True(setup.ChoiceBtnBackground[2].enabled);
			Assert.False(setup.ChoiceBtnBackground[0].enabled);
		}
		[Fact]
		public void PlayerInfoShowsAnotherPlayersRecord()
		{
			// Kim has won two single races, then bought Honey for gold, a star of his WhiteMan and the enter-room effect on his own machine
			var kim = ScreenKit.OtherPlayer(server, "Kim");
			// Two single races won, character 103 bought with pay_type "0", a star added to 101
			// and effect "1101" bought, all on the other account.
			for (int i = 0; i < 2; i++) ScreenKit.Post(server, "v1/role/single_result", "access_token", kim.Token, "rank", "1");
			ScreenKit.Post(server, "v1/role/buy", "access_token", kim.Token, "goods_id", "103", "pay_type", "0");
			ScreenKit.Post(server, "v2/role/strengthen", "access_token", kim.Token, "goods_id", "101");
			ScreenKit.Post(server, "v1/role/buy_item", "access_token", kim.Token, "goods_id", "1101", "pay_type", "0", "num", "1");
			// I have bought the effect too, and my details were fetched again
			ui.StartCoroutine(MomoClient.Instance.BuyItem(ui, MomoPlayerItemPaymentType.ByDiamonds, "1101", 1));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.IsMyShopItem("1101")));
			ui.StartCoroutine(MomoClient.Instance.GetUserDetails(ui, MomoClient.Instance.CurrentUser.Id));
			// The client's expiry matches the server's once the details are fetched again.
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.GetShopItem("1101").expireTime == Role.Expires["1101"]));
			// and chose it on my details
			Host.AddResource("_UIResources/Effect/EnterRoomEffect/RoomEffect02", ScreenKit.Child(ScreenKit.Shelf.gameObject, "RoomEffect02"));
			var owned = ScreenKit.Get<UIGrid>(ScreenKit.PushPlayerInfo(), "effectGrid").transform;
			Assert.True(ScreenKit.WaitFor(() => owned.childCount == 1));
			var row = owned.GetChild(0).GetComponent<UIPlayerInfoItem>();
			// Three clicks choose, take off and choose again; one preview child shows that the
			// earlier preview was replaced.
			row.OnItemClicked();
			// taken off and chosen again, it shows one preview
			row.OnItemClicked();
			row.OnItemClicked();
			Host.Frame();
			Assert.Equal(1, ScreenKit.Get<Transform>(UIManager.SCurrentView, "effect").childCount);
			UIManager.SPopViewController();
			// The choice is saved once the info screen is popped.
			Assert.True(ScreenKit.WaitFor(() => Role.Effect == "1101" && MomoClient.CurrentPlayer.GetRoomEnterEffect() == "RoomEffect02"));
			var mine = (MomoPlayerCharacterItem)MomoClient.CurrentPlayer.GetMyItemById(101);
			int star = mine.Level;
			// With the other player's id set, the pushed info screen shows their name, their two
			// characters and no rename button.
			UIPlayerInfo.SSetMomoPlayerInfo(kim.Role.Id);
			UIManager.SPushViewController("UIPPlayerInfo", false);
			Host.Frame();
			var info = (UIPlayerInfo)UIManager.SCurrentView;
			var name = ScreenKit.Get<UILabel>(info, "currentName");
			Assert.True(ScreenKit.WaitFor(() => name.text == "Kim"), string.Join("\n", Debug.Lines));
			Assert.Equal("2", ScreenKit.Get<UILabel>(info, "characterNum").text);
			Assert.False(ScreenKit.Get<GameObject>(info, "nameChangeButton").activeSelf);
			// Their 101 is one star above this player's, read from the info screen's own player
			// object.
			Assert.Equal(star + 1, ((MomoPlayerCharacterItem)ScreenKit.Get<MomoPlayer>(info, "info").GetMyItemById(101)).Level);
			// mine are as they were: my WhiteMan's star, my chosen effect once his details are closed, and its days on my own details
			Assert.Equal(star, mine.Level);
			UIManager.SPopViewController();
			// Assert.False on WaitFor checks that, throughout the wait of 300, the chosen effect
			// never changes.
			Assert.False(ScreenKit.WaitFor(() => Role.Effect != "1101" || MomoClient.CurrentPlayer.GetRoomEnterEffect() != "RoomEffect02", 300));
			// his details popped again before his answer comes, as the top bar's return button still pops them then
			lock (Debug.Lines) Debug.Lines.Clear();
			// Pushed and popped before the other player's details arrive, and no exception may be
			// logged when they do.
			UIPlayerInfo.SSetMomoPlayerInfo(kim.Role.Id);
			UIManager.SPushViewController("UIPPlayerInfo", false);
			UIManager.SPopViewController();
			Assert.False(ScreenKit.WaitFor(() => Role.Effect != "1101" || MomoClient.CurrentPlayer.GetRoomEnterEffect() != "RoomEffect02", 300));
			Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception"));
			// Pushed again, it shows this player's own details and the effect's remaining days.
			UIManager.SPushViewController("UIPPlayerInfo", false);
			Host.Frame();
			owned = ScreenKit.Get<UIGrid>(UIManager.SCurrentView, "effectGrid").transform;
			Assert.True(ScreenKit.WaitFor(() => owned.childCount == 1 && ScreenKit.Get<UILabel>(UIManager.SCurrentView, "currentName").text == "Runner"));
			Assert.Equal("[fbf92b]7[-]天", ScreenKit.Get<UILabel>(owned.GetChild(0).GetComponent<UIPlayerInfoItem>(), "usefulTime").text);
		}
		[Fact]
		public void ServerPickedFromTheListAndTheGameEntered()
		{
			ScreenKit.Build<UINetworkHelper>("NetworkHelper", null);
			// Registers the prefabs the start screens need, including the server list.
			RageRun.Example.Scenes.RegisterStartPrefabs();
			UIManager.SPushViewController("UIWServers", false);
			Host.Frame();
			var servers = (UIServers)UIManager.SCurrentView;
			Assert.True(ScreenKit.WaitFor(() => servers.guiList.transform.childCount == 1), string.Join("\n", Debug.Lines));
			// A player with no last server gets the recommended one.
			Assert.Equal("Local", servers.uisCurrentLogin.labelName.text);
			servers.OnOpenChoice();
			var local = servers.guiList.transform.GetChild(0).GetComponent<UIServerItem>();
			Assert.Equal("Local", local.labelName.text);

			// Clicking the row marks it chosen and shows the already-chosen root.
			ScreenKit.Click(local);
			Assert.True(local.goChoice.activeSelf);
			Assert.True(servers.goAlreadyRoot.activeSelf);
			Assert.Equal("Local", servers.uisCurrentLogin.labelName.text);
			var main = ScreenKit.Get<GameObject[]>(servers, "MainObjects")[0];
			// Starting hides the main objects, stores the server's name under
			// "Last_Login_Server_Name" and makes it the client's current server.
			servers.StartGame();
			Assert.True(ScreenKit.WaitFor(() => !main.activeSelf), string.Join("\n", Debug.Lines));
			Assert.Equal("Local", PlayerPrefs.GetString("Last_Login_Server_Name"));
			Assert.Equal("Local", MomoClient.Instance.CurrentServer.Name);
		}
		[Fact]
		public void SettlementShowsTheServersResultOfARace()
		{
			ScreenKit.Build<NetworkRoom>("NetworkRoom", null);
			var me = MomoClient.CurrentPlayer;
			System.Collections.Generic.List<MomoPlayerGameResult> results = null;
			// Passed as the receiver of the result requests; its OnMomoGotGameResult stores the
			// list that is read below.
			var got = ui.gameObject.AddComponent<GotResult>();
			ui.StartCoroutine(MomoClient.Instance.FinishGame(got, "room1", "1", 1000, 61000));
			Assert.True(ScreenKit.WaitFor(() => server.Api.Races.ContainsKey("room1")));
			ui.StartCoroutine(MomoClient.Instance.GetGameResult(got, "room1", 1, 1));
			Assert.True(ScreenKit.WaitFor(() => got.results != null), string.Join("\n", Debug.Lines));
			results = got.results;
			// The results and the network-game flag are static, and the settlement screen reads
			// them when pushed.
			Global.Results = results;
			Global.IsNetworkGame = true;
			var settlement = ScreenKit.Push<UISettlement>("UIPSettlement", s =>
			{
				s.tables = ScreenKit.Child<UISettlementTable>(s, "Table");
				s.tables.mix = ScreenKit.Child(s.tables, "Mix");
				s.tables.mix.SetActive(false);
				s.tables.tea = ScreenKit.Child(s.tables, "Team");
				s.tables.mixedRank = ScreenKit.Child<UISprite>(s.tables, "Rank");
				s.expbar = ScreenKit.Child<UISettlementExpBar>(s, "Exp");
				ScreenKit.Set(s.expbar, "level", ScreenKit.Child<UISprite>(s.expbar, "Level"));
				s.expbar.baseBar = ScreenKit.Child<UISprite>(s.expbar, "Base");
				s.expbar.addBar = ScreenKit.Child<UISprite>(s.expbar, "Add");
				s.expbar.textLabel = ScreenKit.Child<UILabel>(s.expbar, "Text");
			});
			// The mixed table is shown for this race.
			Assert.True(settlement.tables.mix.activeSelf, string.Join("\n", Debug.Lines));
			Assert.Equal("Atlas005_071", settlement.tables.mixedRank.spriteName);
			// The first network game is marked in PlayerPrefs.
			Assert.Equal(1, PlayerPrefs.GetInt("FirstMultiplayerGame"));
			Assert.Equal(me.Id, results[0].RoleId);
			// The only finisher is this player, paid 400 coins, which gives 1000 + 400 on the
			// server.
			Assert.Equal(400, results[0].CoinsAdded);
			Assert.Equal(1400, Role.Gold);
		}

		[Fact]
		public void MainMenuEntersAndItsTimersShowTheReminders()
		{
			ScreenKit.Build<NetworkRoom>("NetworkRoom", null);
			ScreenKit.Build<UINetworkHelper>("NetworkHelper", null);
			// a race finished: its task waits for its reward
			ui.StartCoroutine(MomoClient.Instance.GetSingleGameResult(ui, string.Empty, 4, GameDifficulty.Idot, 0, 0, 0));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.Coins == 1050));
			// the task screen's list fetched: the finished task is known as one to reward
			ui.StartCoroutine(MomoClient.Instance.GetTaskList(ui, null));
			Assert.True(ScreenKit.WaitFor(() => MomoTask.HasCanGetTask()));
			var main = ScreenKit.MainMenu();
			var remind = main.GetComponentInChildren<UIMainRemind>();
			Assert.Equal("Runner", main.characterName.text);
			var mail = ScreenKit.Get<GameObject>(main, "mailRemind");
			// Hidden by hand, so its becoming active again shows the menu turning the mail
			// reminder on.
			mail.SetActive(false);
			Assert.True(ScreenKit.WaitFor(() => mail.activeSelf), string.Join("\n", Debug.Lines));
			ScreenKit.Get<GameObject>(remind, "tsRemind").SetActive(false);
			// The second reminder is also hidden, and must be on again after twelve seconds of
			// frames.
			Host.RunSeconds(12);
			Assert.True(ScreenKit.Get<GameObject>(remind, "tsRemind").activeSelf, string.Join("\n", Debug.Lines));
			Assert.IsType<UIMain>(UIManager.SCurrentView);
		}

		/// <summary>
		/// Receives the result list from the client requests in the settlement test.
		/// </summary>
		class GotResult : MonoBehaviour
		{
			/// <summary>
			/// NonSerialized keeps Unity from serializing the list.
			/// </summary>
			[NonSerialized] public System.Collections.Generic.List<MomoPlayerGameResult> results;
			void OnMomoGotGameResult(System.Collections.Generic.List<MomoPlayerGameResult> r) { results = r; }
		}

	}
}
