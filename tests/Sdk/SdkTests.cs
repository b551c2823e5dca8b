/*
 * Tests of the SDK layer. Each test resets shared static state, picks an SDK by writing "SDKType"
 * into the phone's metadata, and drives `SDKManager.InvokeSDKFunction` with an `eInvoke` and a
 * callback that captures the string-array answer. Checks then read the component added to the
 * manager, the pay flag, the captured answers and the prefixed call records kept by
 * `Sdk.Recorder`. Answers that arrive later are awaited by pumping frames through `Host.RunUntil`
 * or `Host.RunFrames`.
 */
using System;
using System.Linq;
using LorvaTo.SDK;
using LorvaTo.SDK.MM;
using LorvaTo.SDK.WelnodorSDK;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Sdk
{
	/// <summary>
	/// Tests in one xUnit collection do not run in parallel with each other. These tests share
	/// static state (the recorder, the manager's instance, the phone's metadata), so they must not
	/// overlap.
	/// </summary>
	[Collection("Sdk")]
	public class SdkTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so this reset runs before every test.
		/// </summary>
		public SdkTests()
		{
			Host.Reset();
			FreshDevice();
			// Clears the static flag an earlier test may have set, so analytics starts from
			// uninitialized.
			GameAnalytics.GameAnalyticsInitialized = false;
		}

		/// <summary>A fresh device: no SDK calls recorded, the phone's settings back, and no SDK manager of an earlier test.</summary>
		internal static void FreshDevice()
		{
			global::Sdk.Recorder.Reset();
			// Nulls the manager's private static "instance" field by reflection. If that field is
			// renamed, GetField returns null and this line throws a NullReferenceException.
			typeof(SDKManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>
		/// Puts the platform back, because the share test switches it to Android.
		/// </summary>
		public void Dispose() { Application.platform = RuntimePlatform.LinuxPlayer; SdkScreenTests.SignOff(); global::Sdk.Recorder.Reset(); }

		/// <summary>
		/// Matches by prefix, so an assertion can leave out the trailing part of a call, such as
		/// generated ids.
		/// </summary>
		static bool Recorded(string prefix) { return global::Sdk.Recorder.Has(prefix); }

		/// <summary>
		/// The captured answer is returned only if the callback runs before InvokeSDKFunction
		/// returns; otherwise the result is null.
		/// </summary>
		static string[] InitSDK(string type)
		{
			AndroidPhone.MetaData["SDKType"] = type;
			string[] answer = null;
			SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKInit, ss => answer = ss);
			return answer;
		}

		[Fact]
		public void InitCreatesTheSdkOfTheBuildOnTheManager()
		{
			Assert.Equal(new[] { "MM" }, InitSDK("MM"));
			var mm = SDKManager.Instance.GetComponent<YDMM>();
			Assert.NotNull(mm);
			Assert.Equal(SDKType.MM, mm.Type);
			// The item "diamonds82" maps to its own pay code, distinct from the one "diamonds40"
			// uses in the billing test.
			Assert.Equal("<MM_PAYCODE_2>", mm.GetItemCode("diamonds82"));
			Assert.True(SDKManager.IsPayEnabled);
			Assert.True(Recorded("Android.com.unity3d.player.UnityPlayerActivity.Init(SDKManager)"));
		}

		[Fact]
		public void AUserSdkCannotSell()
		{
			InitSDK("SDK360");
			Assert.NotNull(SDKManager.Instance.GetComponent<SDK360>());
			// With the SDK360 type the pay flag stays off.
			Assert.False(SDKManager.IsPayEnabled);
		}

		[Fact]
		public void SdkLoginHandsOverTheSignedInAccount()
		{
			InitSDK("SDK360");
			AndroidPhone.LoginUserId = "u360";
			AndroidPhone.LoginUserName = "Kim";
			AndroidPhone.LoginAccessToken = "t360";
			string[] login = null;
			SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKOpenLogin, ss => login = ss);
			// Pumps frames until the condition holds or the limit of 5 runs out, and returns
			// whether it held.
			Assert.True(Host.RunUntil(() => login != null, 5));
			Assert.Equal(new[] { "auth-1", "u360", "Kim", "t360" }, login);
		}

		[Fact]
		public void CancelledSdkLoginAnswersNothingToLogIn()
		{
			InitSDK("SDK360");
			bool answered = false;
			// Starts non-null so that the null assertion proves the callback ran and passed null,
			// rather than never running.
			string[] login = { "x" };
			SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKOpenLogin, ss => { answered = true; login = ss; });
			Assert.True(Host.RunUntil(() => answered, 5));
			Assert.Null(login);
		}

		[Fact]
		public void LogoutInTheUserCenterCallsTheSetCallback()
		{
			InitSDK("SDK360");
			string[] logout = null;
			// Only registers the callback. Opening the user center alone fires nothing over two
			// frames; only the account switch does.
			SDKManager.InvokeSDKOnlySetCallback(eInvoke.OnApplySDKLogout, ss => logout = ss);
			SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKOpenUserCenter);
			Host.RunFrames(2);
			Assert.Null(logout);
			AndroidPhone.SwitchAccount();
			Assert.True(Host.RunUntil(() => logout != null, 5));
		}

		[Fact]
		public void RechargeReachesTheBillingSdkAndComesBackUnpaid()
		{
			InitSDK("MM");
			string[] paid = null;
			// The billing call carries the pay code of "diamonds40", a count of 1 and a trade id
			// that begins "d40-".
			SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKPay, ss => paid = ss, "d40", "diamonds40", 4, 1);
			Assert.True(Recorded("Android.com.unity3d.player.UnityPlayerActivity.Billing(<MM_PAYCODE_1>, 1, d40-"));
			Assert.True(Host.RunUntil(() => Recorded("Umeng.Event(pay_sdk_failed)"), 5));
			Host.RunFrames(2);
			// On failure the pay callback is never called, and the success event is never logged.
			Assert.Null(paid);
			Assert.False(Recorded("Umeng.Event(pay_sdk)"));
		}

		[Fact]
		public void OnlyATestCanMakeTheBillingSdkAnswerPaid()
		{
			InitSDK("MM");
			AndroidPhone.PayAnswersPaid = true;
			string[] paid = null;
			SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKPay, ss => paid = ss, "d40", "diamonds40", 4, 1);
			Assert.True(Host.RunUntil(() => paid != null, 5));
			// A paid answer's first element is a trade id prefixed "trade-d40-".
			Assert.StartsWith("trade-d40-", paid[0]);
		}

		[Fact]
		public void AnalyticsEventsReachTheAnalyticsSdksTheBuildEnables()
		{
			var go = new GameObject("analytics");
			// The object stays inactive so that EventName is assigned before the component's Awake
			// and OnEnable run on activation.
			go.SetActive(false);
			go.AddComponent<GameAnalytics>().EventName = GameAnalytics.EventUIShop;
			go.SetActive(true);
			Host.RunFrames(1);
			Assert.True(Recorded("Umeng.Event(ui_shop_enter)"));
			Assert.True(Recorded("UnityAnalytics.CustomEvent(ui_shop_enter"));
			Assert.False(Recorded("TalkingData."));

			// These flags turn on TalkingData and the activity's own event, and turn off the
			// default path, so Umeng no longer receives pay_click.
			AndroidPhone.MetaData["TDA"] = "true";
			AndroidPhone.MetaData["Self"] = "true";
			AndroidPhone.MetaData["Default"] = "false";
			GameAnalytics.StartGame();
			GameAnalytics.PublishEvent(GameAnalytics.EventPayClick);
			Assert.True(Recorded("TalkingData.OnStart(TALKINGDATA_DEBUG_APP_ID"));
			Assert.True(Recorded("TalkingData.OnEvent(pay_click"));
			Assert.True(Recorded("Android.com.unity3d.player.UnityPlayerActivity.OnApplyGAEvent(pay_click)"));
			Assert.False(Recorded("Umeng.Event(pay_click)"));
		}

		[Fact]
		public void ShareReachesTheShareSdkOnAndroid()
		{
			Application.platform = RuntimePlatform.Android;
			var agent = new GameObject("share").AddComponent<SocialAgent>();
			Host.RunFrames(1);
			agent.Share("RageRun!");
			// Single also asserts that exactly one share call was made.
			var share = global::Sdk.Recorder.Calls.Single(c => c.StartsWith("Social.OpenShareWithImagePath"));
			Assert.Contains("[WEIXIN, WEIXIN_CIRCLE, SINA, QQ, QZONE], RageRun!, ", share);
			Assert.EndsWith("/share.png)", share);
		}
	}
}
