using RageRun.Example;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Engine
{
	public class StartTests : System.IDisposable
	{
		public StartTests() { Host.Reset(); }

		/// <summary>The start screens sign in through the SDK: later tests begin with no client signed in.</summary>
		public void Dispose()
		{
			typeof(LorvaTo.Client.MomoClient).GetField("_SingletonInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Host.Reset();
		}

		[Fact]
		public void StartSceneRunsFromTheSplashToTheTitleScreen()
		{
			PlayerPrefs.DeleteAll();
			UI.UIManager.gameLaunch = true;
			UI.UIManager.firstEntrance = true;
			LorvaTo.Client.MomoClientSettingsLoader.DevSwitcherOn = false;
			Scenes.RegisterAll();
			Application.LoadLevel("Start");
			Host.RunFrames(2);
			Assert.Equal("Start", Application.loadedLevelName);
			foreach (var root in new[] { "UI Root", "UICamera", "DialogWindow", "NetworkRoom", "UINetworkHelper", "UIAcrossScene", "SDKManager" })
				Assert.NotNull(GameObject.Find(root));
			Assert.NotNull(Object.FindObjectOfType<Splash>());
			Assert.True(Host.RunUntil(() => UI.UIManager.SCurrentView != null && UI.UIManager.SCurrentView.name.StartsWith("UIPTitleScreen"), 600));
			Assert.True(Object.FindObjectOfType<Splash>() == null);
		}
	}
}
