using RageRun.Example;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Engine
{
	public class StartTests : System.IDisposable
	{
		public StartTests() { Dispose(); }

		/// <summary>A fresh player, and later tests begin with no client signed in and none of this scene's prefabs
		/// in the game's cache.</summary>
		public void Dispose()
		{
			const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
			typeof(LorvaTo.Client.MomoClient).GetField("_SingletonInstance", statics).SetValue(null, null);
			var cache = typeof(LorvaTo.Ragerun.ResourceManager).GetField("saveDic", statics).GetValue(null) as System.Collections.IDictionary;
			if (cache != null) cache.Clear();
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
			Assert.False(DialogWindow.Instance.DialogWindowRoot.activeSelf);
			Assert.True(Host.RunUntil(() => UI.UIManager.SCurrentView != null && UI.UIManager.SCurrentView.name.StartsWith("UIPTitleScreen"), 600));
			Assert.True(Object.FindObjectOfType<Splash>() == null);
			// the start's music plays on
			Host.RunUntil(() => Time.time > 5f, 600);
			Assert.True(Object.FindObjectOfType<MusicSwitch>().Audio.isPlaying);
		}
	}
}
