/*
 * Serves the game's UI text from two JSON tables, loaded on first use, with a built-in fallback
 * for each entry. GetMessage and GetMessageArray fill their static dictionaries the first time
 * either is called, using TextAssets from ResourceLoader. Most public properties resolve a fixed
 * key through RetrueValue, which uses a hard-coded default when the table lacks the key or holds
 * an empty value. The Array* properties do the same against the list table, and a few helpers pick
 * random entries for tips, waiting texts and generated player names. The two tables load and fail
 * independently, and neither is reloaded once it exists, so a missing or malformed asset leaves
 * only the defaults for the rest of the run.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Client;
using LitJson;

namespace LorvaTo.Ragerun {
	/// <summary>
	/// Every member is static, so the loaded tables are shared by all callers for the life of the
	/// process.
	/// </summary>
	public class GUIMessages {
		/// <summary>
		/// String table keyed by message name; null means it has not been loaded yet.
		/// LoadResOnAllFinish replaces it with a new dictionary before filling it. After the first
		/// GetMessage it is therefore never null again, even when the asset is missing or fails to
		/// parse.
		/// </summary>
		private static Dictionary<string, string> DicMessage = null;
		/// <summary>
		/// List table for keys that map to several strings. It follows the same lazy, load-once
		/// rule as DicMessage but has its own loader, so one table can load while the other falls
		/// back to defaults.
		/// </summary>
		private static Dictionary<string, List<string>> DicMessageArray = null;
		private static bool SetMessageCB = false;
		private static bool SetMessageArrayCB = false;
		
		/// <summary>
		/// Returns the table value for _key, or null when the key is absent; the first call
		/// triggers loading. Properties that need a guaranteed string go through RetrueValue
		/// instead. A null _key makes Dictionary.ContainsKey throw ArgumentNullException.
		/// </summary>
		public static string GetMessage(string _key) {
	        if(null == DicMessage) {
	            LoadResOnAllFinish();
	        }
	        if (DicMessage.ContainsKey(_key)) {
	            return DicMessage[_key];
	        }
	 
	        return null;
		}
		/// <summary>
		/// Returns the list stored in the table itself, not a copy, so a caller that changes it
		/// changes what later lookups see. The Array* properties below call ToArray so they hand
		/// out copies instead. A missing key returns null.
		/// </summary>
		public static List<string> GetMessageArray(string _key) {
			if (null == DicMessageArray) {
				LoadResOnAllFinish_Array();
			}
			if (DicMessageArray.ContainsKey(_key)) {
				return DicMessageArray[_key];
			}
			
			return null;
		}
		
    	/// <summary>
    	/// The empty dictionary is assigned before parsing because SetMessageDictionary adds into
    	/// this field. Any GetMessage reached during loading, such as through the error-message
    	/// property, then sees a non-null table and does not start a second load.
    	/// </summary>
    	private static void LoadResOnAllFinish() {
        	DicMessage = new Dictionary<string, string>();
        	SetMessageDictionary(ResourceLoader.LoadGUIMessage());
    	}
		/// <summary>
		/// Same pattern for the list table, with the TextAsset coming from a separate
		/// ResourceLoader call.
		/// </summary>
		private static void LoadResOnAllFinish_Array() {
        	DicMessageArray = new Dictionary<string, List<string>>();
        	SetMessageArrayDictionary(ResourceLoader.LoadGUIMessageArray());
    	}
    	
    	/// <summary>
    	/// Expects JSON that LitJson maps to an array of key/value pairs. Entries with a null or
    	/// empty key are skipped, and a repeated key overwrites the earlier value: pairs (A,"x")
    	/// then (A,"y") leave A = "y". A null asset returns early and leaves the table empty, with
    	/// no error shown.
    	/// </summary>
    	private static void SetMessageDictionary(TextAsset _ta) {
            try
            {
                if (null == _ta)
                    return;
                KeyValuePair<string, string>[] arrGUIMessages = JsonMapper.ToObject<KeyValuePair<string, string>[]> (_ta.text);
                for (int i = 0; i < arrGUIMessages.Length; ++i) {
                    if (string.IsNullOrEmpty(arrGUIMessages[i].Key))
                        continue;
                    if (DicMessage.ContainsKey(arrGUIMessages[i].Key))
                        DicMessage[arrGUIMessages[i].Key] = arrGUIMessages[i].Value;
                    else
                        DicMessage.Add(arrGUIMessages[i].Key, arrGUIMessages[i].Value);
                }
            }
            catch
            {
                // Any exception from parsing or iteration discards entries already added and
                // leaves an empty table, so every lookup falls back to its default. The table is
                // replaced before FailNoGUIMessagesAssetFormat is read. That property calls
                // GetMessage, which now finds a non-null table and returns the built-in format
                // instead of loading again.
                DicMessage = new Dictionary<string, string>();
                DialogWindow.ShowLogError(string.Format(FailNoGUIMessagesAssetFormat, "GUIMessages"));
            }
        }
		/// <summary>
		/// Groups values by key: each pair appends its value to the list for its key, in file
		/// order. Pairs (T,"a"), (T,"b"), (U,"c") give T = ["a","b"] and U = ["c"]. Empty keys are
		/// skipped, and a null asset leaves the table empty without an error.
		/// </summary>
		private static void SetMessageArrayDictionary(TextAsset _ta) {
			try {
                if (null == _ta)
                    return;
                KeyValuePair<string, string>[] arrGUIMessages = JsonMapper.ToObject<KeyValuePair<string, string>[]> (_ta.text);
                for (int i = 0; i < arrGUIMessages.Length; ++i) {
                    if (string.IsNullOrEmpty(arrGUIMessages[i].Key))
                        continue;
                    // A list is created only right before its first value is added, so every list
                    // in the table holds at least one string.
                    if (!DicMessageArray.ContainsKey(arrGUIMessages[i].Key))
                        DicMessageArray.Add(arrGUIMessages[i].Key, new List<string>());
                    DicMessageArray[arrGUIMessages[i].Key].Add(arrGUIMessages[i].Value);
                }
            }
            catch
            {
                // Same discard-on-failure rule as the string loader. The error text comes from the
                // string table, so if that table has not been loaded yet, reading
                // FailNoGUIMessagesAssetFormat here loads it first.
                DicMessageArray = new Dictionary<string, List<string>>();
                DialogWindow.ShowLogError(string.Format(FailNoGUIMessagesAssetFormat, "GUIMessagesArray"));
            }
		}
        
    	/// <summary>
    	/// Uses the integer overload of UnityEngine.Random.Range, whose upper bound is exclusive.
    	/// For _max of at least 1 the result is a valid index from 0 to _max - 1; for _max of 3 it
    	/// returns 0, 1 or 2.
    	/// </summary>
    	private static int GetRandom(int _max) {
    		return Random.Range(0, _max);
    	}
		/// <summary>
		/// Central lookup for the single-string properties. A missing key and a key mapped to an
		/// empty string both fall back to _default, and the chosen text then passes through
		/// MomoUtility.ShieldString on either path. A table entry can therefore replace a default
		/// but cannot blank it out.
		/// </summary>
		private static string RetrueValue(string _key, string _default) {
			string _getValue = GetMessage(_key);
			if (string.IsNullOrEmpty(_getValue))
				_getValue = _default;
			_getValue = MomoUtility.ShieldString(_getValue);
			return _getValue;
		}
		
		/// <summary>
		/// Each property below looks up its text on every access instead of caching it. The
		/// property name is also the table key unless noted otherwise.
		/// </summary>
		public static string ButtonDefaultYes {
            get { return RetrueValue("ButtonDefaultYes", "确定"); }
        }
        public static string ButtonDefaultNo
        {
            get { return RetrueValue("ButtonDefaultNo", "取消"); }
        }
		
        public static string ButtonAgain
        {
            get { return RetrueValue("ButtonAgain", "重试"); }
        }
		public static string ButtonContinue {
            get { return RetrueValue("ButtonContinue", "继续"); }
        }
        public static string ButtonExit
        {
            get { return RetrueValue("ButtonExit", "退出"); }
        }
		public static string ButtonReturn {
            get {return RetrueValue("ButtonReturn", "返回"); }
        }
        public static string ButtonClose
        {
            get { return RetrueValue("ButtonClose", "关闭"); }
        }
        public static string ButtonLogin {
            get { return RetrueValue("ButtonLogin", "帐号登录"); }
        }
        public static string ButtonLoginTorrovel
        {
            get { return RetrueValue("ButtonLoginTorrovel", "暴走帐号登录"); }
        }
		
        public static string NounDiamonds
        {
            get { return RetrueValue("NounDiamonds", "钻石"); }
        }
		public static string NounCoins
        {
            get { return RetrueValue("NounCoins", "金币"); }
        }
		public static string NounCharacter {
            get { return RetrueValue("NounCharacter", "角色"); }
        }
        public static string NounUserCenter
        {
            get { return RetrueValue("NounUserCenter", "用户中心"); }
        }
		public static string NounServer {
            // The default ends with a full-width colon and a space, and both are returned as part
            // of the text.
            get { return RetrueValue("NounServer", "服务器： "); }
        }
        public static string NounLogout
        {
            get { return RetrueValue("NounLogout", "注销"); }
        }
		public static string NounUnknowError {
            get { return RetrueValue("NounUnknowError", "未知错误！"); }
        }
        public static string NounRandomMap
        {
            get { return RetrueValue("NounRandomMap", "随机地图"); }
        }
		public static string NounAgree {
            get { return RetrueValue("NounAgree", "接受"); }
        }
        public static string NounRefuse
        {
            get { return RetrueValue("NounRefuse", "拒绝"); }
        }
		public static string NounSend {
            get { return RetrueValue("NounSend", "发送"); }
        }
		public static string NounDelete {
            get { return RetrueValue("NounDelete", "删除"); }
        }
        public static string NounBlack
        {
            get { return RetrueValue("NounBlack", "拉黑"); }
        }
		public static string NounMapClose {
            get { return RetrueValue("NounMapClose", "暂未开放"); }
        }
		
		public static string NounDays {
            get { return RetrueValue("NounDays", "天"); }
        }
        public static string NounHour
        {
            get { return RetrueValue("NounHour", "小时"); }
        }
		public static string NounMaxLevel {
            get { return RetrueValue("NounMaxLevel", "最大等级"); }
        }
        /// <summary>
        /// Values of the *Format properties are composite format strings whose {0} is filled by
        /// string.Format, as this class itself does with FailNoGUIMessagesAssetFormat. A table
        /// entry replacing one must keep the same placeholders.
        /// </summary>
        public static string NounValidityPeriodFormat
        {
            get { return RetrueValue("NounValidityPeriodFormat", "有效期{0}天"); }
        }
        public static string NounValidityPeriodHourFormat {
            get { return RetrueValue("NounValidityPeriodHourFormat", "有效期{0}小时"); }
        }
		public static string NounSystemMessage {
            get { return RetrueValue("NounSystemMessage", "系统消息"); }
        }
        public static string NounHavePassWord
        {
            // The default holds an escaped newline before the placeholder, putting the formatted
            // value on a second line.
            get { return RetrueValue("NounHavePassWord", "加密\n{0}"); }
        }
		public static string NounHaveNoPassWord {
            get { return RetrueValue("NounHaveNoPassWord", "未加密"); }
        }
		
        public static string NounMessageHorn
        {
            // The bracketed hex code and the closing [-] are inline color markup kept inside the
            // returned string. This class does not interpret them, so a table entry replacing the
            // default needs its own tags to keep the coloring.
            get { return RetrueValue("NounMessageHorn", "[00ffff]【喇叭】[-]"); }
        }
        public static string NounMessagePrivate {
            get { return RetrueValue("NounMessagePrivate", "[00ff00]【私人】[-]"); }
        }
        public static string NounMessageRoom
        {
            get { return RetrueValue("NounMessageRoom", "[0000ff]【房间】[-]"); }
        }
        public static string NounMessageSystem
        {
            get { return RetrueValue("NounMessageSystem", "[ff0000]【系统】[-]"); }
        }
        public static string NounMessageWorld
        {
            get { return RetrueValue("NounMessageWorld", "[003b68]【大厅】[-]"); }
        }
		public static string NounPleaseExpect {
            get { return RetrueValue("NounPleaseExpect", "敬请期待"); }
        }
		public static string NounVersionFormat {
            get { return RetrueValue("NounVersionFormat", "版本号{0}"); }
        }
		
        public static string WaitingLoading
        {
            get { return RetrueValue("WaitingLoading", "正在加载...");}
        }
        public static string WaitingLogIn
        {
            get { return RetrueValue("WaitingLogIn", "登录中..."); }
        }
		public static string WaitingRegiste {
            get { return RetrueValue("WaitingRegiste", "注册中..."); }
        }
		public static string WaitingCheckVersion {
            get { return RetrueValue("WaitingCheckVersion", "检测版本信息..."); }
        }
        public static string WaitingBuyItemInProgress {
            get { return RetrueValue("WaitingBuyItemInProgress", "正在向王尼玛购买..."); }
        }
        public static string WaitingSelectItemInProgress {
            get { return RetrueValue("WaitingSelectItemInProgress", "正在设置角色...");}
        }
        public static string WaitingGettingGameResult
        {
            get { return RetrueValue("WaitingGettingGameResult", "获取游戏结果中..."); }
        }
        public static string WaitingSDKPaymentCreatingOrder {
            get { return RetrueValue("WaitingSDKPaymentCreatingOrder", "创建订单中..."); }
        }
        public static string WaitingJoinGame
        {
            get { return RetrueValue("WaitingJoinGame", "等待加入中..."); }
        }
        public static string WaitingServerInitialization {
            get { return RetrueValue("WaitingServerInitialization", "正在连接王尼玛的服务器，请稍后..."); }
        }
        public static string WaitingSDKPaymentQuerying
        {
            get { return RetrueValue("WaitingSDKPaymentQuerying", "正在查询订单状态，请稍等..."); }
        }
        public static string WaitingGetSomething
        {
            get { return RetrueValue("WaitingGetSomething", "正在领取，请稍等..."); }
        }
		public static string WaitingMailDataUpdate {
            get { return RetrueValue("WaitingMailDataUpdate", "正在更新邮件列表数据..."); }
        }
		public static string WaitingTaskDataUpdate {
            get { return RetrueValue("WaitingTaskDataUpdate", "正在更新每日任务数据..."); }
        }
		public static string WaitingWorldRankDataUpdate {
            get { return RetrueValue("WaitingWorldRankDataUpdate", "正在刷新世界排行数据..."); }
        }
		public static string WaitingGiftDataUpdate {
            get { return RetrueValue("WaitingGiftDataUpdate", "正在刷新礼包数据..."); }
        }
		public static string WaitingTaskRefresh {
            get { return RetrueValue("WaitingTaskRefresh", "正在刷新任务..."); }
        }
		public static string WaitingChatacterParts {
            get { return RetrueValue("WaitingChatacterParts", "正在刷新角色信息..."); }
        }
		public static string WaitingSDKPayment {
            get { return RetrueValue("WaitingSDKPayment", "正在支付中..."); }
        }
		public static string WaitingJoiningGame {
			// Picks one entry at random from ArrayWaitingJoiningGame. Unlike RetrueValue and
			// AutoOnEnterTips, it does not pass the chosen text through ShieldString. The array
			// always has at least one entry, either a table list or the one-item default, so
			// GetRandom yields a valid index.
			get { 
				string[] s1 = ArrayWaitingJoiningGame;
				return s1[GetRandom(s1.Length)];
			}
		}
		
        public static string FailRequest
        {
            get { return RetrueValue("FailRequest", "请求失败"); }
        }
		public static string FailNoNet
		{
			get { return RetrueValue("FailNoNet", "当前设备没有任何网络连接, 请检查网络设置!"); }
		}
		public static string FailLoadResource {
			get { return RetrueValue("FailLoadResource", "资源下载错误！"); }
		}
        public static string FailCreateRoomFailure
        {
            get { return RetrueValue("FailCreateRoomFailure", "创建游戏失败, 请稍后重试！"); }
        }
		public static string FailPlayerNameTooLong {
            get { return RetrueValue("FailPlayerNameTooLong", "名字不可以超过{0}个汉字"); }
        }
        public static string FailPlayerNameTooLong2
        {
            get { return RetrueValue("FailPlayerNameTooLong2", "名字不可以超过{0}个字符"); }
        }
		public static string FailDefaultGet {
            get { return RetrueValue("FailDefaultGet", "领取失败！"); }
        }
        public static string FailNoInviteCode
        {
            get { return RetrueValue("FailNoInviteCode", "请先输入邀请码哦！"); }
        }
		public static string FailToLongInviteCode {
            get { return RetrueValue("FailToLongInviteCode", "输入超过上限！"); }
        }
        public static string FailUseInviteCode
        {
            get { return RetrueValue("FailUseInviteCode", "使用失败：{0}!"); }
        }
		public static string FailMailAttachmentsGet {
            get { return RetrueValue("FailMailAttachmentsGet", "领取邮件附件失败!"); }
        }
        public static string FailLogin
        {
            get { return RetrueValue("FailLogin", "登录失败!"); }
        }
		public static string FailRegiste {
            get { return RetrueValue("FailRegiste", "注册失败!"); }
        }
        public static string FailQueryVersion
        {
            get { return RetrueValue("FailQueryVersion", "无法与服务器建立连接，请稍后再试!"); }
        }
		public static string FailInternalProcedures {
            get { return RetrueValue("FailInternalProcedures", "内部程序错误!"); }
        }
        public static string FailServerInternal
        {
            get { return RetrueValue("FailServerInternal", "服务器内部错误!"); }
        }
		public static string FailStartGame {
            get { return RetrueValue("FailStartGame", "游戏开始失败，即将退出房间!"); }
        }
        public static string FailServerInitialization
        {
            get { return RetrueValue("FailServerInitialization", "服务器连接初始化失败!"); }
        }
		public static string FailServerInfoParsing {
            get { return RetrueValue("FailServerInfoParsing", "服务器数据解析失败!"); }
        }
        public static string FailBuyItemFormat
        {
            get { return RetrueValue("FailBuyItemFormat", "购买失败！错误: {0}!"); }
        }
		public static string FailSetCharacterFormat {
            get { return RetrueValue("FailSetCharacterFormat", "角色设置失败！错误: {0}!"); }
        }
        public static string FailOrderCreation
        {
            get { return RetrueValue("FailOrderCreation", "创建订单失败!"); }
        }
		public static string FailGetGameResult {
            get { return RetrueValue("FailGetGameResult", "获取比赛结果失败!"); }
        }
        public static string FailGetGameResultRetry
        {
            get { return RetrueValue("FailGetGameResultRetry", "获取比赛结果失败，是否重试？"); }
        }
		public static string FailGetPlayerInfo {
            get { return RetrueValue("FailGetPlayerInfo", "获取角色信息失败!"); }
        }
        public static string FailSDKPaymentQueryFormat
        {
            get { return RetrueValue("FailSDKPaymentQueryFormat", "订单{0}查询失败，如果确认已扣钱，请联系客服!"); }
        }
		public static string FailOneGiftGetFormat {
            get { return RetrueValue("FailOneGiftGetFormat", "领取礼包失败!错误码:{0}!"); }
        }
        public static string FailNoGUIMessagesAssetFormat
        {
            // Read by both loaders inside their catch blocks to build the error shown when a table
            // fails to parse, with {0} replaced by the table's name.
            get { return RetrueValue("FailNoGUIMessagesAssetFormat", "找不到{0}文件，将使用默认Message!"); }
        }
		public static string FailEnterGame {
            get { return RetrueValue("FailEnterGame", "进入游戏失败!"); }
        }
        public static string FailToStartGameOnServer
        {
            get { return RetrueValue("FailToStartGameOnServer", "连接服务器失败!"); }
        }
		public static string FailToFinishGameOnServer {
            get { return RetrueValue("FailToFinishGameOnServer", "上传成绩失败!"); }
        }
        public static string FailSpeedHackDetected
        {
            get { return RetrueValue("FailSpeedHackDetected", "小样儿，用了加速器吧？服务器君很难受的草草哒~"); }
        }
		public static string FailNoMapSelected {
            get { return RetrueValue("FailNoMapSelected", "没有选择地图!"); }
        }
		public static string FailSeriousInternalError {
            get { return RetrueValue("FailSeriousInternalError", "发生了严重的内部错误!"); }
        }
		public static string FailNoEnoughPlayerToGame {
            get { return RetrueValue("FailNoEnoughPlayerToGame", "没有足够的玩家进行比赛了!"); }
        }
		public static string FailGameNotStartedIn30Seconds {
            get { return RetrueValue("FailGameNotStartedIn30Seconds", "因其他玩家原因迟迟无法进入游戏，无法继续进行比赛!"); }
        }
		public static string FailSeriousGameServerError {
            // The table key here is FatalErrorGameServerError, not the property name, so an entry
            // keyed FailSeriousGameServerError would not be found.
            get { return RetrueValue("FatalErrorGameServerError", "服务器严重错误!"); }
        }
        public static string FailNetworkDebug
        {
            // Looked up under FatalErrorNetworkDebug rather than the property name.
            get { return RetrueValue("FatalErrorNetworkDebug", "网络中断Debug信息!"); }
        }
        public static string FailInterruptedMatch
        {
            get { return RetrueValue("FailInterruptedMatch", "比赛中断!"); }
        }
        public static string FailChangeNameFormat
        {
            get { return RetrueValue("FailChangeNameFormat", "修改昵称失败，错误原因: {0}！若已扣除消耗道具，请及时联系客服!"); }
        }
        public static string FailToMuchInputFormat
        {
            get { return RetrueValue("FailToMuchInputFormat", "输入字符超过上限！上限数量为{0}!"); }
        }
		public static string FailUpgradeStarFormat {
            get { return RetrueValue("FailUpgradeStarFormat", "升星失败！错误: {0}!"); }
        }
		public static string FailDeleteMailFormat {
            get { return RetrueValue("FailDeleteMailFormat", "删除邮件失败！错误: {0}!"); }
        }
        public static string FailLoginExpired
        {
            get { return RetrueValue("FailLoginExpired", "上一次登录已超时，请重新登录!"); }
        }
		public static string FailLoginServerMaintenance {
            get { return RetrueValue("FailLoginServerMaintenance", "当前服务器开始维护，请重新选择服务器!"); }
        }
		public static string FailPaymentCancelled {
            get { return RetrueValue("FailPaymentCancelled", "支付已取消!"); }
        }
        public static string FailPaymentFailed
        {
            get { return RetrueValue("FailPaymentFailed", "钻石兑换失败或已取消！若有不正常扣费现象请与客服取得联系。"); }
        }
        public static string FailPaymentServerFailure
        {
            // The escaped double quotes become literal quote characters in the returned text.
            get { return RetrueValue("FailPaymentServerFailure", "订单{0}支付过程中发生了网络通讯错误，请检查\"订单记录\"并重新提交！如有疑问，请与客服取得联系。"); }
        }
		public static string FailRefreshFriend {
            get { return RetrueValue("FailRefreshFriend", "刷新好友数据失败!"); }
        }
        public static string TimeOutWorldRankUpdate
        {
            get { return RetrueValue("TimeOutWorldRankUpdate", "刷新排行榜数据超时，请检查网络配置或者稍后再试！"); }
        }
        public static string TimeOutSDKPaymentQuery
        {   get { return RetrueValue("TimeOutSDKPaymentQuery", "订单{0}支付仍在进行中，请重试或者稍后重新登录游戏！"); } 
        }
		public static string NetworkHaveNotForGame {
            get { return RetrueValue("NetworkHaveNotForGame", "没有网络连接, 无法进行多人游戏!"); }
        }
		public static string NetworkHaveNot {
            get { return RetrueValue("NetworkHaveNot", "网络连接失败, 请检查后重试!"); }
        }
		public static string NetworkDisconnectedWithServer {
            get { return RetrueValue("NetworkDisconnectedWithServer", "与服务器的网络连接中断!"); }
        }
        public static string NetworkRetry
        {
            get { return RetrueValue("NetworkRetry", "网络连接失败,是否重试？"); }
        }
		public static string NetworkCreateFailedServerFull {
            get { return RetrueValue("NetworkCreateFailedServerFull", "服务器爆满，忙不过来，请稍后再试一下！"); }
        }
		
		
        public static string NetworkInvitationMessageFormat
        {
            get { return RetrueValue("NetworkInvitationMessageFormat", "[ff0000]{0}[-]邀请您一起参加游戏~点击快速加入~"); }
        }
		public static string NetworkAgreeFriendApplyFormat {
            get { return RetrueValue("NetworkAgreeFriendApplyFormat", "玩家[ff0000]{0}[-]已经同你您的好友申请~"); }
        }
        public static string NetworkGetApplyFriendFormat
        {
            get { return RetrueValue("NetworkGetApplyFriendFormat", "玩家[ff0000]{0}[-]请求添加你为好友~"); }
        }
		public static string NetworkSendApplyFriendFormat {
            get { return RetrueValue("NetworkSendApplyFriendFormat", "已发送好友申请~"); }
        }
        public static string NetworkPrivateMessageComeFormat
        {
            // Takes two arguments: {0} before the full-width colon and {1} after it.
            get { return RetrueValue("NetworkPrivateMessageComeFormat", "{0}：{1}"); }
        }
        public static string NetworkRoomPlayerEnteredFormat
        {
            get { return RetrueValue("NetworkRoomPlayerEnteredFormat", "{0}进入了房间。"); }
        }
		public static string NetworkRoomPlayerLeftFormat {
            get { return RetrueValue("NetworkRoomPlayerLeftFormat", "{0}离开了房间。"); }
        }
        public static string NetworkRoomMasterChangedFormat
        {
            get { return RetrueValue("NetworkRoomMasterChangedFormat", "{0}现在是房主了。"); }
        }

		public static string DialogNoDiamonToChangeName {
            get { return RetrueValue("DialogNoDiamonToChangeName", "改名需要{0}钻石，拥有的钻石不足，是否前去充值？"); }
        }
        public static string DialogConfirmChangeName
        {	get { return RetrueValue("DialogConfirmChangeName", "确认花费{0}钻石把角色名字修改成为\n{1}"); }
        }
        public static string DialogRequireUpgrade
        {
            get { return RetrueValue("DialogRequireUpgrade", "亲，您当前的版本过低了，请升级到最新版本再进行游戏哦~"); }
        }
		public static string DialogNeedInputName {
            get { return RetrueValue("DialogNeedInputName", "请输入一个名字!"); }
        }
		public static string DialogNeedInputUsername {
            get { return RetrueValue("DialogNeedInputUsername", "请输入一个用户名!"); }
        }
        public static string DialogNeedInputPassword
        {
            get { return RetrueValue("DialogNeedInputPassword", "请输入密码!"); }
        }
        public static string DialogConfirmResourceDownloadNoWIFI
        {
            get { return RetrueValue("DialogConfirmResourceDownloadNoWIFI", "本次资源更新大小为{0}，推荐使用WLAN下载，检测到您当前WLAN还未打开或连接，是否继续下载？"); }
        }
		public static string DialogConfirmResourceDownloadWIFI {
            get { return RetrueValue("DialogConfirmResourceDownloadWIFI", "本次资源更新大小为{0}，是否立即下载更新？"); }
        }
		public static string DialogConfirmResourceDownload {
            get { return RetrueValue("DialogConfirmResourceDownload", "本次资源更新大小为{0}，是否立即下载更新？"); }
        }
		public static string DialogNeedInputTorrovelAccount {
            get { return RetrueValue("DialogNeedInputTorrovelAccount", "请输入baozou.com帐号!"); }
        }
		public static string DialogNeedInputAccount {
            get { return RetrueValue("DialogNeedInputAccount", "请输入已注册的账号!"); }
        }
		public static string DialogLoginRequired {
            get { return RetrueValue("DialogLoginRequired", "亲，请先登录!"); }
        }
        public static string DialogBuyItemConfirmationFormat
        {
            // Three placeholders; the default places {1} and {2} side by side with nothing between
            // them.
            get { return RetrueValue("DialogBuyItemConfirmationFormat", "确定花费{0}购买{1}{2}吗？"); }
        }
		public static string DialogBuyItemSuccessful {
            get { return RetrueValue("DialogBuyItemSuccessful", "购买成功！"); }
        }
		public static string DialogPlayerPreparingFormat {
            get { return RetrueValue("DialogPlayerPreparingFormat", "{0}（准备中）..."); }
        }
        public static string DialogQuitGame
        {
            get { return RetrueValue("DialogQuitGame", "退出游戏"); }
        }
		public static string DialogConfirmQuit {
            get { return RetrueValue("DialogConfirmQuit", "确定要离开比赛吗？"); }
        }
        public static string DialogCurrentRankFormat
        {
            get { return RetrueValue("DialogCurrentRankFormat", "第 {0} 名"); }
        }
        public static string DialogNoEnoughCoins
        {
            get { return RetrueValue("DialogNoEnoughCoins", "金币不足！"); }
        }
        public static string DialogNoEnoughDiamond
        {
            get { return RetrueValue("DialogNoEnoughDiamond", "钻石不足！"); }
        }
        public static string DialogNoEnoughAndBuyDiamond
        {
            get { return RetrueValue("DialogNoEnoughAndBuyDiamond", "钻石不足，请到商城购买呦~"); }
        }
		public static string DialogNoEnoughDiamondBuy {
            get { return RetrueValue("DialogNoEnoughDiamondBuy", "钻石不足，是否前去充值？"); }
        }
		public static string DialogNoEnoughCoinsBuy {
            get { return RetrueValue("DialogNoEnoughCoinsBuy", "金币不足，是否前去购买？"); }
        }
        public static string DialogNoEnoughPhysical
        {
            get { return RetrueValue("DialogNoEnoughPhysical", "体力不足！"); }
        }
		public static string DialogNetworkBorken {
            get { return RetrueValue("DialogNetworkBorken", "与服务器断开连接！"); }
        }
        public static string DialogTaskCompleteFormat
        {
            get { return RetrueValue("DialogTaskCompleteFormat", "已完成全部任务天数：[e0ae33]{0}[-]天"); }
        }
        public static string DialogChangeNameCurrentFormat
        {
            get { return RetrueValue("DialogChangeNameCurrentFormat", "当前昵称: {0}"); }
        }
		public static string DialogChangeNameSuccess {
            get { return RetrueValue("DialogChangeNameSuccess", "修改昵称成功！"); }
        }
		public static string DialogAlreadyGet {
            get { return RetrueValue("DialogAlreadyGet", "已领取"); }
        }
        public static string DialogNoComplete
        {
            get { return RetrueValue("DialogNoComplete", "尚未完成"); }
        }
        public static string DialogPleaseChoiceServer
        {
            get { return RetrueValue("DialogPleaseChoiceServer", "请先选择服务器！"); }
        }
		public static string DialogServerInMaintenance {
            get { return RetrueValue("DialogServerInMaintenance", "服务器维护中，请选择其他服务器！"); }
        }
        public static string DialogInputCannotNull
        {
            get { return RetrueValue("DialogInputCannotNull", "输入信息不能为空！"); }
        }
		public static string DialogDeleteSuccess {
            get { return RetrueValue("DialogDeleteSuccess", "删除成功！"); }
        }
		public static string DialogAlreadyStart {
            get { return RetrueValue("DialogAlreadyStart", "游戏已经开始！"); }
        }
        public static string DialogAlreadyReady
        {
            get { return RetrueValue("DialogAlreadyReady", "请先取消准备后，再进行操作！"); }
        }
		public static string DialogScoreRoomInConstruction {
            get { return RetrueValue("DialogScoreRoomInConstruction", "积分赛还在建设中，敬请期待！"); }
        }
		public static string DialogSeniorRoomNotRecommended {
            get { return RetrueValue("DialogSeniorRoomNotRecommended", "您的等级较低，在高级场可能会被欺负哦！"); }
        }
        public static string DialogErrorPassword
        {
            get { return RetrueValue("DialogErrorPassword", "口令不正确！"); }
        }
        public static string DialogMustEveryAlready
        {
            get { return RetrueValue("DialogMustEveryAlready", "还有玩家没有准备，不能开始游戏咩~~"); }
        }
		public static string DialogBeBanished {
            get { return RetrueValue("DialogBeBanished", "你已被房主踢出!"); }
        }
		public static string DialogMustHaveThreePlayers {
            // The required player count is not written into the text; it is supplied through {0}.
            get { return RetrueValue("DialogMustHaveThreePlayers", "大乱斗至少需要{0}名玩家才能开始游戏"); }
        }
		public static string DialogTeamMustThreePlayers {
            get { return RetrueValue("DialogTeamMustThreePlayers", "组队赛至少需要{0}名玩家才能开始游戏"); }
        }
		
		public static string DialogAskForRemoveFromBlackList {
            get { return RetrueValue("DialogAskForRemoveFromBlackList", "是否将该玩家从黑名单移除？移除后您将会收到该玩家发送的消息。"); }
        }
        public static string DialogAskForDeletePlayerInList
        {
            get { return RetrueValue("DialogAskForDeletePlayerInList", "是否将该玩家从列表删除？"); }
        }
        public static string DialogAskForBlackPlayer
        {
            get { return RetrueValue("DialogAskForBlackPlayer", "是否将该玩家加入黑名单？拉黑后您不会收到该玩家发送的任何消息。"); }
        }
		public static string DialogOpreatSuccess {
            get { return RetrueValue("DialogOpreatSuccess", "操作成功!"); }
        }
		public static string DialogSureRefreshTaskFormat {
            get { return RetrueValue("DialogSureRefreshTaskFormat", "是否确定花费{0}钻石刷新任务？"); }
        }
		public static string DialogPleaseSeleteObjectFormat {
            get { return RetrueValue("DialogPleaseSeleteObjectFormat", "请先选择{0}对象"); }
        }
		public static string DialogNoMails {
            get { return RetrueValue("DialogNoMails", "没有邮件！"); }
        }
        public static string DialogFriendLeaveFormat
        {
            get { return RetrueValue("DialogFriendLeaveFormat", "您的好友{0}已下线。"); }
        }
		public static string DialogFriendEnterFormat {
            get { return RetrueValue("DialogFriendEnterFormat", "您的好友{0}已上线。"); }
        }
		public static string DialogUnlockMapsFirstFormat {
            get { return RetrueValue("DialogUnlockMapsFirstFormat", "需要先解锁地图{0}。"); }
        }
        public static string DialogBuyPHTodayFormat
        {
            // Same default text as DialogBuyPHTodayYXFormat but under a separate key, so the table
            // can give the two different wording.
            get { return RetrueValue("DialogBuyPHTodayFormat", "您愿意花费{0}{1}购买{2}点体力么？"); }
        }
        public static string DialogBuyPHTodayYXFormat
        {
            get { return RetrueValue("DialogBuyPHTodayYXFormat", "您愿意花费{0}{1}购买{2}点体力么？"); }
        }
		public static string DialogBuyPHTodayMaxFormat {
            get { return RetrueValue("DialogBuyPHTodayMaxFormat", "到每日体力购买上限，不能继续购买。"); }
        }
        public static string DialogNoenoughHorn
        {
            get { return RetrueValue("DialogNoenoughHorn", "喇叭数量不足，是否花费{0}购买{1}个喇叭？"); }
        }
		public static string DialogItemExisting {
            // Uses three placeholders, {0}, {1} and {2}, in that order in the default.
            get { return RetrueValue("DialogItemExisting", "您已经购买了该道具，使用有效期剩余{0}天，是否再次花费{1}{2}购买并延长有效期？"); }
        }
		public static string DialogUpstarSuccess {
            get { return RetrueValue("DialogUpstarSuccess", "升星成功！"); }
        }
		public static string DialogGMMailSendSuccess {
            get { return RetrueValue("DialogGMMailSendSuccess", "已向GM发送邮件！"); }
        }
		public static string DialogSendSuccess {
            get { return RetrueValue("DialogSendSuccess", "赠送成功！"); }
        }
        public static string DialogSureBugShopGiftPackageFormat
        {
            get { return RetrueValue("DialogSureBugShopGiftPackageFormat", "确认花费{0}钻石购买礼包并赠送给{1}？"); }
        }
		public static string DialogPushGetFreeHP {
            get { return RetrueValue("DialogPushGetFreeHP", "领取免费体力啦～"); }
        }
		public static string DialogPushGetFreeHPContent {
            get { return RetrueValue("DialogPushGetFreeHPContent", "又到了领取免费体力的时间哟～赶快来吧～"); }
        }
        public static string DialogSendHornMessageSuccess
        {
            get { return RetrueValue("DialogSendHornMessageSuccess", "喇叭消息发送成功！"); }
        }
		/// <summary>
		/// Two placeholders: {0} for the price and {1} for the diamond amount.
		/// </summary>
		public static string DialogBuyDiamondFormat {
            get { return RetrueValue("DialogBuyDiamondFormat", "以{0}元人民币购买{1}钻石。"); }
        }
		public static string DialogMaxHP {
			get { return RetrueValue("DialogMaxHP", "体力值已接近上限，无法继续领取免费体力，请先消耗体力后再领取。"); }
		}
		public static string DialogVIP0 {
			get { return RetrueValue("DialogVIP0", "充值任意金额可获得VIP1特权。"); }
		}
		public static string DialogNoOpenRecharge {
			get { return RetrueValue("DialogNoOpenRecharge", "暂未开放充值！"); }
		}
		public static string DialogNoOpenShare {
			get { return RetrueValue("DialogNoOpenShare", "暂未开放分享！"); }
		}
		public static string DialogToFastReady {
			get { return RetrueValue("DialogToFastReady", "不要点辣么快啦～服务器君很难受滴～"); }
		}
		public static string DialogIsEnterNGScene {
			get { return RetrueValue("DialogIsEnterNGScene", "是否进入新手引导？"); }
		}
		public static string DialogRoomMasterUrge {
			get { return RetrueValue("DialogRoomMasterUrge", "快快准备哦不然踢人喽～"); }
		}
		public static string DialogVIPExclusiveGoods {
			get { return RetrueValue("DialogVIPExclusiveGoods", "购买VIP特权商品，需要先达到该VIP等级。"); }
		}
		
		//Format
		public static string LabelMyInvitor {
			get { return RetrueValue("LabelMyInvitor", "邀请人：{0}"); }
		}
		
		/// <summary>
		/// Each read picks a random tip from ArrayOnEnterTips and passes it through ShieldString,
		/// so consecutive reads can return different or repeated tips.
		/// </summary>
		public static string AutoOnEnterTips { 
			get { 
				string[] s1 = ArrayOnEnterTips;
				int index = GetRandom(s1.Length);
				string tips = MomoUtility.ShieldString(s1[index]);
				return tips;
			}
		}
		/// <summary>
		/// Builds a generated name from the first-, second- and third-part lists, always starting
		/// with a first part.
		/// </summary>
		public static string AutoPlayerName() {
			string playerName = RandomFirstName();
			// With integers, Random.Range(1, 3) returns 1 or 2, so isDouble % 2 == 1 exactly when
			// isDouble is 1, about half the time. The outcomes are about 25% first+second, 25%
			// first+second+third and 50% first+third, so every generated name has two or three
			// parts.
			int isDouble = Random.Range(1, 3);
			if (1 == isDouble % 2) //是双名
			{
				playerName += RandomSecondName();
				// Same coin flip again: 1 appends a third part, 2 stops at two parts.
				int isThree = Random.Range(1, 3);
				if (1 == isThree % 2)
				{
					playerName += RandomThirdName();
				}
			}
			else
			{
				// The other half of the time the second part is skipped and the third part follows
				// the first directly.
				playerName += RandomThirdName();
			}
			return playerName;
		}
		public static string OtherPlayerIdAnonymous {
			get {
				// Calls GetMessage directly instead of RetrueValue, so no ShieldString is applied.
				// The name of the current RuntimePlatform value is appended, so the fallback on
				// Android gives "_anonymous_playerAndroid". An empty table entry falls back like a
				// missing one.
				string key = GetMessage("OtherPlayerIdAnonymous");
				if(!string.IsNullOrEmpty(key))
					return key+Application.platform;
				else
					return "_anonymous_player" + Application.platform;
			}
		}
		public static string OtherPlayerNameDebug {
			get {
				// Same pattern as OtherPlayerIdAnonymous, with its own key and fallback prefix.
				string key = GetMessage("OtherPlayerNameDebug");
				if(!string.IsNullOrEmpty(key))
					return key+Application.platform;
				else
					return "Unity_Player" + Application.platform;
			}
		}
		
		/// <summary>
		/// The Share* texts use the usual RetrueValue fallback; ShareContentInvite carries one {0}
		/// placeholder.
		/// </summary>
		public static string ShareTitleInvite { get { return RetrueValue("ShareTitleInvite", "好友邀请"); } }
		public static string ShareTitleUnlockMap { get { return RetrueValue("ShareTitleUnlockMap", "解锁新地图"); } }
		public static string ShareGameName { get { return RetrueValue("ShareGameName", "天天暴走"); } }
		public static string ShareUrl { get { return RetrueValue("ShareUrl", "http://share.example/"); } }
		public static string ShareContentInvite { get { return RetrueValue("ShareContentInvite", "我在天天暴走为你准备了一份礼物，注册之后输入我的邀请码{0}，就可以得到啦！我在天天暴走等你，不见不散哦！"); } }
		public static string ShareUnlockMap { get { return RetrueValue("ShareUnlockMap", "我刚刚在天天暴走解锁了一张新地图，快来和我体验一下热乎乎的新图吧！"); } }
		public static string ShareEndGame { get { return RetrueValue("ShareEndGame", "我刚刚和基友在天天暴走大战了三百回合，你也快来一起吧！"); } }
		
		public static string[] ArrayCharacterNames {
			get {
				// Returns a new array on each read: ToArray copies the table list, and the
				// fallback initializer builds a fresh array. Callers may modify the result without
				// touching the table or later reads. Entries from this and the other Array*
				// properties skip ShieldString.
				List<string> result = GetMessageArray("ArrayCharacterNames");
				if(null!=result)
					return result.ToArray();
				// Used only when the table has no ArrayCharacterNames key; a key that is present
				// always has at least one name.
				string[] s1 = 
				{
					"金大爷", "王尼玛", "王尼美", "兔兔", "唐马儒", "暴走甜心", "尼玛-78","FFF"
				};
				return s1;
			}
		}
		public static string[] ArrayOnePlayerInRoom {
			get {
				List<string> result = GetMessageArray("ArrayOnePlayerInRoom");
				if(null!=result)
					return result.ToArray();
				string[] s1 = 
				{
					"如果长时间没玩家加入，请退出房间重试……",
					"等待其他玩家加入……",
					"游戏必须有三名玩家参加……"
				};
				return s1;
			}
		}
		public static string[] ArrayTwoPlayerInRoom {
			get {
				List<string> result = GetMessageArray("ArrayTwoPlayerInRoom");
				if(null!=result)
					return result.ToArray();
				string[] s1 = 
				{
					"等待其他玩家加入……",
					"游戏必须有三名玩家参加……"
				};
				return s1;
			}
		}
		public static string[] ArrayThreePlayerInRoom {
			get {
				List<string> result = GetMessageArray("ArrayThreePlayerInRoom");
				if(null!=result)
					return result.ToArray();
				// The trailing comma after the second element is allowed in an array initializer
				// and adds no entry, so this default has two strings.
				string[] s1 = 
				{
					"房主可开始三人游戏……",
					"等待其他玩家加入……",
				};
				return s1;
			}
		}
		
		public static string[] ArrayWorldRankNumber {
			get {
				List<string> result = GetMessageArray("ArrayWorldRankNumber");
				if(null!=result)
					return result.ToArray();
				// The default holds nine entries, but a table list under this key can hold any
				// positive count, so the length of the returned array is not fixed.
				string[] s1 = 
				{
					"作为一个新手，虽然你处于天梯的最底层，但你的未来充满了希望与荣耀，加油！",
					"你已经渡过了最艰难的新手时期，激动人心的旅程才刚刚开始。",
					"虽然你已经是一个熟手了，但是不努力的话，就会被后面的人追上哦。",
					"在众多的玩家中，你已经属于一个优秀的选手了。",
					"你已经跨入了高手的行列，做好迎接更大挑战的觉悟吧！",
					"你的实力非同凡响，但仍然有更上一层楼的余地。",
					"达人级的你，随时都可以俯视脚下的芸芸众生，但在你之上仍然有更强的存在。",
					"所谓大神，也就是指的像你这样的玩家了。再差一点，你就可以登峰造极。",
					"你已经到达了万人之上的最顶点，这是你努力而得来的回报，尽情享受它吧。",
				};
				return s1;
			}
		}
		
		public static string[] ArrayOnEnterTips {
			get {
				List<string> result = GetMessageArray("ArrayOnEnterTips");
				if(null!=result)
					return result.ToArray();
				// With only this one-item default, AutoOnEnterTips always returns the same tip.
				string[] s1 = 
				{
					"在跳跃中再次按跳跃即可使用二段跳。",
				};
				return s1;
			}
		}
		
		public static string[] ArrayWaitingJoiningGame {
			get {
				List<string> result = GetMessageArray("ArrayWaitingJoiningGame");
				if(null!=result)
					return result.ToArray();
				// With only this default, WaitingJoiningGame always returns this one line.
				string[] s1 = 
				{
					"正在坑队友...",
				};
				return s1;
			}
		}
		
		/// <summary>
		/// Each Random*Name helper asks its array method for kind 1 and returns one uniformly
		/// chosen element. The array is rebuilt on every call, so nothing is cached between
		/// generated names.
		/// </summary>
		private static string RandomFirstName() {
			string[] arrayFirstName = ArrayFirstName(1);
			return arrayFirstName[Random.Range(0, arrayFirstName.Length)];
		}
		private static string RandomSecondName() {
			string[] arraySecondName = ArraySecondName(1);
			return arraySecondName[Random.Range(0, arraySecondName.Length)];
		}
		private static string RandomThirdName() {
			string[] arrayThirdName = ArrayThirdName(1);
			return arrayThirdName[Random.Range(0, arrayThirdName.Length)];
		}
		private static string[] ArrayFirstName(int _kind) {
			// _kind is clamped to 1 or 2 and appended to the key. A kind of 1 gives
			// "ArrayFirstName_P1", 0 also gives _P1, and 5 gives "ArrayFirstName_P2".
			// RandomFirstName only requests kind 1.
			_kind = Mathf.Clamp(_kind, 1, 2);
			List<string> result = GetMessageArray("ArrayFirstName_P" + _kind);
			if(null!=result)
				return result.ToArray();
			string[] s1 = {
				"逗逼的"
			};
			return s1;
		}
		/// <summary>
		/// Same clamp-and-key scheme with the ArraySecondName_P prefix; the one-word default
		/// applies when that key is missing.
		/// </summary>
		private static string[] ArraySecondName(int _kind) {
			_kind = Mathf.Clamp(_kind, 1, 2);
			List<string> result = GetMessageArray("ArraySecondName_P" + _kind);
			if(null!=result)
				return result.ToArray();
			string[] s1 = {
				"脑残"
			};
			return s1;
		}
		/// <summary>
		/// Same scheme with the ArrayThirdName_P prefix and its own one-word default.
		/// </summary>
		private static string[] ArrayThirdName(int _kind) {
			_kind = Mathf.Clamp(_kind, 1, 2);
			List<string> result = GetMessageArray("ArrayThirdName_P" + _kind);
			if(null!=result)
				return result.ToArray();
			string[] s1 = {
				"艺哥"
			};
			return s1;
		}
	}
}
