// Stand-in for the TalkingData game analytics Unity plugin (TalkingDataGA, TDGAAccount, TDGAItem,
// TDGAVirtualCurrency): each call is recorded in Sdk.Recorder and nothing is sent.
using System.Collections.Generic;

/// <summary>
/// Each method adds one TalkingData entry to Sdk.Recorder. The private constructor leaves
/// SetAccount as the only way to get an account, and each account method records the id given to
/// SetAccount ahead of its own arguments.
/// </summary>
public enum AccountType { ANONYMOUS = 0, REGISTERED = 1, SINA_WEIBO = 2, QQ = 3, QQ_WEIBO = 4, ND91 = 5, TYPE1 = 11, TYPE2 = 12 }

public static partial class TalkingDataGA
{
	public static void OnStart(string appId, string channelId) { Sdk.Recorder.Add("TalkingData", "OnStart", appId, channelId); }
	public static void OnEnd() { Sdk.Recorder.Add("TalkingData", "OnEnd"); }
	public static void OnEvent(string actionId, Dictionary<string, object> parameters) { Sdk.Recorder.Add("TalkingData", "OnEvent", actionId, parameters); }
}

public partial class TDGAAccount
{
	readonly string accountId;
	TDGAAccount(string id) { accountId = id; }
	public static TDGAAccount SetAccount(string accountId) { Sdk.Recorder.Add("TalkingData", "SetAccount", accountId); return new TDGAAccount(accountId); }
	public void SetAccountType(AccountType type) { Sdk.Recorder.Add("TalkingData", "SetAccountType", accountId, type); }
	public void SetAccountName(string name) { Sdk.Recorder.Add("TalkingData", "SetAccountName", accountId, name); }
	public void SetGameServer(string server) { Sdk.Recorder.Add("TalkingData", "SetGameServer", accountId, server); }
}

public static partial class TDGAItem
{
	public static void OnPurchase(string item, int number, double price) { Sdk.Recorder.Add("TalkingData", "OnPurchase", item, number, price); }
}

public static partial class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{ Sdk.Recorder.Add("TalkingData", "OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType); }
	public static void OnChargeSuccess(string orderId) { Sdk.Recorder.Add("TalkingData", "OnChargeSuccess", orderId); }
	public static void OnReward(double virtualCurrencyAmount, string reason) { Sdk.Recorder.Add("TalkingData", "OnReward", virtualCurrencyAmount, reason); }
}
