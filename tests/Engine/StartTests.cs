using RageRun.Example;
using RageRun.Tests.Screens;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Engine
{
	public class StartTests : System.IDisposable
	{
		RageRun.Server.GameServer server;

		/// <summary>
		/// Clears state left by earlier tests; the server is still null here.
		/// </summary>
		public StartTests() { Dispose(); }

		/// <summary>A fresh player, and later tests begin with no client signed in and none of this scene's prefabs
		/// in the game's cache.</summary>
		public void Dispose()
		{
			const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
			// A null singleton makes the next test build a new client.
			typeof(LorvaTo.Client.MomoClient).GetField("_SingletonInstance", statics).SetValue(null, null);
			var cache = typeof(LorvaTo.Ragerun.ResourceManager).GetField("saveDic", statics).GetValue(null) as System.Collections.IDictionary;
			// The cache is null until ResourceManager has first run.
			if (cache != null) cache.Clear();
			Host.Reset();
			if (server != null) server.Dispose();
		}

		[Fact]
		public void StartSceneRunsFromTheSplashToTheTitleScreen()
		{
			PlayerPrefs.DeleteAll();
			UI.UIManager.gameLaunch = true;
			UI.UIManager.firstEntrance = true;
			LorvaTo.Client.MomoClientSettingsLoader.DevSwitcherOn = false;
			// the server takes clients from a version newer than this one
			var setting = System.Environment.GetEnvironmentVariable("RAGERUN_VERSION");
			// The server reads this while it is constructed; the setting is put back at once so
			// later servers do not see it.
			System.Environment.SetEnvironmentVariable("RAGERUN_VERSION", "1.1.11");
			try { server = new RageRun.Server.GameServer(0); }
			finally { System.Environment.SetEnvironmentVariable("RAGERUN_VERSION", setting); }
			server.Start();
			LorvaTo.Client.MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
			Scenes.RegisterAll();
			Application.LoadLevel("Start");
			// Two frames let the scene load and its objects wake.
			Host.RunFrames(2);
			Assert.Equal("Start", Application.loadedLevelName);
			foreach (var root in new[] { "UI Root", "UICamera", "DialogWindow", "UIChatNoticeWhenPrivateCome", "NetworkRoom", "UINetworkHelper", "UIAcrossScene", "SDKManager" })
				Assert.NotNull(GameObject.Find(root));
			Assert.NotNull(Object.FindObjectOfType<Splash>());
			Assert.False(DialogWindow.Instance.DialogWindowRoot.activeSelf);
			Assert.True(Host.RunUntil(() => UI.UIManager.SCurrentView != null && UI.UIManager.SCurrentView.name.StartsWith("UIPTitleScreen"), 600));
			Assert.True(Object.FindObjectOfType<Splash>() == null);
			// its version check asks for the upgrade, and the game quits as the dialog closes
			Assert.True(ScreenKit.WaitFor(() => DialogWindow.Instance.Message.text == LorvaTo.Ragerun.GUIMessages.DialogRequireUpgrade), Screen());
			ScreenKit.Click(DialogWindow.Instance.CancelButton);
			// Closing the upgrade dialog asks the application to quit.
			Assert.True(Application.QuitRequested);
			// the start's music plays on
			Host.RunUntil(() => Time.time > 5f, 600);
			Assert.True(Object.FindObjectOfType<MusicSwitch>().Audio.isPlaying);
		}

		[Fact]
		public void ANewPlayerSignsInFromTheStartSceneThroughTheServerListToTheMainMenu()
		{
			// This local server hides the field, so Dispose does not touch it; the using block
			// disposes it.
			using (var server = new RageRun.Server.GameServer(0))
			{
				server.Start();
				PlayerPrefs.DeleteAll();
				LorvaTo.Client.MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
				LorvaTo.Client.MomoClientSettingsLoader.DevSwitcherOn = false;
				UI.UIManager.gameLaunch = false;
				UI.UIManager.firstEntrance = true;
				RageRun.Tests.Sdk.SdkTests.FreshDevice();
				AndroidPhone.MetaData["SDKType"] = "SDK360";
				AndroidPhone.LoginUserId = "qihoo-9";
				AndroidPhone.LoginUserName = "Nine";
				AndroidPhone.LoginAccessToken = "token-9";
				Scenes.RegisterAll();
				Application.LoadLevel("Start");
				Host.Frame();
				// The main menu prefab is registered before sign-in reaches it.
				ScreenKit.Prefab<UI.UIViewController>("_UIResources/Prefab", "UIPMain", null);
				// the title screen checks the version and the resources and asks a new player for a friend's invitation code
				var friend = ScreenKit.OtherPlayer(server, "Kim").Role;
				Assert.True(Host.RunUntil(() => UI.UIManager.SCurrentView is UI.TitleScreenVC, 600));
				var title = (UI.TitleScreenVC)UI.UIManager.SCurrentView;
				var code = ScreenKit.Get<UIInput>(title, "input");
				Assert.True(ScreenKit.WaitFor(() => code.gameObject.activeSelf), Screen());
				code.value = friend.InviteCode;
				title.OnInputEnd();
				// then it shows the server list, whose SDK login registers
				Assert.True(ScreenKit.WaitFor(() => UI.UIManager.SCurrentView is UI.UIServers && LorvaTo.Client.MomoClient.Instance.IsLoggedIn), Screen());
				var list = (UI.UIServers)UI.UIManager.SCurrentView;
				list.StartGame();
				var input = ScreenKit.Get<UIInput>(list, "inputName");
				Assert.True(ScreenKit.WaitFor(() => input.gameObject.activeSelf), Screen());
				Assert.Equal("Nine", input.value); // the SDK user's name is proposed
				input.value = "Newbie";
				// Cleared so the check after role creation sees only its lines.
				lock (Debug.Lines) Debug.Lines.Clear();
				list.OnCreatRoleName();
				Assert.True(ScreenKit.WaitFor(() => UI.UIManager.SCurrentView != null && UI.UIManager.SCurrentView.name == "UIPMain"), Screen());
				Assert.Equal("Newbie", LorvaTo.Client.MomoClient.CurrentPlayer.Name);
				// the created role is read before the goods are loaded: my goods come with the sign-in's GetUser
				Assert.DoesNotContain(Debug.Lines, l => l.Contains("Item not found!"));
				Assert.True(LorvaTo.Client.MomoClient.CurrentPlayer.IsMySelectedItem(101));
				// and no loading window stays shown over it
				var loading = Object.FindObjectOfType<UI.UILoading>();
				Assert.False(loading.rootMain.activeInHierarchy || loading.rootSimpel.activeInHierarchy);
			}
		}

		/// <summary>
		/// Failure text: the current screen, the dialog message, and the log.
		/// </summary>
		static string Screen() { return (UI.UIManager.SCurrentView == null ? "no screen" : UI.UIManager.SCurrentView.name) + " / " + DialogWindow.Instance.Message.text + "\n" + string.Join("\n", Debug.Lines); }
	}
}
