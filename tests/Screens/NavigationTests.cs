/*
 * Tests screen navigation without a game server. Each test resets the host and starts with a fresh
 * player, and StartUI builds the UI root that every pushed screen is parented under. The tests
 * cover the launch sequence (loading plus title, or the splash first), push and pop with a hidden
 * plane underneath, and the settings toggles surviving a restart. They also cover the top bar's
 * money buttons opening the shop on the matching channel.
 */
using LorvaTo.Ragerun;
using UI;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Screens
{
	public class NavigationTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so this reset runs before each one.
		/// </summary>
		public NavigationTests() { Host.Reset(); ScreenKit.FreshPlayer(); }

		/// <summary>
		/// The "Camera" child serves both as vcRoot, the parent of pushed screens, and as ngCamera.
		/// The TweenAlpha starts disabled so no fade runs, and wire lets a test set more fields
		/// before Build returns.
		/// </summary>
		static UIManager StartUI(System.Action<UIManager> wire)
		{
			return ScreenKit.Build<UIManager>("UI Root", m =>
			{
				m.vcRoot = ScreenKit.Child(m, "Camera").transform;
				m.ngCamera = m.vcRoot.gameObject;
				m.alpha = m.gameObject.AddComponent<TweenAlpha>();
				m.alpha.enabled = false;
				if (wire != null) wire(m);
			});
		}

		[Fact]
		public void StartUIPushesLoadingAndTitleAndPopGoesBack()
		{
			ScreenKit.LoadingPrefab();
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIPTitleScreen", null);
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIPHelp", v => v.desIfNewPlane = true);
			// With gameLaunch false the splash is skipped; the next test sets it true and sees the
			// splash first.
			UIManager.gameLaunch = false;
			UIManager.firstEntrance = true;
			var ui = StartUI(null);
			Host.Frame();

			Assert.Equal("UIPTitleScreen", UIManager.SCurrentView.name);
			// Two children under the root: the loading window at index 0 and the title screen at
			// index 1.
			Assert.Equal(2, ui.vcRoot.childCount);
			Assert.Equal("UIWLoading", ui.vcRoot.GetChild(0).name);

			// The second argument hides the plane underneath, which the next assertion checks on
			// child 1, the title screen.
			UIManager.SPushViewController("UIPHelp", true);
			var help = UIManager.SCurrentView;
			Assert.Equal("UIPHelp", help.name);
			Assert.False(ui.vcRoot.GetChild(1).gameObject.activeSelf, "the plane under a plane pushed with hiddenTop is hidden");

			UIManager.SPopViewController();
			Host.Frame();
			// A destroyed Unity object compares as false, so this checks that popping destroyed
			// the help screen instead of hiding it.
			Assert.False(help);
			Assert.Equal("UIPTitleScreen", UIManager.SCurrentView.name);
			Assert.True(UIManager.SCurrentView.gameObject.activeSelf);
		}

		[Fact]
		public void SplashOnLaunchThenStartUIWhenItEnds()
		{
			ScreenKit.LoadingPrefab();
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIPTitleScreen", null);
			ScreenKit.Prefab<Splash>("_UIResources/Prefab", "UIPSplash", s =>
			{
				s.logo1 = ScreenKit.Child<UIPanel>(s, "Logo1");
				s.logo2 = ScreenKit.Child<UIPanel>(s, "Logo2");
				// Short logo times let the whole splash finish well within the RunUntil limit
				// below.
				s.logo1Time = 0.2f;
				s.logo2Time = 0.2f;
			});
			UIManager.gameLaunch = true;
			UIManager.firstEntrance = true;
			var ui = StartUI(null);
			Host.Frame();
			Assert.NotNull(ui.vcRoot.GetComponentInChildren<Splash>());
			// No screen is current while the splash plays; the title screen is pushed only once it
			// ends.
			Assert.Null(UIManager.SCurrentView);

			Assert.True(Host.RunUntil(() => UIManager.SCurrentView != null, 300));
			Assert.Equal("UIPTitleScreen", UIManager.SCurrentView.name);
			// When the splash ends it is removed from under the root.
			Assert.Null(ui.vcRoot.GetComponentInChildren<Splash>());
		}

		[Fact]
		public void SettingsTogglesMusicAndSoundAndTheMusicFollows()
		{
			var bgm = ScreenKit.Build<MusicSwitch>("BGM", m =>
			{
				m.Audio = m.gameObject.AddComponent<AudioSource>();
				// The source needs a clip to play, and it is playing as soon as the switch is
				// built.
				m.Audio.clip = new AudioClip();
			});
			Assert.True(bgm.Audio.isPlaying);
			var set = ScreenKit.Build<UISet>("UIWSet", s =>
			{
				// Index 0 holds the "on" look and index 1 the "off" look, for both music and
				// sound.
				s.musicChange = new[] { ScreenKit.Child(s, "MusicOn"), ScreenKit.Child(s, "MusicOff") };
				s.soundChange = new[] { ScreenKit.Child(s, "SoundOn"), ScreenKit.Child(s, "SoundOff") };
			});

			// The first toggle turns music off. It swaps to the off look and stops the background
			// source.
			set.OnMusicChange();
			Assert.False(GameSettings.IsMusicOn);
			Assert.False(set.musicChange[0].activeSelf);
			Assert.True(set.musicChange[1].activeSelf);
			Assert.False(bgm.Audio.isPlaying);

			set.OnSoundChange();
			Assert.False(GameSettings.IsAudioOn);
			Assert.True(set.soundChange[1].activeSelf);
			// the switch survives a quit and the next start (the settings read again from their folder)
			Application.Quit();
			Application.persistentDataPath = Application.persistentDataPath;
			// Sound is still off after the settings are read again, so the next toggle turns it on
			// and restores the look at index 0.
			Assert.False(GameSettings.IsAudioOn);
			set.OnSoundChange();
			Assert.True(GameSettings.IsAudioOn);
			Assert.True(set.soundChange[0].activeSelf);

			// Turning music back on starts the background source again.
			set.OnMusicChange();
			Assert.True(GameSettings.IsMusicOn);
			Assert.True(bgm.Audio.isPlaying);
		}
	

		[Fact]
		public void TopBarMoneyOpensTheShopOnItsChannel()
		{
			ScreenKit.LoadingPrefab();
			ScreenKit.Prefab<UIPTop>("_UIResources/Prefab", "UIPTop", null);
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIPShop", null);
			ScreenKit.StartScreens();
			Host.Frame();
			// Pushed without hiding, so the top bar stays the visible current screen.
			UIManager.SPushViewController("UIPTop", false);
			var top = (UIPTop)UIManager.SCurrentView;

			// The diamond button pushes the shop and records Diamond as the channel it opens on.
			top.OnDiamondClicked();
			Assert.Equal("UIPShop", UIManager.SCurrentView.name);
			Assert.Equal(LorvaTo.Client.MomoShopItem.eShopItemType.Diamond, UIShop.lastChannel);
			Assert.False(top.gameObject.activeSelf, "the shop hides the planes under it");

			// The shop is popped first, so the coin button opens it from the top bar again, this
			// time on the Coin channel.
			UIManager.SPopViewController();
			top.OnCoinClicked();
			Assert.Equal(LorvaTo.Client.MomoShopItem.eShopItemType.Coin, UIShop.lastChannel);
		}
	}
}
