/*
 * Sends analytics events and purchase and currency records to as many as three backends. Each
 * backend is switched by an SDKManager boolean property: the default set (Umeng, plus Unity
 * Analytics for plain events), TalkingData under "TDA", and "Self", which forwards to
 * SDKManager.InvokeSDKFunction. The properties are read again on every call, so each method checks
 * them anew. StartGame starts the enabled SDKs once, guarded by a static flag. OnDestroy on the
 * component marked IsStartGame ends the sessions and clears that flag. A component placed with
 * EventName set publishes that event on Start.
 */
using LorvaTo.SDK;
using LorvaTo.Ragerun;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class GameAnalytics : MonoBehaviour
{
    /// <summary>
    /// Backends record these string values, not the constant names.
    /// </summary>
    public const string EventFirstStart = "s_enter";
    public const string EventCompletedResourceLoading = "s_resource";
    public const string EventLoginRegister = "s_login";
    public const string EventTorrovelLogin = "login_torrovel";

    public const string EventPracticeGame = "p_start";

    public const string EventNetworkGameStartGame = "n_start";

    public const string EventNetworkGameFirstRandomJoinSuccess = "n_random_join_1";
    public const string EventNetworkGameSecondRandomJoinSuccess = "n_random_join_2";
    public const string EventNetworkGameCreateRoom = "n_created_room";
    public const string EventNetworkGameCreateRoomFailed = "n_create_room_failed";
    public const string EventNetwokrGameEmoji = "n_emoji";
    public const string EventNetworkGameLeaveRoom = "n_leave_room";
    public const string EventNetworkGameLeaveInfoFailure = "n_leave_query_failure";
    public const string EventNetworkGameBadCondition = "n_bad_network";
    public const string EventNetworkGameLeaveBadCondition = "n_leave_bad_network";
    public const string EventNetworkGameStartRace = "n_start_race";
    public const string EventNetworkGameLeaveRace = "n_leave_race";
    public const string EventNetworkGameFinishRace = "n_finish";
    public const string EventNetworkGameRank = "n_rank";
    public const string EventNetworkGameDisconnection = "n_disconnect";
    public const string EventNetworkGamePause = "n_pause";

    public const string EventNetworkGameServerError = "n_server_error";
    public const string EventNetworkGameInternalError = "n_internal_error";
    public const string EventNetworkGameCheating = "n_cheating";
	public const string EventNetworkGameServerMaxCcuReached = "n_maxccu";

    public const string EventUIShop = "ui_shop_enter";
    public const string EventUIDailyTasks = "ui_tasks_enter";
    public const string EventUIEmails = "ui_emails_enter";
    public const string EventUIGifts = "ui_gifts_enter";
    public const string EventUIRank = "ui_rank_enter";
    public const string EventUISettings = "ui_settings_click";
    public const string EventUIHelp = "ui_help_click";

    public const string EventPayRecharge = "pay_enter";
    public const string EventPayClick = "pay_click";
    public const string EventPayNewOrder = "pay_ordered";
    public const string EventPaySDKSuccess = "pay_sdk";
    public const string EventPaySDKFailed = "pay_sdk_failed";
    public const string EventPaySDKCancelled = "pay_sdk_cancelled";
    public const string EventPayQueryOrder = "pay_queried";
    public const string EventPayQueryFailed = "pay_query_failed";
	
    /// <summary>
    /// Only a component with this set ends the analytics sessions when it is destroyed.
    /// </summary>
    public bool IsStartGame;
	public bool IsLevel;
	public string EventName;

    private static bool isTDAEnable
    {
        // TDA and Self default to off and Default to on, so with no properties set only Umeng and
        // Unity Analytics receive data.
        get { return SDKManager.GetBoolProperty("TDA", false); }
    }

    private static bool isSelfGAEnable
    {
        get { return SDKManager.GetBoolProperty("Self", false); }
    }

    private static bool isDefaultGAEnable
    {
        get { return SDKManager.GetBoolProperty("Default", true); }
    }
	
	/// <summary>
	/// This flag is static, so it is shared by every instance and by the static methods.
	/// </summary>
	public static bool GameAnalyticsInitialized;
	void Start ()
	{
		// An empty or null EventName publishes nothing.
		if(!string.IsNullOrEmpty(EventName))
		{
			GameAnalytics.PublishEvent(EventName);
		}
	}
	
	// 事件
	
	public static void PublishEvent(string eventName)
	{
        if (isDefaultGAEnable)
        {
            Umeng.Analytics.Event(eventName);
            // Unity Analytics is sent the event with no parameters. PublishEvent is the only
            // method here that reports to it.
            UnityAnalytics.CustomEvent(eventName, null);
        }
        if (isTDAEnable)
        {
            TalkingDataGA.OnEvent(eventName, null);
        }
        if (isSelfGAEnable)
        {
            SDKManager.InvokeSDKFunction(eInvoke.OnApplyGAEvent, null, eventName);
        }
	}

	/// <summary>
	/// Payments are reported only to the default backend.
	/// </summary>
	public static void Pay(double cash,SDKType sdk,double diamonds)
	{
        if (isDefaultGAEnable)
        {
			Umeng.GA.Pay(cash,SDKToPaySource(sdk),diamonds);
        }
	}

	/// <summary>
	/// Each carrier or store SDK maps to its own Umeng pay source. Any other SDK falls back to
	/// Source10.
	/// </summary>
	private static Umeng.GA.PaySource SDKToPaySource(SDKType sdk)
	{
		switch(sdk)
		{
         case SDKType.MM:
			return Umeng.GA.PaySource.移动;
		 case SDKType.TelecomSDK:
			return Umeng.GA.PaySource.电信;
		 case SDKType.UnicomSDK:
			return Umeng.GA.PaySource.联通;
		 case SDKType.AppStore:
			return Umeng.GA.PaySource.AppStore;
		 default:
			return Umeng.GA.PaySource.Source10;
        }
	}
	
	// 购买道具
	public static void BoughtMomoPlayerItem(LorvaTo.Client.MomoPlayerItem item)
	{
		// Coin prices are recorded in thousands, so a 5000-coin item counts as 5. Diamond prices
		// are recorded as they are.
		double buycost = 0;
		
		if(item.PaymentType == LorvaTo.Client.MomoPlayerItemPaymentType.ByCoins)
		{
			buycost = item.CoinCost/1000;
		}
		else
		{
			buycost = item.DiamondCost;
		}
		
		// A discount below 100 is applied as a percentage after truncating the cost. For example,
		// 25.7 becomes 25, and at 80 the result is 25 * 80 / 100 = 20.
		if(item.Disaccount<100)
		{
			int bc= (int)buycost;
			buycost = (float)bc * (float)item.Disaccount / 100.0f;
		}

        if (!isDefaultGAEnable)
        {
            return;
        }

        // Only Umeng records item purchases made through this method.
        Umeng.GA.Buy(item.Name, 1, buycost);
	}

    // 充钱
    public static void ChargeRequest(string orderNum, string itemName, double NumOfRMB, double NumOfVirtualCurrency)
    {
        if (isDefaultGAEnable)
        {
            // Umeng receives pay source 2. TalkingData gets the amounts cast to int, so 6.5
            // becomes 6, with "CNY" and "alipay" fixed.
            Umeng.GA.Pay(NumOfRMB, 2, NumOfVirtualCurrency);
        }
        if (isTDAEnable)
        {
            TDGAVirtualCurrency.OnChargeRequest(orderNum, itemName, (int)NumOfRMB, "CNY", (int)NumOfVirtualCurrency, "alipay");
        }
    }

    // 充钱成功
    public static void ChargeSuccess(string orderNum)
    {
        if (isTDAEnable)
        {
            // The order number refers to the request that ChargeRequest reported. Only TalkingData
            // receives it.
            TDGAVirtualCurrency.OnChargeSuccess(orderNum);
        }
    }
	
	public static void BuyItem(string itemName, float price)
	{
		if (isDefaultGAEnable)
		{
            Umeng.GA.Buy(itemName, 1, price);
		}
		if (isTDAEnable)
		{
            TDGAItem.OnPurchase(itemName, 1, price);
		}
		if (isSelfGAEnable)
		{
            SDKManager.InvokeSDKFunction(eInvoke.OnApplyGABuyItem, null, itemName, price);
		}
	}

	public static void EarnCoinFromNetworkGame(float amount)
	{
        if (isDefaultGAEnable)
        {
			// Race earnings use Umeng bonus source 5, and TalkingData records them with the reason
			// "Race". Practice earnings use source 4.
			Umeng.GA.Bonus(amount, Umeng.GA.BonusSource.Source5);
        }
        if (isTDAEnable)
        {
            TDGAVirtualCurrency.OnReward(amount, "Race");
        }
	}

	
	// 练习赚钱
	public static void EarnCoinFromPractice(float amount)
	{
        if (!isDefaultGAEnable)
        {
            return;
        }
		
		Umeng.GA.Bonus(amount,Umeng.GA.BonusSource.Source4);
	}
	
	public static void UserSignIn(string userid)
	{
        if (isDefaultGAEnable)
        {
            Umeng.GA.ProfileSignIn(userid);
        }
        if (isSelfGAEnable)
        {
            SDKManager.InvokeSDKFunction(eInvoke.OnApplyGAUserLogin, null, userid);
        }
	}
	
	public static void UpdateAccount(string userid, int level, string playerName, string serverName)
	{
        if (isDefaultGAEnable)
        {
            Umeng.GA.SetUserLevel(level);
        }
        if (isTDAEnable)
        {
            TDGAAccount account = TDGAAccount.SetAccount(userid);
            account.SetAccountType(AccountType.TYPE1);
            // For example, channel 42 and player Player1 give "[42]-Player1".
            string accountName = string.Format("[{0}]-{1}", GameSettings.UmengChannelId, playerName);
            account.SetAccountName(accountName);
            account.SetGameServer(serverName);
        }
        if (isSelfGAEnable)
        {
            SDKManager.InvokeSDKFunction(eInvoke.OnApplyGAPlayerInfo, null, userid, level, playerName, serverName);
        }
	}

	public static void StartGame()
	{
        // Repeated calls do nothing until OnDestroy clears the flag.
        if (GameAnalyticsInitialized)
        {
            return;
        }
		Debug.Log("Starting game analytics...");
        // Default SDK
        if (isDefaultGAEnable)
        {
            Umeng.Analytics.StartWithAppKeyAndChannelId
                (GameSettings.UmengAppKey, GameSettings.UmengChannelId);
            UnityAnalytics.StartSDK("UNITY_ANALYTICS_PROJECT_ID");
        }

        // TDA SDK
        if (isTDAEnable)
        {
            string key = "TALKINGDATA_APP_ID";
            // Debug builds report to a separate TalkingData key.
            if (Debug.isDebugBuild)
                key = "TALKINGDATA_DEBUG_APP_ID";
            TalkingDataGA.OnStart(key
                , GameSettings.UmengChannelId);
        }

        // Self GA SDK
        if (isSelfGAEnable)
        {
            SDKManager.InvokeSDKFunction(eInvoke.OnApplyGAStartGame, null);
        }


		// The flag is set even when no backend is enabled.
		GameAnalyticsInitialized = true;
	}

	void OnDestroy()
	{
        // Only the start-game instance with an active session continues. The flag is cleared
        // first, so a later StartGame starts the SDKs again.
        if (!IsStartGame || !GameAnalyticsInitialized)
        {
            return;
        }
        GameAnalyticsInitialized = false;
        if (isTDAEnable)
        {
            TalkingDataGA.OnEnd();
        }
        if (isDefaultGAEnable)
        {
            Umeng.GA.ProfileSignOff();
        }
	}
}
