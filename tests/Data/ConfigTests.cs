using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Data
{
	/// <summary>The config tables and GUI messages as the game reads them from the files shipped under Resources/_Config.</summary>
	public class ConfigTests
	{
		public ConfigTests() { Host.Reset(); }

		[Fact]
		public void EveryConfigTableLoadsFromItsShippedFileAndAnswersItsCallers()
		{
			// Loads every table before the first query below.
			Config.InitOnGameStart();

			Assert.Equal(4, ConfigSystem.MaxPlayers);
			Assert.Equal(100, ConfigSystem.MaxHP);
			Assert.True(ConfigSystem.ShareSwitch);
			Assert.False(ConfigSystem.RechargeSwitch);
			Assert.Equal(new[] { 20, 50, 100 }, ConfigSystem.TaskScroeGift);
			Assert.Equal("暴走小白", ConfigSystem.NewbieAIName);

			MomoMapData newbie = Config.Maps.GetMap(ConfigSystem.NewbieMap);
			Assert.Equal("新手训练", newbie.DN);
			// Series "01" yields exactly these four map IDs, in this order.
			Assert.Equal(new[] { "01_01", "01_02", "01_03", "01_04" }, Config.Maps.GetMaps("01").Select(m => m.ID));
			Assert.Equal("爱如潮水", Config.Maps.GetSeries()["02"]);
			Assert.Equal(1.2f, Config.Maps.GetMap("02_01").FP);
			// a race's random map is another map of the table
			Global.CurrentMap = ConfigSystem.NewbieMap;
			// The current map is set first so the assertion can check the random pick avoids it.
			string random = MapLoader.GetRandomMap();
			Assert.NotEqual(ConfigSystem.NewbieMap, random);
			Assert.NotNull(Config.Maps.GetMap(random));
			// the map window's "random" choice: the map loader of a single race takes a map of the table
			Global.IsNetworkGame = false;
			Global.CurrentMap = "random";
			// AddComponent runs the component's start-up messages at once (the frame loop tests
			// show Awake and OnEnable doing so), so "random" is already replaced by the next line.
			new GameObject("MapLoader").AddComponent<MapLoader>();
			Assert.NotNull(Config.Maps.GetMap(Global.CurrentMap));

			var vips = Config.VIP.GetVIPConfig();
			Assert.Equal(new[] { 1, 2, 3 }, vips.Select(v => v.level));
			Assert.Equal(new[] { "每日体力上限+10", "专属VIP标识" }, vips[0].GetPrivileges());

			// The green channel is written as a byte value over 255.
			Assert.Equal(new Color(1f, 204 / 255f, 0f, 1f), Config.Colors.GetColor(eColor.Highlight));
			Assert.Equal("剩余[0]天", Config.String.GetString("UI_CHARACTERINFO_TITLE_SURPLUSDAY"));
			Assert.Equal("UIIcon", Config.UI.GetAtlastName("vip_2"));
			Assert.Equal(new[] { "help_jump", "跳跃", "在跳跃中再次按跳跃即可使用二段跳。" }, Config.Helps.GetAllHelpData()[0]);
			// No download is in place here, so this list comes from the shipped Resources.
			Assert.Equal(new[] { "<<:face_01:>>", "<<:face_02:>>" }, ResourceLoader.LoadConfigByListString("ChatFastSymbol"));
		}

		[Fact]
		public void GUIMessagesReadTheirFileAndTheArrays()
		{
			Assert.Equal("本次资源更新大小为2MB，推荐使用WLAN下载，是否继续下载？",
				string.Format(GUIMessages.DialogConfirmResourceDownloadNoWIFI, "2MB"));

			Assert.Equal(new[] { "在跳跃中再次按跳跃即可使用二段跳。", "拾取道具箱可以获得随机道具。" }, GUIMessages.ArrayOnEnterTips);
			Assert.Contains(GUIMessages.AutoOnEnterTips, GUIMessages.ArrayOnEnterTips);
			string name = GUIMessages.AutoPlayerName();
			// The name is random, so either prefix is accepted.
			Assert.True(name.StartsWith("逗逼的") || name.StartsWith("暴走的"), name);
		}

		[Fact]
		public void AMissingKeyFallsBackAsTheCodeDoes()
		{
			Config.InitOnGameStart();

			// Each missing lookup has its own fallback: an empty string, the given default, null,
			// the given bool, a null map, and white for a colour value beyond the table.
			Assert.Equal(string.Empty, Config.Systems.GetSystemConfig("NoSuchKey"));
			Assert.Equal(7, Config.Systems.GetSystemConfigInt("NoSuchKey", 7));
			Assert.Null(Config.Systems.GetSystemConfigInts("NoSuchKey"));
			Assert.True(Config.Systems.GetSystemConfigBool("NoSuchKey", true));
			Assert.Null(Config.Maps.GetMap("99_999"));
			Assert.Equal(string.Empty, Config.String.GetString("NO_SUCH_STRING"));
			Assert.Equal(Color.white, Config.Colors.GetColor(eColor.Normal + 100));

			Assert.Equal("帐号登录", GUIMessages.ButtonLogin);
			Assert.Equal(new[] { "正在坑队友..." }, GUIMessages.ArrayWaitingJoiningGame);
		}
	}
}
