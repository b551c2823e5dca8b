/*
 * Tests the map, free-stamina and help screens against a running game server using the game's real
 * config tables. The constructor starts the server, registers the title prefab, starts the
 * screens, runs one frame, loads the tables and signs in a player. Dispose stops the server. Each
 * test wires its screen's named children through ScreenKit callbacks and calls the handler a
 * button would call. It then waits until the client player and the server-side Role agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;
using UI;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Screens
{
	/// <summary>The map, free-stamina and help screens, against the server stand-in with the game's own tables.</summary>
	public class MapStaminaHelpScreenTests : IDisposable
	{
		/// <summary>
		/// Owned by this instance and stopped in Dispose, so every test gets its own server.
		/// </summary>
		readonly RageRun.Server.GameServer server;

		public MapStaminaHelpScreenTests()
		{
			server = ScreenKit.StartServer();
			// Registered before the screens start, because starting them opens the title screen
			// and needs this prefab.
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIPTitleScreen", null);
			var ui = ScreenKit.StartScreens();
			// One frame lets the freshly started screens run their start-up before the tables are
			// loaded.
			Host.Frame();
			// The title screen loads the tables before the player goes on.
			Config.InitOnGameStart();
			ScreenKit.SignIn(ui, "Runner");
		}

		public void Dispose() { server.Dispose(); }

		/// <summary>
		/// The server's record for whoever is signed in on the client, looked up by the client's
		/// player id, so assertions can check both sides of a change.
		/// </summary>
		RageRun.Server.Role Role { get { return server.Api.Roles[MomoClient.CurrentPlayer.Id]; } }

		[Fact]
		public void MapBoughtOnTheMapScreenIsOwnedAndUnlocked()
		{
			// The row template for the map grid: the screen copies it once per map and fills these
			// named children.
			var item = ScreenKit.Prefab<UIMapShowItem>("_test", "MapItem", i =>
			{
				i.root = ScreenKit.Child(i, "Root");
				i.selete = ScreenKit.Child<UISprite>(i, "Selected");
				i.mapIcon = ScreenKit.Child<UISprite>(i, "Icon");
				i.mapName = ScreenKit.Child<UILabel>(i, "Name");
				i.locked = ScreenKit.Child(i, "Locked");
				i.activity = ScreenKit.Child(i, "Activity");
			});
			var serie = ScreenKit.Prefab<UIMapSeriesItem>("_test", "Series", s =>
			{
				s.background = ScreenKit.Child<UISprite>(s, "Background");
				s.names = ScreenKit.Child<UILabel>(s, "Name");
			});
			// modeMaps and modeSeries receive the two row templates built above; the screen fills
			// gridMaps and gridSeries from them.
			var screen = ScreenKit.Push<UIMapShow>("UIPMapShow", m =>
			{
				m.gridMaps = ScreenKit.Child<UIGrid>(m, "Maps");
				m.gridMaps.gameObject.AddComponent<UIPanel>();
				m.gridSeries = ScreenKit.Child<UIGrid>(m, "Series");
				m.must = ScreenKit.Child(m, "Must");
				m.mustMap = ScreenKit.Child<UILabel>(m, "MustMap");
				m.unlockBuy = ScreenKit.Child(m, "Buy");
				m.unlockBuyNumber = ScreenKit.Child<UILabel>(m, "BuyNumber");
				m.unlockBuyType = ScreenKit.Child<UISprite>(m, "BuyType");
				m.unlockTitle = ScreenKit.Child(m, "Title");
				m.unlockTitleIcon = ScreenKit.Child<UISprite>(m, "TitleIcon");
				m.unlockTitleContent = ScreenKit.Child<UILabel>(m, "TitleContent");
				m.modeMaps = item.gameObject;
				m.modeSeries = serie.gameObject;
			});
			// The first map is owned from the start, while the second begins locked and becomes
			// the purchase target.
			Assert.True(MomoMap.IsHavsMap("01_01"));
			// Rows whose data is null are skipped, so only rows the screen filled from the map
			// table are searched.
			var forest = screen.gridMaps.GetComponentsInChildren<UIMapShowItem>().First(i => i.data != null && i.data.ID == "01_02");
			Assert.True(forest.locked.activeSelf);
			int gold = MomoClient.CurrentPlayer.Coins;

			// Selecting the locked row shows the buy panel. OnBuyMap then opens the confirm
			// dialog, and only its OK sends the purchase.
			forest.OnSeleted();
			Assert.True(screen.unlockBuy.activeSelf);
			screen.OnBuyMap();
			ScreenKit.Click(DialogWindow.Instance.OkButton);
			// The dialog text is the failure message, so a refusal from the server appears in the
			// test output instead of a bare false.
			Assert.True(ScreenKit.WaitFor(() => MomoMap.IsHavsMap("01_02")), DialogWindow.Instance.Message.text);
			Assert.True(ScreenKit.WaitFor(() => !forest.locked.activeSelf));
			Assert.Contains("01_02", Role.Maps);
			// The map costs two coins on the server, so the count read before the purchase drops
			// by exactly 2.
			Assert.Equal(gold - 2, MomoClient.CurrentPlayer.Coins);
		}

		[Fact]
		public void FreeStaminaTakenAtAReachedTimePoint()
		{
			// The screen compares the hour with the shipped table's time points: before the first, none is offered.
			int[] points = Config.Systems.GetSystemConfigInts("FreeHPGetTime");
			// Only the first time point decides whether a claim is open. For example, with a first
			// point of 12 and a current hour of 9, reached is false.
			bool reached = DateTime.Now.Hour >= points[0];
			ScreenKit.GetSomething();
			var screen = ScreenKit.Push<UIGetFreeHP>("UIWGetFreeHP", f =>
			{
				ScreenKit.Set(f, "light", ScreenKit.Child(f, "Light"));
				ScreenKit.Set(f, "button", ScreenKit.Child(f, "Button"));
				ScreenKit.Set(f, "canclebutton", ScreenKit.Child(f, "Cancel"));
				// Six time labels, six counts and six hearts, with five arrows between them; each
				// is set by field name.
				ScreenKit.Set(f, "times", Enumerable.Range(0, 6).Select(i => ScreenKit.Child<UILabel>(f, "Time" + i)).ToArray());
				ScreenKit.Set(f, "nums", Enumerable.Range(0, 6).Select(i => ScreenKit.Child<UILabel>(f, "Num" + i)).ToArray());
				ScreenKit.Set(f, "hearts", Enumerable.Range(0, 6).Select(i => ScreenKit.Child<UISprite>(f, "Heart" + i)).ToArray());
				ScreenKit.Set(f, "arrows", Enumerable.Range(0, 5).Select(i => ScreenKit.Child<UISprite>(f, "Arrow" + i)).ToArray());
			});
			// Index 1 shows the second time point padded to two digits: 9 becomes "09:00" and 14
			// becomes "14:00".
			Assert.Equal(points[1].ToString("D2") + ":00", ScreenKit.Get<UILabel[]>(screen, "times")[1].text);
			// The claim button is visible exactly when the hour has reached the first point.
			Assert.Equal(reached, ScreenKit.Get<GameObject>(screen, "button").activeSelf);
			// Before the first point nothing can be claimed, so the rest of the test only runs
			// later in the day.
			if (!reached) return;
			int stamina = MomoClient.CurrentPlayer.PhysicalPower;

			screen.GetFreeHPButtonClicked();
			// The server counts one daily claim and the client adds 30 stamina. The log lines
			// become the failure message.
			Assert.True(ScreenKit.WaitFor(() => Role.DailyPhysicalGot == 1 && MomoClient.CurrentPlayer.PhysicalPower == stamina + 30), string.Join("\n", Debug.Lines));
			// The first heart turns to taken once the reply is read.
			Assert.True(ScreenKit.WaitFor(() => ScreenKit.Get<UISprite[]>(screen, "hearts")[0].spriteName == "Atlas005_048"));
		}

		[Fact]
		public void HelpScreenListsTheHelpEntries()
		{
			// The row template the help screen copies for each help entry.
			var row = ScreenKit.Prefab<UIHelpItem>("_test", "HelpItem", h =>
			{
				ScreenKit.Set(h, "icon", ScreenKit.Child<UISprite>(h, "Icon"));
				ScreenKit.Set(h, "names", ScreenKit.Child<UILabel>(h, "Name"));
				ScreenKit.Set(h, "des", ScreenKit.Child<UILabel>(h, "Des"));
			});
			var help = ScreenKit.Push<UIHelp>("UIPHelp", h =>
			{
				ScreenKit.Set(h, "mode", row.gameObject);
				ScreenKit.Set(h, "grid", ScreenKit.Child<UIGrid>(h, "Grid"));
			});
			var items = ScreenKit.Get<UIGrid>(help, "grid").GetComponentsInChildren<UIHelpItem>();
			// The help table has two entries. The first row's name label must hold the table's
			// first name text as it stands.
			Assert.Equal(2, items.Length);
			Assert.Equal("跳跃", ScreenKit.Get<UILabel>(items[0], "names").text);
		}
	}
}
