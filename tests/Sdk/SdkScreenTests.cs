/*
 * Runs the SDK-driven screen paths against a local GameServer: SDK login on the servers screen, an
 * SDK account switch calling back into UIManager, and shop recharge, which depends on the
 * RechargeSwitch config value. The constructor resets the host, player and device and starts a
 * server. Dispose signs the shared client off, clears the SDK call recorder and stops the server.
 * SDK effects are checked through the recorder's call strings, and AndroidPhone's static fields
 * supply what the SDK reports back.
 */
using System;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.SDK;
using LorvaTo.Server.Configs;
using RageRun.Tests.Screens;
using UI;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Sdk
{
	/// <summary>The SDK jobs as the screens run them, against the server stand-in.</summary>
	[Collection("Sdk")]
	public class SdkScreenTests : IDisposable
	{
		readonly RageRun.Server.GameServer server;

		/// <summary>
		/// This follows the same steps as ScreenKit.StartServer, but it also resets the device
		/// through SdkTests.FreshDevice before the server is created.
		/// </summary>
		public SdkScreenTests()
		{
			Host.Reset();
			ScreenKit.FreshPlayer();
			SdkTests.FreshDevice();
			server = new RageRun.Server.GameServer(0);
			server.Start();
			MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
			MomoClientSettingsLoader.DevSwitcherOn = false;
		}

		public void Dispose()
		{
			// The client instance outlives the test, so it is signed off before the server it
			// talked to is stopped.
			SignOff();
			global::Sdk.Recorder.Reset();
			server.Dispose();
		}

		/// <summary>The client is one for the program: leave it signed off, as the next test's player expects.</summary>
		internal static void SignOff()
		{
			const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
			// The Channel property and LogoffCurrentUser are not public, so they are reached by
			// reflection. Deleting PlayerPrefs afterwards drops any settings saved during the
			// test.
			var channel = typeof(MomoClient).GetProperty("Channel", any).GetValue(MomoClient.Instance);
			channel.GetType().GetMethod("LogoffCurrentUser", any).Invoke(channel, null);
			PlayerPrefs.DeleteAll();
		}

		/// <summary>
		/// The strings passed in are the leading part of a recorded call, for example a call up to
		/// its first argument, so the later parts of the call are not checked.
		/// </summary>
		static bool Recorded(string prefix) { return global::Sdk.Recorder.Has(prefix); }

		static void InitSDK(string type)
		{
			// SDKType must be in the metadata before OnApplySDKInit, because it selects which SDK
			// the init sets up.
			AndroidPhone.MetaData["SDKType"] = type;
			SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKInit, null);
		}

		[Fact]
		public void SdkLoginOnTheServerScreenRegistersTheAccountAndLogsItInAgain()
		{
			ScreenKit.StartScreens();
			InitSDK("SDK360");
			AndroidPhone.LoginUserId = "qihoo-7";
			AndroidPhone.LoginAccessToken = "token-7";
			var screen = ScreenKit.Build<UIServers>("UIWServers", null);
			// The screen's own coroutines are stopped, so the version query started next is the
			// only one running on it.
			screen.StopAllCoroutines();
			var sip = MomoClientSettings.sIP;
			screen.StartCoroutine(MomoClient.Instance.QueryVersion(screen));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.Instance.CurrentVersions != null && MomoClient.Instance.CurrentVersions.PassportAddress == sip));

			screen.StartGame();
			Assert.True(ScreenKit.WaitFor(() => MomoClient.Instance.IsLoggedIn), string.Join("\n", Debug.Lines));
			Assert.True(Recorded("Android.com.unity3d.player.UnityPlayerActivity.LoginNoTransparent()"));
			Assert.True(ScreenKit.WaitFor(() => Recorded("Android.com.unity3d.player.UnityPlayerActivity.WelnodorPersistence(qihoo-7,")));
			string id = MomoClient.Instance.CurrentUser.Id;
			// The sign-in reported to analytics must carry the account Id that the server
			// assigned.
			Assert.True(Recorded("Umeng.ProfileSignIn(" + id + ")"), string.Join("\n", global::Sdk.Recorder.Calls));

			// The SDK registers again on the next login: the same account comes back.
			screen.StartCoroutine(MomoClient.Instance.Logoff(screen));
			Assert.True(ScreenKit.WaitFor(() => !MomoClient.Instance.IsLoggedIn));
			screen.StartGame();
			Assert.True(ScreenKit.WaitFor(() => MomoClient.Instance.CurrentUser != null), string.Join("\n", Debug.Lines));
			Assert.Equal(id, MomoClient.Instance.CurrentUser.Id);
		}

		[Fact]
		public void LogoutFromTheSdkCallsBackUIManagerAccountChanged()
		{
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIPTitleScreen", null);
			ScreenKit.StartScreens();
			Host.Frame();
			InitSDK("SDK360");
			// Both flags are first set to their opposite values, so the assertions can only pass
			// if the SDK's logout callback changed them; the wait is limited to 10 frames.
			UIManager.firstEntrance = false;
			GameSettings.isLogouting = false;
			AndroidPhone.SwitchAccount();
			Assert.True(ScreenKit.WaitFor(() => GameSettings.isLogouting, 10));
			Assert.True(UIManager.firstEntrance);
		}

		static UIShop Shop(out GameObject bought)
		{
			// The wiring lambda runs inside Prefab, so root is already assigned when it is copied
			// to bought. The buy window's root starts inactive.
			GameObject root = null;
			var shop = ScreenKit.Prefab<UIShop>("_UIResources/Prefab", "UIPShop", s =>
			{
				ScreenKit.Set(s, "buyShow", ScreenKit.Build<UIShopBuyWindow>("BuyWindow", w =>
				{
					root = ScreenKit.Child(w, "Root");
					root.SetActive(false);
					ScreenKit.Set(w, "root", root);
					ScreenKit.Set(w, "tween", w.gameObject.AddComponent<TweenAlpha>());
					ScreenKit.Set(w, "icon", ScreenKit.Child<UISprite>(w, "Icon"));
					ScreenKit.Set(w, "num", ScreenKit.Child<UILabel>(w, "Num"));
					ScreenKit.Set(w, "button", ScreenKit.Child<UILabel>(w, "Button"));
				}));
			});
			bought = root;
			return shop;
		}

		static MomoShopItem Diamonds() { return new MomoShopItem { id = "d40", name = "diamonds40", money = 4, icon = "diamond" }; }

		[Fact]
		public void RechargeIsClosedByTheShippedSwitch()
		{
			ScreenKit.StartScreens();
			InitSDK("MM");
			GameObject bought;
			var shop = Shop(out bought);
			// The config as loaded has recharge turned off, so the shop is expected to show the
			// no-recharge dialog and never call billing.
			Assert.False(ConfigSystem.RechargeSwitch);
			shop.OnRechargeApply(Diamonds());
			Assert.Equal(GUIMessages.DialogNoOpenRecharge, DialogWindow.Instance.Message.text);
			Assert.False(Recorded("Android.com.unity3d.player.UnityPlayerActivity.Billing("));
		}

		[Fact]
		public void RechargeReachesTheBillingSdkAndComesBackUnpaid()
		{
			ScreenKit.StartScreens();
			InitSDK("MM");
			GameObject bought;
			var shop = Shop(out bought);
			// systemDic is a private dictionary on Config.Systems. Setting its entry to "1" turns
			// recharge on, and the finally block sets it back to "0" so later tests see it off
			// again.
			var systems = typeof(ConfigSystem).GetField("systemDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			Assert.False(ConfigSystem.RechargeSwitch);
			var values = (Dictionary<string, string>)systems.GetValue(Config.Systems);
			values["RechargeSwitch"] = "1";
			try
			{
				shop.OnRechargeApply(Diamonds());
				// After billing is called, the test waits for the payment-failed event and then
				// runs three more frames. The buy window's root must still be hidden, because
				// nothing was paid.
				Assert.True(Recorded("Android.com.unity3d.player.UnityPlayerActivity.Billing(<MM_PAYCODE_1>, 1, d40-"));
				Assert.True(ScreenKit.WaitFor(() => Recorded("Umeng.Event(pay_sdk_failed)"), 10));
				Host.RunFrames(3);
				Assert.False(bought.activeSelf);
			}
			finally { values["RechargeSwitch"] = "0"; }
		}
	}
}
