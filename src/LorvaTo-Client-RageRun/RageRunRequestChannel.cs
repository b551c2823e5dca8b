/*
 * Sends named game-server requests through per-name formatters that build BestHTTP GET or POST
 * requests, then waits in a Unity coroutine until the response callback tags the request and
 * passes the outcome to the formatter to fill a MomoRequestResult. A few request names are
 * answered or rewritten locally before any formatter lookup. A four-step Prepare coroutine
 * refreshes the item database when stale, then fetches config, user data and the chat server
 * address, and records how far it got so a later call resumes at the failed step. Login identity
 * and the item DB version persist through ObscuredPrefs: the constructor reads them, and login,
 * token changes, logoff and DB refreshes write them back.
 */
namespace LorvaTo.Client.RageRun
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using BestHTTP;

    using LorvaTo.Client;

    using UnityEngine;

    using CodeStage.AntiCheat.ObscuredTypes;

    public class RageRunRequestChannel : MomoHttpRequestChannel
    {
        /// <summary>
        /// Sentinel for no downloaded item DB; any server version of zero or more compares greater,
        /// so with this value Prepare always downloads (stored -1, server 3: -1 &lt; 3, so
        /// QueryItemDB runs).
        /// </summary>
        private const int DEFAULT_DB_VERSION = -1;
        /// <summary>
        /// Version of the item DB last downloaded, restored from and saved to prefs under the
        /// ItemDBVersion key.
        /// </summary>
        private int ItemDBVersion;

        public RageRunRequestChannel(MomoClientSettings settings, MomoClient client): base(settings, client)
        {
            // Set to the sentinel first so ReadPlayerPref below has a default to overwrite;
            // formatters must exist before any Request call.
            ItemDBVersion = DEFAULT_DB_VERSION;
            this.IsPrepared = false;
            this.InitializeFormatters();
            this.ReadPlayerPref();
            // These HTTPManager settings are static, so the 5-second connect and 10-second request
            // timeouts apply to every BestHTTP request in the process, not only this channel's.
            HTTPManager.ConnectTimeout = new TimeSpan(0, 0,5);
            HTTPManager.RequestTimeout = new TimeSpan(0, 0, 10);
            HTTPManager.Setup();
        }

        private IDictionary<string, IMomoHttpRequestFormatter> Formatters { get; set; }
        public string AccessToken { get; private set; }
        public string CurrentUserId { get; private set; }
        public string CurrentUsername { get; private set; }

        public override MomoUser GetInitialUserData()
        {
            // Returns the identity restored from prefs or set at login; both are null when nothing
            // was remembered or after logoff.
            return new MomoUser(this.CurrentUserId, this.CurrentUsername, null, -1L);
        }

        /// <summary>
        /// The outcome is reported through the caller's result object rather than a return value;
        /// callers run this with StartCoroutine and read the result once it finishes.
        /// </summary>
        public override IEnumerator Request(MomoRequest request, MomoRequestResult result)
        {
            // HandleRequest may answer the request locally, or rewrite a Refresh into a Login in
            // place, so the formatter lookup below uses the possibly rewritten name.
            if (HandleRequest(request, result))
            {
                yield break;
            }

            IMomoHttpRequestFormatter formatter = GetFormatter(request);
            if (formatter == null)
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
                // ServerResponse is set before throwing so the result already shows InternalError
                // when the exception ends the coroutine.
                throw new InvalidOperationException(string.Format(LogErrorUnsupportedRequest, request.RequestName));
            }

            HTTPRequest http = null;
            // Failures while building the URL, parsing the Uri or filling the form are logged and
            // reported as InternalError without sending anything.
            try
            {
                string url = formatter.FormatURL(request);

                Uri uri = new Uri(url);

                // Only POST requests get a body; BuildWWWForm fills it on the HTTPRequest before
                // Send.
                if(formatter.RequestType == MomoHttpRequestType.GET)
                {
                    http = new HTTPRequest(uri, HTTPMethods.Get, RequestCallback);
                }
                else
                {
                    http = new HTTPRequest(uri, HTTPMethods.Post, RequestCallback);
                    formatter.BuildWWWForm(request, http);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Format(LogErrorSubmitWWWRequest, request.RequestName));
                Debug.LogException(ex);
                result.ServerResponse = MomoServerResponseType.InternalError;
                yield break;
            }


            // Preset before sending, so NetworkError is the value left if nothing later overwrites
            // ServerResponse.
            result.ServerResponse = MomoServerResponseType.NetworkError;
            http.Send();

            // Polls once per frame; RequestCallback always sets Tag to a non-null object, so the
            // loop ends only once BestHTTP invokes that callback.
            while (http.Tag == null)
            {
                yield return null;
            }

            try
            {
                // After a Refresh rewrite this records "Login", not the name the caller first
                // used.
                result.RequestName = request.RequestName;
                ParseResults(http, formatter, result);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                result.ServerResponse = MomoServerResponseType.InternalError;
            }
        }

        void RequestCallback(HTTPRequest originalRequest, HTTPResponse response)
        {
            // When the library passes no response, the request itself is stored, so Tag is
            // non-null in every case and ParseResults decides from http.State instead.
            originalRequest.Tag = (object)response ?? originalRequest;
        }

        /// <summary>
        /// Number of Prepare steps already completed; it survives between Prepare calls and is
        /// cleared only by ResetPreparationProgress.
        /// </summary>
        int preparationProgress;
        public override void ResetPreparationProgress()
        {
            this.preparationProgress = 0;
            this.IsPrepared = false;
        }

        public override IEnumerator Prepare(MonoBehaviour component, MomoRequestResult result)
        {
            // Each block increments currentStep and runs only when progress is below it, so steps
            // 1 to 4 (item DB, config, user, chat server) run in order and completed ones are
            // skipped. Example: if GetUser fails, progress stays 2, and the next call starts at
            // step 3.
            int currentStep = 0;

            currentStep++;
            if (this.preparationProgress < currentStep)
            {
                // Captured from a static on the QueryVersion formatter before LoadAllDB runs.
                int serverItemVersion = RageRunQueryVersionFormatter.ItemDBVersion;
                // GetAllData
                this.Client.LoadAllDB();
                bool dbRefreshed = false;
                // Downloads when the cached version is older than the server's, or when the local
                // items DB is empty even though the version matches.
                if (this.ItemDBVersion < serverItemVersion || this.Client.ItemsDB.IsEmpty)
                {
                    MomoRequest queryItemDBRequest = new MomoRequest("QueryItemDB");
                    yield return component.StartCoroutine(this.Request(queryItemDBRequest, result));
                    if (!result.IsSuccessful)
                    {
                        // result keeps the failing response, and progress stays below this step so
                        // the next call retries the download.
                        yield break;
                    }
                    // Takes whatever value the static holds after the download rather than the
                    // copy captured before it.
                    this.ItemDBVersion = RageRunQueryVersionFormatter.ItemDBVersion;
                    dbRefreshed = true;
                }

                // Prefs are written only when a download succeeded, persisting the new version.
                if (dbRefreshed)
                {
                    this.SavePlayerPref();
                }

                this.preparationProgress = currentStep;
            }
            currentStep++;
            if (this.preparationProgress < currentStep)
            {
                MomoRequest configRequest = new MomoRequest("Config");
                yield return component.StartCoroutine(Request(configRequest, result));
                if (!result.IsSuccessful)
                {
                    Debug.LogError("Failed to get config: " + result.ToString());
                    yield break;
                }
                this.preparationProgress = currentStep;
            }

            currentStep++;
            if (this.preparationProgress < currentStep)
            {
                // Needs Client.CurrentUser to be set already; the request carries that user's ID.
                MomoRequest userRequest = new MomoRequest("GetUser", Client.CurrentUser.Id);
                yield return component.StartCoroutine(Request(userRequest, result));
                if (!result.IsSuccessful)
                {
                    Debug.LogError("Failed to get user data: " + result.ToString());
                    yield break;
                }
                this.preparationProgress = currentStep;
            }

            currentStep++;
            if (this.preparationProgress < currentStep)
            {
                // wrap: GetChatServerAddress
                MomoRequest queryServersRequest = new MomoRequest("ChatServer", Client.CurrentUser.PlayerInfo.Id);
                // This request uses the player info ID, not the user ID used by GetUser.
                yield return component.StartCoroutine(Request(queryServersRequest, result));
                if (!result.IsSuccessful)
                {
                    Debug.LogError("Failed to query chat server address: " + result.ToString());
                    yield break;
                }
                this.preparationProgress = currentStep;
            }

            // Reached only when all four steps succeed; any failure exits early and leaves
            // IsPrepared false.
            this.IsPrepared = true;
        }

        /// <summary>
        /// A Finished request had a response (BestHTTP reports any HTTP status as Finished), which
        /// the formatter interprets; both timeout states become NetworkError with a fixed message
        /// string in ResultObject; every other state becomes InternalError.
        /// </summary>
        protected virtual void ParseResults(HTTPRequest http, IMomoHttpRequestFormatter formatter, MomoRequestResult result)
        {
            switch (http.State)
            {
                case HTTPRequestStates.Finished:
                    HTTPResponse response = http.Tag as HTTPResponse;
                    formatter.SetResult(response, result);
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                case HTTPRequestStates.TimedOut:
                    result.ServerResponse = MomoServerResponseType.NetworkError;
                    result.ResultObject = "请求超时";
                    break;
                case HTTPRequestStates.Error:
                case HTTPRequestStates.Aborted:
                default:
                    result.ServerResponse = MomoServerResponseType.InternalError;
                    break;
            }   
        }

        /// <summary>
        /// Ignored when the token is empty or equals the current one, so calling again with the
        /// same token leaves the user ID and name unchanged even if the user object differs.
        /// </summary>
        internal void SetCurrentUser(MomoUser user, string accessToken)
        {
            if(!string.IsNullOrEmpty(accessToken) && !accessToken.Equals(this.AccessToken))
            {
                this.CurrentUserId = user.Id;
                this.CurrentUsername = user.Username;
                this.AccessToken = accessToken;
                this.IsLoggedIn = true;
                this.HasUserRemembered = true;
                this.SavePlayerPref();
            }
            
        }

        /// <summary>
        /// Also copies the token onto the MomoClient.Instance singleton's current user rather than
        /// this.Client, then persists it; empty tokens are ignored.
        /// </summary>
        internal void SetCurrentToken(string _token)
        {
            if (string.IsNullOrEmpty(_token))
                return;
            
            this.AccessToken = _token;

            MomoClient.Instance.CurrentUser.AccessToken = this.AccessToken;

            this.SavePlayerPref();
        }



        /// <summary>
        /// Returns null for names with no registered formatter, which Request treats as an
        /// unsupported request.
        /// </summary>
        protected override IMomoHttpRequestFormatter GetFormatter(MomoRequest request)
        {
            if (Formatters.ContainsKey(request.RequestName))
            {
                return Formatters[request.RequestName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Logoff is answered locally with success and no network call. Refresh is not marked
        /// handled: it mutates the caller's request into a Login with fixed parameters, so Request
        /// continues with the Login formatter.
        /// </summary>
        protected override bool HandleRequest(MomoRequest request, MomoRequestResult result)
        {
            bool handled = false;

            if ("Logoff".Equals(request.RequestName))
            {
                this.LogoffCurrentUser();
                result.ServerResponse = MomoServerResponseType.Successful;
                handled = true;
            }

            if ("Refresh".Equals(request.RequestName))
            {
                request.RequestName = "Login";
                request.Parameters = new object[] { 4, string.Empty, string.Empty, string.Empty, string.Empty };
            }

            return handled;
        }

        /// <summary>
        /// Unlike HandleRequest, this answers GetChatServerUrl without sending anything:
        /// ResultObject becomes the URL the chat formatter builds. Refresh is not rewritten here.
        /// </summary>
        protected override bool HandleDirectRequest(MomoRequest request, MomoRequestResult result)
        {
            bool handled = false;

            if ("Logoff".Equals(request.RequestName))
            {
                this.LogoffCurrentUser();
                result.ServerResponse = MomoServerResponseType.Successful;
                handled = true;
            }

            if ("GetChatServerUrl".Equals(request.RequestName))
            {
                IMomoHttpRequestFormatter formatter = this.GetFormatter(request);
                result.ResultObject = formatter.FormatURL(request);
                result.ServerResponse = MomoServerResponseType.Successful;
                handled = true;
            }

            return handled;
        }

        /// <summary>
        /// Formatters of type RageRunRequestFormatter that set NeedParseHttpError receive the raw
        /// WWW response, including error responses; all others get the base class handling.
        /// </summary>
        protected override void ParseResults(WWW responseObject, IMomoHttpRequestFormatter formatter, MomoRequestResult result)
        {
            RageRunRequestFormatter rageRunFormatter = formatter as RageRunRequestFormatter;
            if (rageRunFormatter != null && rageRunFormatter.NeedParseHttpError)
            {
                formatter.SetResult(responseObject, result);
            }
            else
            {
                base.ParseResults(responseObject, formatter, result);
            }
        }

        /// <summary>
        /// Clears identity and flags, empties the items DB and resets the version to the sentinel
        /// so the next Prepare downloads the DB again; with AccessToken null, SavePlayerPref
        /// deletes the stored login keys.
        /// </summary>
        protected virtual void LogoffCurrentUser()
        {
            this.AccessToken = null;
            this.CurrentUserId = null;
            this.CurrentUsername = null;
            this.IsLoggedIn = false;
            this.HasUserRemembered = false;
            this.IsPrepared = false;
            this.Client.ItemsDB.Clear();
            this.ItemDBVersion = DEFAULT_DB_VERSION;
            this.SavePlayerPref();
        }

        /// <summary>
        /// Keys must match RequestName exactly (default case-sensitive comparer); Dictionary.Add
        /// throws on a duplicate key, so each name can be registered once. Each formatter receives
        /// this channel.
        /// </summary>
        protected void InitializeFormatters()
        {
            this.Formatters = new Dictionary<string, IMomoHttpRequestFormatter>();

            // Login
            this.Formatters.Add("Login", new RageRunLoginRequestFormatter(this));
            this.Formatters.Add("QuickStart", new RageRunQuickStartRequestFormatter(this));
            this.Formatters.Add("Register", new RageRunRegisterFormatter(this));

            this.Formatters.Add("CheckRole", new RageRunCheckRoleFormatter(this));
            this.Formatters.Add("CreatRole", new RageRunCreatRoleFormatter(this));
            this.Formatters.Add("GetUser", new RageRunGetUserRequestFormatter(this));

            this.Formatters.Add("GetAnyUser", new RageRunGetAnyUserRequestFormatter(this));
            this.Formatters.Add("GetPlayerInfos", new RageRunGetPlayerInfosRequestFormatter(this));

            this.Formatters.Add("StartGame", new RageRunStartGameRequestFormatter(this));
            this.Formatters.Add("FinishGame", new RageRunFinishGameRequestFormatter(this));

            this.Formatters.Add("GetGameResult", new RageRunGetGameResultRequestFormatter(this));

            this.Formatters.Add("UpgradeSkill", new RageRunupGradeskillFormatter(this));

            this.Formatters.Add("RechangeApply", new RageRunGetRechangeOderRequestFormatter(this));
            this.Formatters.Add("RechangeOder", new RageRunCheckRechangeOderRequestFormatter(this));


            this.Formatters.Add("BuyCharacter", new RageRunBuyCharacterRequestFormatter(this));
            this.Formatters.Add("BuyItem", new RageRunBuyItemsRequestFormatter(this));
            this.Formatters.Add("BuySkin", new RageRunBuySkinRequestFormatter(this));
            this.Formatters.Add("BuyRoomProp", new RageRunBuyGameRoomPropRequestFormatter(this));
            this.Formatters.Add("BuyGiftPackageToSend", new RageRunBuyGiftPackageToSendRequestFormatter(this));

            this.Formatters.Add("SelectItem", new RageRunPersonalizeRequestFormatter(this));
            this.Formatters.Add("SelectSkin", new RageRunSeleteSkinRequestFormatter(this));
            this.Formatters.Add("CancleSelectedSkin", new RageRunCancleSelectedSkinRequestFormatter(this));

            this.Formatters.Add("NewOrder", new RageRunNewOrderRequestFormatter(this));

            this.Formatters.Add("WorldRank", new RageRunWorldRankFormatter(this));

            this.Formatters.Add("SingleGameResult", new RageRunSingleGameResultRequestFormatter(this));

            this.Formatters.Add("Notice", new RageRunNoticeRequestFormatter(this));

            this.Formatters.Add("GetChips", new RageRunGetChipsRequestFormatter(this));

            this.Formatters.Add("Mail", new RageRunGetMailResultRequestFormatter(this));
            this.Formatters.Add("MailAttachments", new RageRunGetMailAttachmentsResultRequestFormatter(this));
            this.Formatters.Add("MailAttachmentsAll", new RageRunGetMailAttachmentsAllResultRequestFormatter(this));
            this.Formatters.Add("MailRead", new RageRunReadMailResultRequestFormatter(this));
            this.Formatters.Add("MailDelete", new RageRunDeleteMailResultRequestFormatter(this));
            this.Formatters.Add("SendGMMail", new RageRunSendGMMailResultRequestFormatter(this));

            // map select , Effect
            this.Formatters.Add("BuyOneMap", new RageRunGetMapResultRequestFormatter(this));

            this.Formatters.Add("InvitatioCode", new RageRunInvitationCodeFormatter(this));

            this.Formatters.Add("SeleteEnterRoomEffect", new RageRunSeleteEffectRequestFormatter(this));
            this.Formatters.Add("CancleSelectedEnterRoomEffect", new RageRunCancleSelectedEffectRequestFormatter(this));


            // 每日签到
            this.Formatters.Add("GetSginList", new RageRunSginResultRequestFormatter(this));
            this.Formatters.Add("GetDaySgin", new RageRunDaySginResultRequestFormatter(this));

            // Friend
            this.Formatters.Add("GetFriendsList", new RageRunGetFriendListRequestFormatter(this));
            this.Formatters.Add("GetBlackList", new RageRunGetBlackListRequestFormatter(this));
            this.Formatters.Add("DeleteFriend", new RageRunDeleteFriendRequestFormatter(this));
            this.Formatters.Add("BlackFriend", new RageRunBlackFriendRequestFormatter(this));
            this.Formatters.Add("BlackRemove", new RageRunBlackRemoveRequestFormatter(this));
            this.Formatters.Add("ApplyFriend", new RageRunApplyFriendRequestFormatter(this));
            this.Formatters.Add("AgreeApplyFriend", new RageRunAgreeApplyFriendRequestFormatter(this));
            this.Formatters.Add("CallBackFriend", new RageRunCallBackFriendRequestFormatter(this));

            // Invite code
            this.Formatters.Add("UI", new RageRunUseInviteCodeRequestFormatter(this));
            this.Formatters.Add("MI", new RageRunCheckInvitationRequestFormatter(this));

            // bind token 
            this.Formatters.Add("BindToken", new RageRunBindTokenRequestFormatter(this));

            // Task
            this.Formatters.Add("Task", new RageRunTaskResultRequestFormatter(this));
            this.Formatters.Add("TaskRefresh", new RageRunTaskGiftPackageResultRequestFormatter(this));
            this.Formatters.Add("TaskReward", new RageRunTaskRewardResultRequestFormatter(this));

            // Archieve
            this.Formatters.Add("GiftAchieve", new RageRunGetAchieveRequestFormatter(this));
            this.Formatters.Add("AchieveReward", new RageRunGetAchieveRewardRequestFormatter(this));

            // Gifts: Get Gift list , for display, Get one gift , for click. Get Gift by giftCode
            this.Formatters.Add("GiftList", new RageRunGetGiftListResultRequestFormatter(this));
            this.Formatters.Add("OneGift", new RageRunGetOneGiftResultRequestFormatter(this));
            
            this.Formatters.Add("GiftCode", new RageRunGiftCodeResultRequestFormatter(this));

            // One dollar gift
            this.Formatters.Add("OneDollar", new RageRunOneDollarResultRequestFormatter(this));

            // FirstPayGift
            this.Formatters.Add("FirstPayGift", new RageRunFirstPayRequestFormatter(this));

            // Share
            this.Formatters.Add("ShareGift", new RageRunGiftShareResultRequestFormatter(this));

            // ChangeName
            this.Formatters.Add("ChangeName", new RageRunChangeNameResultRequestFormatter(this));


            this.Formatters.Add("QueryVersion", new RageRunQueryVersionFormatter(this));
            this.Formatters.Add("QueryServers", new RageRunQueryServersRequestFormatter(this));

            this.Formatters.Add("LogEvent", new RageRunLogEventRequestFormatter(this));

            this.Formatters.Add("GetDailyHP", new RageRunGetDailyHPRequestFormatter(this));
            this.Formatters.Add("GetChatServerUrl", new RageRunChatWSRequestFormatter(this));
            this.Formatters.Add("BuyHP", new RageRunBuyPhysicalPowerRequestFormatter(this));

            this.Formatters.Add("UpgradeStar", new RageRunUpgradeStarRequestFormatter(this));

            // for db download
            this.Formatters.Add("QuerySkillDB", new RageRunQuerySkillDBFormatter(this));
            this.Formatters.Add("QueryItemDB", new RageRunQueryItemDBFormatter(this));

            #region next version 
            this.Formatters.Add("Config", new RageRunConfigRequestFormatter(this));
            this.Formatters.Add("ChatServer", new RageRunGetChatAddressRequestFormatter(this));

            #endregion
        }

        /// <summary>
        /// True only when both the token and the user ID are non-empty; the username is not
        /// checked.
        /// </summary>
        protected virtual bool IsValidUser()
        {
            if (!string.IsNullOrEmpty(this.AccessToken) && !string.IsNullOrEmpty(this.CurrentUserId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A non-null token, even an empty one, writes the server address, token, user ID, name and
        /// server ID; a null token deletes all five. The DB version is written in both cases and
        /// Save flushes everything.
        /// </summary>
        protected void SavePlayerPref()
        {
            if(this.AccessToken != null)
            {
                ObscuredPrefs.SetString(PlayerPrefTokens.ServerAddress, this.Settings.ServerAddress);
                ObscuredPrefs.SetString(PlayerPrefTokens.AccessToken, this.AccessToken);
                ObscuredPrefs.SetString(PlayerPrefTokens.UserId, this.CurrentUserId);
                ObscuredPrefs.SetString(PlayerPrefTokens.UserName, this.CurrentUsername);
                ObscuredPrefs.SetString(PlayerPrefTokens.ServerID, this.CurrentServerId);
            }
            else
            {
                ObscuredPrefs.DeleteKey(PlayerPrefTokens.ServerAddress);
                ObscuredPrefs.DeleteKey(PlayerPrefTokens.AccessToken);
                ObscuredPrefs.DeleteKey(PlayerPrefTokens.UserId);
                ObscuredPrefs.DeleteKey(PlayerPrefTokens.UserName);
                ObscuredPrefs.DeleteKey(PlayerPrefTokens.ServerID);
            }

            ObscuredPrefs.SetInt(PlayerPrefTokens.ItemDBVersion, this.ItemDBVersion);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Server ID falls back to ChannelConstants.DefaultServerId and the DB version to the
        /// sentinel when no pref exists; both are applied whether or not a login is restored.
        /// </summary>
        protected void ReadPlayerPref()
        {
            string serverAddress = null;
            string accessToken = null;
            string currentUserId = null;
            string currentUsername = null;
            string currentServerId = null;

            serverAddress = ObscuredPrefs.GetString(PlayerPrefTokens.ServerAddress);
            accessToken = ObscuredPrefs.GetString(PlayerPrefTokens.AccessToken);
            currentUserId = ObscuredPrefs.GetString(PlayerPrefTokens.UserId);
            currentUsername = ObscuredPrefs.GetString(PlayerPrefTokens.UserName);
            currentServerId = ObscuredPrefs.GetString(PlayerPrefTokens.ServerID, ChannelConstants.DefaultServerId);
            this.ItemDBVersion = ObscuredPrefs.GetInt(PlayerPrefTokens.ItemDBVersion, DEFAULT_DB_VERSION);
            this.CurrentServerId = currentServerId;
            // The saved login is restored only when token, user ID and server address are all
            // non-empty and the saved address matches the current settings; a different server
            // address leaves the channel logged out while keeping the saved DB version.
            if (!string.IsNullOrEmpty(accessToken) &&
                !string.IsNullOrEmpty(currentUserId) &&
                !string.IsNullOrEmpty(serverAddress))
            {
                if(serverAddress.Equals(this.Settings.ServerAddress))
                {
                    this.AccessToken = accessToken;
                    this.CurrentUserId = currentUserId;
                    this.CurrentUsername = currentUsername;
                    
                    // The checks above already ensure a non-empty token and ID, so this test
                    // passes whenever this point is reached.
                    if(this.IsValidUser())
                    {
                        this.HasUserRemembered = true;
                    }
                }
            }
        }
    }
}
