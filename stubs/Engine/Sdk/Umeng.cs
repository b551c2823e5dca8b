// Stand-in for the Umeng analytics (Umeng.Analytics, Umeng.GA) and Umeng social share (Social) Unity plugins:
// each call is recorded in Sdk.Recorder and nothing is sent. A share answers the game's delegate as cancelled.
using System.Collections.Generic;

namespace Umeng
{
	public partial class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Sdk.Recorder.Add("Umeng", "StartWithAppKeyAndChannelId", appKey, channelId); }
		public static void Event(string eventId) { Sdk.Recorder.Add("Umeng", "Event", eventId); }
	}

	public partial class GA : Analytics
	{
		public enum PaySource { AppStore = 1, 支付宝 = 2, 网银 = 3, 财付通 = 4, 移动 = 5, 联通 = 6, 电信 = 7, Paypal = 8, Source9 = 9, Source10 = 10 }
		public enum BonusSource { 玩家赠送 = 1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10 }

		public static void Pay(double cash, PaySource source, double coin) { Sdk.Recorder.Add("Umeng", "Pay", cash, source, coin); }
		public static void Pay(double cash, int source, double coin) { Sdk.Recorder.Add("Umeng", "Pay", cash, source, coin); }
		public static void Buy(string item, int amount, double price) { Sdk.Recorder.Add("Umeng", "Buy", item, amount, price); }
		public static void Bonus(double coin, BonusSource source) { Sdk.Recorder.Add("Umeng", "Bonus", coin, source); }
		public static void ProfileSignIn(string userId) { Sdk.Recorder.Add("Umeng", "ProfileSignIn", userId); }
		public static void ProfileSignOff() { Sdk.Recorder.Add("Umeng", "ProfileSignOff"); }
		public static void SetUserLevel(int level) { Sdk.Recorder.Add("Umeng", "SetUserLevel", level); }
	}
}

public enum SocialPlatform { WEIXIN, WEIXIN_CIRCLE, SINA, QQ, QZONE }

public partial class Social
{
	public delegate void ShareDelegate(SocialPlatform platform, int stCode, string errorMsg);

	public static void SetAppKey(string appKey) { Sdk.Recorder.Add("Social", "SetAppKey", appKey); }
	public static void SetWechatAppId(string appId) { Sdk.Recorder.Add("Social", "SetWechatAppId", appId); }
	public static void SetQQAppIdAndAppKey(string appId, string appKey) { Sdk.Recorder.Add("Social", "SetQQAppIdAndAppKey", appId, appKey); }
	public static void SetTargetUrl(string url) { Sdk.Recorder.Add("Social", "SetTargetUrl", url); }

	/// <summary>Opens the share panel; nobody picks a platform, so the delegate hears that the share was cancelled.</summary>
	public static void OpenShareWithImagePath(SocialPlatform[] platforms, string text, string imagePath, ShareDelegate callback)
	{
		Sdk.Recorder.Add("Social", "OpenShareWithImagePath", platforms, text, imagePath);
		// The callback runs at once, before this method returns, whereas the plugin calls it
		// later, when the native share panel has closed.
		if (callback != null) callback(platforms.Length > 0 ? platforms[0] : SocialPlatform.WEIXIN, 40000, "cancelled");
	}
}
