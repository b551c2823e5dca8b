/*
 * Keeps one shared client for the game's backend and turns each backend call into a Unity
 * coroutine. `Instance` builds the client on first use, from loaded settings. The constructor
 * creates the file-named local lists, the request channel and the ad service; reading `Context`
 * along the way creates a persistent GameObject. Each API method builds a `MomoRequest` by name
 * and waits for `Channel.Request` on the caller's MonoBehaviour. It then either hands the result
 * to a callback or broadcasts a Unity message through `SendMonoMessage`. Login, register, refresh
 * and logoff update the shared `CurrentUser`, which other members read for player data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Client.Ad;
using LorvaTo.Ragerun;
using UnityEngine;

namespace LorvaTo.Client
{
    public class MomoClient
    {
        /// <summary>
        /// Nullable cache for `MasterShouldExitRoomWhenPause`: null means not read yet. Once it is
        /// set, later changes to `GlobalConfig` no longer affect it.
        /// </summary>
        private static bool? _MasterShouldExitRoomWhenPause;
        public string ServerErrorMessage;
        #region Settings and Context

        /// <summary>
        /// Built by `Instance` on first access. `SwitchSettings` replaces it in debug builds.
        /// </summary>
        private static MomoClient _SingletonInstance;
        /// <summary>
        /// Static, so it outlives any single client: a client built by `SwitchSettings` reuses the
        /// same component rather than creating a second GameObject.
        /// </summary>
        private static MomoServiceContext _Context; 
        /// <summary>
        /// String flags read by the boolean properties below. A missing key means on for
        /// `isOpenOneDollar` and `isAutoOpenNotice`, but off for `MasterShouldExitRoomWhenPause`.
        /// </summary>
        public Dictionary<string, string> GlobalConfig = new Dictionary<string, string>();
        public bool sdkNeedOnceInfo = true;

        /// <summary>
        /// Internal, so code outside the assembly reaches the client through `Instance`. The local
        /// lists are only created here, not read; `LoadAllDB` reads the items file later.
        /// </summary>
        internal MomoClient(MomoClientSettings settings)
        {
            ClientSettings = settings;
            ItemsDB = new MomoLocalObjectListDB<MomoPlayerItem>("items.dat");
            SkillsDB = new MomoLocalObjectListDB<MomoPlayerSkillLevel>("skills.dat");
            Servers = new MomoLocalObjectListDB<MomoServer>("servers.dat");
            SkinsDB = new Dictionary<string, MomoPlayerCharacterSkin>();
            Items = new List<MomoItem>();
            // The channel receives this client as a back-reference. It has to exist before the
            // `IsLoggedIn` check below reads it.
            Channel = new MomoRequestChannelFactory().CreateRequestChannel(settings, this);
            SendMonoMessageTargets = new List<GameObject>();
            if (Channel.IsLoggedIn)
            {
                // If the channel already reports a logged-in session (for example a remembered
                // user), `CurrentUser` is filled at construction without any request being sent.
                CurrentUser = Channel.GetInitialUserData();
            }

            //初始化广告channel
            var adChannel = CreateAdChannel();
            // Reading `Context` here creates the persistent "MomoClient" GameObject as a side
            // effect the first time any client is constructed.
            AdService = new MomoAdService(Context, adChannel);
        }

        public MomoUser CurrentUser { get; private set; }
        public MomoVersions CurrentVersions { get; internal set; }

        /// <summary>
        /// Recomputed on every read. With no "one" key it is true. With "1" it is true. Any other
        /// value, such as "0" or "true", gives false, because the comparison is an exact string
        /// match.
        /// </summary>
        public bool isOpenOneDollar
        {
            get
            {
                return !GlobalConfig.ContainsKey("one") || GlobalConfig["one"].Equals("1");
            }
        }


        /// <summary>
        /// Same rule as `isOpenOneDollar`, keyed on "not": absent or exactly "1" gives true,
        /// anything else false.
        /// </summary>
        public bool isAutoOpenNotice
        {
            get
            {
                return !GlobalConfig.ContainsKey("not") || GlobalConfig["not"].Equals("1");
            }
        }

        /// <summary>
        /// Reading this static property goes through `Instance`, so it can construct the client.
        /// The value is computed once and cached: if it is read before `GlobalConfig` holds "mse",
        /// false is cached for the rest of the run even if the key arrives later.
        /// </summary>
        public static bool MasterShouldExitRoomWhenPause
        {
            get
            {
                if (!_MasterShouldExitRoomWhenPause.HasValue)
                {
                    if (Instance.GlobalConfig.ContainsKey("mse"))
                    {
                        _MasterShouldExitRoomWhenPause = Instance.GlobalConfig["mse"].Equals("1");
                    }
                    else
                    {
                        _MasterShouldExitRoomWhenPause = false;
                    }
                }
                return _MasterShouldExitRoomWhenPause.Value;
            }
        } 

        /// <summary>
        /// Checks `_SingletonInstance` directly so that asking for the player never constructs a
        /// client. Returns null before any login or after `Logoff`.
        /// </summary>
        public static MomoPlayer CurrentPlayer
        {
            get { return _SingletonInstance != null && Instance.CurrentUser != null ? Instance.CurrentUser.PlayerInfo : null; }
        }

        /// <summary>
        /// False when no client exists yet, when `CurrentVersions` has not been set, or when the
        /// versions say hidden buttons are enabled.
        /// </summary>
        public static bool IsHiddenButtonDisabled
        {
            get
            {
                return _SingletonInstance != null && _SingletonInstance.CurrentVersions != null && _SingletonInstance.CurrentVersions.DisableHiddenButtons;
            }
        }

        public static bool IsTorrovelSplashEnabled { get { return true; } set { } }

        /// <summary>
        /// The private setter limits writes to this class, where `Logoff` is the member that clears
        /// it.
        /// </summary>
        public MomoUser[] Friends { get; private set; }

        /// <summary>
        /// Backed by "items.dat". It is filled by `LoadAllDB` and searched by
        /// `GetImageFromCharacterCode`; until `LoadAllDB` runs, lookups see whatever the list holds
        /// after construction.
        /// </summary>
        public MomoLocalObjectListDB<MomoPlayerItem> ItemsDB { get; private set; }
        public MomoLocalObjectListDB<MomoPlayerSkillLevel> SkillsDB { get; private set; }
        public Dictionary<string, MomoPlayerCharacterSkin> SkinsDB { get; private set; }
        public MomoLocalObjectListDB<MomoServer> Servers { get; private set; }
        /// <summary>
        /// Set through `SelectServer`, which also keeps the `IsSelected` flags in step.
        /// </summary>
        public MomoServer CurrentServer { get; private set; }

        public bool CanAutoLogin { get { return Channel.HasUserRemembered; } }

        public bool IsLoggedIn { get { return Channel.IsLoggedIn; } }

        public MomoClientSettings ClientSettings { get; private set; }

        /// <summary>
        /// GameObjects that receive `SendMonoMessage` broadcasts, managed by `ComponentCallback`.
        /// The list object also serves as the lock for every access to it.
        /// </summary>
        public List<GameObject> SendMonoMessageTargets { get; private set; }

        public List<MomoItem> Items { get; private set; }

        /// <summary>
        /// Every request in this class goes through this channel, which was created with a
        /// reference back to this client.
        /// </summary>
        private IMomoRequestChannel Channel { get; set; }
        public MomoAdService AdService { get; private set; }

        #endregion

        /// <summary>
        /// Lazy construction from `MomoClientSettingsLoader.Load()`. The first read anywhere pays
        /// for creating the local lists, the channels and the persistent GameObject.
        /// </summary>
        public static MomoClient Instance
        {
            get
            {
                if (_SingletonInstance == null)
                {
                    _SingletonInstance = new MomoClient(MomoClientSettingsLoader.Load());
                }
                return _SingletonInstance;
            }
        }

        /// <summary>
        /// The GameObject is marked `DontDestroyOnLoad`, so the `MomoServiceContext` component
        /// survives scene changes. It is created on first access and then reused.
        /// </summary>
        public static MomoServiceContext Context
        {
            get
            {
                if (_Context == null)
                {
                    var clientObject = new GameObject("MomoClient");

                    GameObject.DontDestroyOnLoad(clientObject);

                    _Context = clientObject.AddComponent<MomoServiceContext>();
                }
                return _Context;
            }
        }


        /// <summary>
        /// The ad channel uses its own settings and gets null instead of a client, so it carries no
        /// reference back to this client.
        /// </summary>
        private static IMomoRequestChannel CreateAdChannel()
        {
            var adSettings = MomoClientSettingsLoader.LoadAdChannelSettings();
            var factory = new MomoRequestChannelFactory();
            var channel = factory.CreateRequestChannel(adSettings, null);
            return channel;
        }



        /// <summary>
        /// Only acts in debug builds, where it replaces the singleton with one built from `Load2()`
        /// settings. The old instance's user, lists and server selection are not carried over. The
        /// static `_Context` and the cached pause flag are kept.
        /// </summary>
        public static void SwitchSettings()
        {
            if (Debug.isDebugBuild)
            {
                _SingletonInstance = new MomoClient(MomoClientSettingsLoader.Load2());
            }
        }

        #region Preparations and callbacks
        public void ApplicationStartup()
        {
            // `AdService` decides what counts as a first startup; on later startups nothing is
            // queued.
            if (AdService.IsFirstStartup)
            {
                AdService.QueueRequest(new MomoRequest(MomoAdRequestNames.Activation, null));
            }
        }

        public void UserRegistered()
        {
            // These hooks only queue a named ad request with no payload; they do not wait for or
            // report a result.
            AdService.QueueRequest(new MomoRequest(MomoAdRequestNames.Register, null));
        }

        public void RoleCreated()
        {
            AdService.QueueRequest(new MomoRequest(MomoAdRequestNames.CreateRole, null));
        }

        public void RoleReachedLevel()
        {
            AdService.QueueRequest(new MomoRequest(MomoAdRequestNames.ReachLevel, null));
        }

        public static void Paid(int amount)
        {
        }

        public void SelectServer(MomoServer server)
        {
            // Clears the old server's flag first, so at most one server selected through this
            // method is marked. A null `server` throws when `server.Id` is read, after the old
            // flag has already been cleared.
            if (CurrentServer != null)
            {
                CurrentServer.IsSelected = false;
            }
            // The channel gets the id as a string and the settings get the host address. Both must
            // change together so that later requests go to the chosen server.
            Channel.CurrentServerId = server.Id.ToString();
            ClientSettings.ServerAddress = server.HostAddress;
            CurrentServer = server;
            CurrentServer.IsSelected = true;
        }

        //load item info
        public void LoadAllDB()
        {
            // Only the items file is read here; the skills and servers lists are left as
            // constructed.
            ItemsDB.ReadFromFile();
        }

        public static string GetImageFromCharacterCode(string character)
        {
            // Goes through `Instance`, so a call made before any client exists constructs one.
            IList<MomoPlayerItem> allList = Instance.ItemsDB.GetAllItems();
            // Linear scan where the first entry whose `Code` matches wins. Returns null when
            // nothing matches, including when `LoadAllDB` has not run.
            for (var i = 0; i < allList.Count; i++)
            {
                if (allList[i].Code.Equals(character))
                {
                    return allList[i].Image;
                }
            }
            return null;
        }
        #endregion

        public string ReturnErrorMessage(MomoRequestResult result)
        {
            // Falls back to the unknown-error text when either the result or its `ResultObject` is
            // null. Any other `ResultObject` is turned into text, whether or not the request
            // succeeded.
            string msg = GUIMessages.NounUnknowError;
            if (result != null && result.ResultObject != null)
            {
                msg =result.ResultObject.ToString();
            }  
            return msg;
        }



        #region Client APIs

        /// <summary>
        /// Callback pattern shared by many methods below. The request coroutine runs on `component`
        /// and this coroutine waits for it. The callback then gets the result, success or not. With
        /// a null callback the request is still sent and the result is dropped.
        /// </summary>
        public IEnumerator CheckInvitatioCode(MonoBehaviour component, string _code, MomoClientCallBack _cb)
        {
            var request = new MomoRequest("InvitatioCode", _code);
            var result = new MomoRequestResult();
            // Because the work runs on `component`, Unity stops it if that object is destroyed or
            // deactivated first, and the callback is then never called.
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        /// <summary>
        /// Message pattern shared by many methods below. After the request finishes, the outcome is
        /// broadcast as a Unity message named after a `MomoClientMessages` member instead of being
        /// passed to a callback.
        /// </summary>
        public IEnumerator QueryVersion(MonoBehaviour component)
        {
            var request = new MomoRequest("QueryVersion");
            var result = new MomoRequestResult();
            yield return component.StartCoroutine(Channel.Request(request, result));
            // Registers the caller's GameObject only for this synchronous block. The message
            // reaches the caller and any other registered object, and `Dispose` unregisters it
            // even if a receiver throws.
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    // On success only the text form of `ResultObject` is sent. On failure the
                    // whole result is sent, so receivers can inspect it.
                    SendMonoMessage(MomoClientMessages.OnMomoQueriedVersion, result.ResultObject.ToString());
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoQueryVersionFailed, result);
                }
            }
        }
        
        /// <summary>
        /// Hands back the raw result; the `Servers` list and `CurrentServer` are not updated here.
        /// </summary>
        public IEnumerator QueryServers(MonoBehaviour component, MomoClientCallBack _cb)
        {
            var request = new MomoRequest("QueryServers");
            var result = new MomoRequestResult();
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator PrepareChannel(MonoBehaviour component, bool resetProgress)
        {
            var result = new MomoRequestResult();
            // With `resetProgress` set, the channel's preparation progress is reset before
            // `Prepare` runs again. Otherwise `Prepare` starts from whatever progress the channel
            // keeps.
            if (resetProgress)
            {
                Channel.ResetPreparationProgress();
            }
            yield return component.StartCoroutine(Channel.Prepare(component, result));
            using (new ComponentCallback(this, component))
            {
                // Success is judged by the channel's `IsPrepared` state, not by `result`. `result`
                // is only forwarded on failure.
                if (Channel.IsPrepared)
                {
                    SendMonoMessage(MomoClientMessages.OnChannelPrepared);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnChannelPreparationFailed, result);
                }
            }
        }

        public IEnumerator RefreshCurrentUser(MonoBehaviour component)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("Refresh");
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    // Uses `as`: if `ResultObject` is not a `MomoUser`, `CurrentUser` becomes null
                    // and the success message carries null.
                    var user = result.ResultObject as MomoUser;
                    CurrentUser = user;
                    SendMonoMessage(MomoClientMessages.OnMomoRefreshedUser, user);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoRefreshFailed, result);
                }
            }
        }

        public IEnumerator QuickStartRegister(MonoBehaviour component, string playerName)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("QuickStart", playerName);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    // The logging-out flag is cleared before the new user is stored. Register and
                    // both login methods do the same.
                    GameSettings.isLogouting = false;
                    // Direct cast: a `ResultObject` of another type throws `InvalidCastException`
                    // here, inside the using block, so no message is sent.
                    CurrentUser = (MomoUser)result.ResultObject;
                    SendMonoMessage(MomoClientMessages.OnMomoQuickStartRegisterd);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoQuickStartRegistrationFailed, result);
                }
            }
        }

        /// <summary>
        /// Sends "GetSginList" with no arguments and hands the result to the callback unchanged.
        /// </summary>
        public IEnumerator GetSginList(MonoBehaviour component,MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetSginList");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator GetDaySgin(MonoBehaviour component, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetDaySgin");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator Register(MonoBehaviour component, int type, string session, string uid, string authkey)
        {
            var result = new MomoRequestResult();
            // The four values go into the request in this order; reordering them changes what the
            // request carries.
            var request = new MomoRequest("Register", type, session, uid, authkey);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    GameSettings.isLogouting = false;
                    // As in `QuickStartRegister`, a wrong result type throws on this cast and the
                    // registered message is not sent.
                    CurrentUser = (MomoUser)result.ResultObject;
                    SendMonoMessage(MomoClientMessages.OnMomoRegistered);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoRegistrationFailed, result);
                }
            }
        }

		public IEnumerator CheckRole(MonoBehaviour component, MomoClientCallBack _cb)
		{
			var result = new MomoRequestResult();
			// Role checks and role creation only report through the callback; `CurrentUser` is not
			// touched here.
			var request = new MomoRequest("CheckRole");
			yield return component.StartCoroutine(Channel.Request(request, result));
			if (_cb != null)
			{
				_cb(result);
			}
		}

		public IEnumerator CreatRole(MonoBehaviour component, string _name, MomoClientCallBack _cb)
		{
			var result = new MomoRequestResult();
			var request = new MomoRequest("CreatRole", _name);
			yield return component.StartCoroutine(Channel.Request(request, result));
			if (_cb != null)
			{
				_cb(result);
			}
		}

        //获取用户详细 自己
        public IEnumerator GetUserDetails(MonoBehaviour component, string user_id)
        {
            // Asks for "GetUser" with the given id and broadcasts the result as a `MomoPlayer`
            // (null if the type differs). `CurrentUser` is not updated with it.
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetUser", user_id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    var player = result.ResultObject as MomoPlayer;
                    SendMonoMessage(MomoClientMessages.OnMomoGotUserDetail, player);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetUserDetailFailed, result);
                }
            }
        }

        //获取用户详细  他人
        public IEnumerator GetAnyUserDetails(MonoBehaviour component, string user_id, MomoClientCallBack _cb)
        {
            // Sends "GetAnyUser" and leaves interpretation of the result to the callback.
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetAnyUser", user_id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        //第三方登陆
        public IEnumerator Login3P(MonoBehaviour component, int type, string session, string userid, string username, string channelId, string productCode)
        {
            // Uses the same "Login" request name as `Login`, but with channel and product values
            // in place of a password. The two differ only in what follows the username.
            var result = new MomoRequestResult(); 
            var request = new MomoRequest("Login", type, session, userid, username, channelId, productCode);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    GameSettings.isLogouting = false;
                    var user = result.ResultObject as MomoUser;
                    CurrentUser = user;
                    // `CurrentUser` is replaced before the message goes out, so receivers handling
                    // the logged-in message already see the new user.
                    SendMonoMessage(MomoClientMessages.OnMomoLoggedIn, user); //通知场景进入游戏
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoLoginFailed, result);
                }
            }
        }

        //账号登陆
        public IEnumerator Login(MonoBehaviour component, int type, string session, string userid, string username, string password)
        {
            // Password login. It shares the success and failure messages with `Login3P`, so
            // receivers cannot tell which call produced them.
            var result = new MomoRequestResult();
            var request = new MomoRequest("Login", type, session, userid, username, password);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    GameSettings.isLogouting = false;
                    var user = result.ResultObject as MomoUser;
                    CurrentUser = user;
                    SendMonoMessage(MomoClientMessages.OnMomoLoggedIn, user); //通知场景进入游戏
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoLoginFailed, result);
                }
            }
        }

        public IEnumerator Logoff(MonoBehaviour component)
        {
            // No message or callback is produced. On success the user and friends are cleared; on
            // failure `CurrentUser` stays as it was.
            var result = new MomoRequestResult();
            var request = new MomoRequest("Logoff");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (result.IsSuccessful)
            {
                CurrentUser = null;
                Friends = null;
            }
        }

        public IEnumerator GetPlayerInfosRobots(MonoBehaviour component, string[] ids, string mapid)
        {
            var result = new MomoRequestResult();
            // The same request as `GetPlayerInfos` except that the trailing flag is false instead
            // of true.
            var request = new MomoRequest("GetPlayerInfos", ids, mapid, false);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    var data = result.ResultObject as IList<MomoPlayerInfo>;
                    // Both player-info methods use the same messages, so a receiver cannot tell
                    // which call answered.
                    SendMonoMessage(MomoClientMessages.OnMomoGotPlayerInfos, data);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetPlayerInfoFailed, result);
                }
            }
        }

        public IEnumerator GetPlayerInfos(MonoBehaviour component, string[] ids, string mapid)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetPlayerInfos", ids, mapid,true);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    var data = result.ResultObject as IList<MomoPlayerInfo> ;
                    SendMonoMessage(MomoClientMessages.OnMomoGotPlayerInfos, data);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetPlayerInfoFailed, result);
                }
            }
        }

        #region 成就
        public IEnumerator GetAchieveList(MonoBehaviour component, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // The achievement list is fetched under the request name "GiftAchieve", not a name
            // matching the method.
            var request = new MomoRequest("GiftAchieve");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator GetAchieveReward(MonoBehaviour component, string _id, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("AchieveReward", _id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }
        #endregion

        #region 邮件
        //邮件
        public IEnumerator GetGiftList(MonoBehaviour component)
        {
            // Both the success and failure messages carry the whole result rather than just
            // `ResultObject`.
            var result = new MomoRequestResult();
            var request = new MomoRequest("GiftList");
            yield return component.StartCoroutine(Channel.Request(request, result));

            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetGiftList, result);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetGiftListFailed, result);
                }
            }
        }

        public IEnumerator GetOneGift(MonoBehaviour component, string id)
        {
            MomoRequestResult result = new MomoRequestResult();
            MomoRequest request = new MomoRequest("OneGift", id);
            // Same shape as `GetGiftList`, for one gift id; the whole result is broadcast in
            // either case.
            yield return component.StartCoroutine(Channel.Request(request, result));

            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetOneGift, result);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetOneGiftFailed, result);
                }
            }
        }


        public IEnumerator GetGiftCode(MonoBehaviour component,string code, MomoClientCallBack cb)
        {
            var result = new MomoRequestResult();
            // Redeems a code through the "GiftCode" request; the callback decides what success
            // means.
            var request = new MomoRequest("GiftCode", code);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (cb != null)
            {
                cb(result);
            }
        }

        #endregion

        #region 支付礼包和每日一元
        public IEnumerator OneDollarCode(MonoBehaviour component, string code, MomoClientCallBack cb)
        {
            var result = new MomoRequestResult();
            // Sends "OneDollar" with the code. Whether the feature is shown is decided elsewhere,
            // by `isOpenOneDollar`.
            var request = new MomoRequest("OneDollar", code);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (cb != null)
            {
                cb(result);
            }
        }

        public IEnumerator GetFirstPayGift(MonoBehaviour component, MomoClientCallBack cb)
        {
            var result = new MomoRequestResult();
            // Gift requests in this region take no arguments beyond the code and only report
            // through the callback.
            var request = new MomoRequest("FirstPayGift");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (cb != null)
            {
                cb(result);
            }
        }

        public IEnumerator GetShareGift(MonoBehaviour component, MomoClientCallBack cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("ShareGift");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (cb != null)
            {
                cb(result);
            }
        }

        #endregion 

		#region 新系统 邮件
		public IEnumerator GetMailList(MonoBehaviour component, MomoClientCallBack _cb)
		{
			var result = new MomoRequestResult();
			// Mail methods in this region use the callback pattern; ids are ints here but a string
			// for `DeleteMail`.
			var request = new MomoRequest("Mail");
			yield return component.StartCoroutine(Channel.Request(request, result));
			if (_cb != null)
			{
				_cb(result);
			}
		}

		public IEnumerator GetMailAttachments(MonoBehaviour component,int id, MomoClientCallBack _cb)
		{
			var result = new MomoRequestResult();
			var request = new MomoRequest("MailAttachments", id);
			yield return component.StartCoroutine(Channel.Request(request, result));
			if (_cb != null)
			{
				_cb(result);
			}
		}

		public IEnumerator GetMailAttachmentsAll(MonoBehaviour component, MomoClientCallBack _cb)
		{
			var result = new MomoRequestResult();
			var request = new MomoRequest("MailAttachmentsAll");
			yield return component.StartCoroutine(Channel.Request(request, result));
			if (_cb != null)
			{
				_cb(result);
			}
		}

		public IEnumerator ReadMail(MonoBehaviour component,int id)
		{
			var result = new MomoRequestResult();
			var request = new MomoRequest("MailRead", id);
			// The request starts on `component` without being waited on, so this coroutine ends at
			// once and nothing observes the result.
			component.StartCoroutine(Channel.Request(request, result));
            yield break;

		}

		public IEnumerator DeleteMail(MonoBehaviour component, string id, MomoClientCallBack _cb)
		{
			var result = new MomoRequestResult();
			var request = new MomoRequest("MailDelete", id);
			yield return component.StartCoroutine(Channel.Request(request, result));
			if (_cb != null)
			{
				_cb(result);
			}
		}

		public IEnumerator SendGMMail(MonoBehaviour component, string types, string content, MomoClientCallBack _cb)
		{
			var result = new MomoRequestResult();
			// Both strings are forwarded as given, types first and then content.
			var request = new MomoRequest("SendGMMail", types, content);
			yield return component.StartCoroutine(Channel.Request(request, result));
			if (_cb != null)
			{
				_cb(result);
			}
		}
		#endregion

        public IEnumerator BuyOneMap(MonoBehaviour component, string id, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // Sends "BuyOneMap" with the map id; local player data is not changed here.
            var request = new MomoRequest("BuyOneMap", id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        #region 好友申请
        public IEnumerator GetFriendsList(MonoBehaviour component, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // The friend methods below only wrap a named request; the `Friends` property is not
            // filled by them.
            var request = new MomoRequest("GetFriendsList");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator GetBlackList(MonoBehaviour component, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetBlackList");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator DeleteFriend(MonoBehaviour component, string id, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("DeleteFriend", id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator BlackFriend(MonoBehaviour component, string id, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("BlackFriend", id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator ApplyFriend(MonoBehaviour component, string id, string _head, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // The second value is forwarded as given, after the target id.
            var request = new MomoRequest("ApplyFriend", id, _head);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator AgreeApplyFriend(MonoBehaviour component, string id, int _op, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // The int `_op` is forwarded as given; this method does not interpret it.
            var request = new MomoRequest("AgreeApplyFriend", id, _op);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator CallBackFriend(MonoBehaviour component, string id, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("CallBackFriend", id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }


        public IEnumerator UseInviteCode(MonoBehaviour component, string _code, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // The request name is "UI"; the code is forwarded unchanged.
            var request = new MomoRequest("UI", _code);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator GetMyInvitationCode(MonoBehaviour component, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // The request name is "MI", sent with no arguments.
            var request = new MomoRequest("MI");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }


        public IEnumerator BlackRemove(MonoBehaviour component, string id, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("BlackRemove", id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        //IOS推送
        public IEnumerator BindToken(MonoBehaviour component,string tonken, MomoClientCallBack _cb)
        {
            // Forwards the token string under "BindToken"; the result goes only to the callback.
            var result = new MomoRequestResult();
            var request = new MomoRequest("BindToken",tonken);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }
        #endregion

        #region 任务 今日任务
        public IEnumerator GetTaskList(MonoBehaviour component, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // Task methods use the callback pattern; the list comes from the request named "Task".
            var request = new MomoRequest("Task");
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator TaskPeck(MonoBehaviour component, int _id, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // Sends "TaskRefresh" with the int id, although the method is named differently.
            var request = new MomoRequest("TaskRefresh", _id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        public IEnumerator GetTaskReward(MonoBehaviour component, string _id, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("TaskReward", _id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }
        #endregion

        #region Game

        public IEnumerator StartGame(MonoBehaviour component, string room, params object[] data)
        {
            var result = new MomoRequestResult();
            // The room and the extra `data` values are handed to the request together with the
            // "StartGame" name.
            var request = new MomoRequest("StartGame", room, data);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    // The success message carries no payload, so receivers learn only that the
                    // start succeeded.
                    SendMonoMessage(MomoClientMessages.OnMomoStartedGame);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoStartGameFailed, result);
                }
            }
        }
        public IEnumerator FinishGame(MonoBehaviour component, string room, params object[] data)
        {
            var result = new MomoRequestResult();
            // Mirrors `StartGame` for "FinishGame", with its own pair of messages.
            var request = new MomoRequest("FinishGame", room, data);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoFinishedGame);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoFinishGameFailed, result);
                }
            }
        }

        public IEnumerator LogEvent(MonoBehaviour component, string name, DateTime time, int count, string value)
        {
            var result = new MomoRequestResult();
            // Name, time, count and value go into the request in that order.
            var request = new MomoRequest("LogEvent", name, time, count, value);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoLoggedEvent);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoLogEventFailed, result);
                }
            }
        }

        public IEnumerator GetGameResult(MonoBehaviour component, string room)
        {
            var result = new MomoRequestResult();
            // This overload and the next share the "GetGameResult" request and messages. This one
            // sends only the room; the next adds rank and player count.
            var request = new MomoRequest("GetGameResult", room);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    // The `as` cast gives null when the type differs, and null is then broadcast
                    // as the result list.
                    var gameResults = result.ResultObject as List<MomoPlayerGameResult>;
                    SendMonoMessage(MomoClientMessages.OnMomoGotGameResult, gameResults);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGotGameResultFailed, result);
                }
            }
        }

        public IEnumerator GetGameResult(MonoBehaviour component, string room, int playerRank, int playersCount)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetGameResult", room, playerRank, playersCount);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    var gameResults = result.ResultObject as List<MomoPlayerGameResult>;
                    SendMonoMessage(MomoClientMessages.OnMomoGotGameResult, gameResults);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGotGameResultFailed, result);
                }
            }
        }
        public IEnumerator GetSingleGameResult(MonoBehaviour component, string room, int rank, GameDifficulty difficulty, int groupPropsCount, int singlePropsCount, int buffPropsCount)
        {
            var result = new MomoRequestResult();
            // The difficulty and the three prop counts are forwarded in the order the parameters
            // list them.
            var request = new MomoRequest("SingleGameResult", room, rank, difficulty, groupPropsCount, singlePropsCount, buffPropsCount);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    var gameResults = result.ResultObject as MomoPlayerGameResult;
                    // Local coins and skill points are copied from the result only when its role
                    // id matches the current player. The message is sent in both cases.
                    if (gameResults.RoleId.Equals(CurrentUser.PlayerInfo.Id))
                    {
                        CurrentUser.PlayerInfo.Coins = gameResults.CoinsAfterGame;
                        CurrentUser.PlayerInfo.SkillPoints = gameResults.SkillPointsAfterGame;
                    }
                    SendMonoMessage(MomoClientMessages.OnMomoGotSingleGameResult, gameResults);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetSingleGameResultFailed, result);
                }
            }
        }

        #endregion

        #endregion


        #region Player APIs

        public IEnumerator UpgradeSkill(MonoBehaviour component, MomoPlayerSkillUpgradeType paymentType, int skillId)
        {
            var result = new MomoRequestResult();
            // The payment type comes before the skill id in the request.
            var request = new MomoRequest("UpgradeSkill", paymentType, skillId);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    var nextLevel = result.ResultObject as MomoPlayerSkillLevel;
                    // A successful call with no skill level leaves the player unchanged and sets
                    // the result's response to `InternalError`. The upgraded message is still
                    // sent, carrying null.
                    if (nextLevel != null)
                    {
                        // The player applies the returned level itself, so the local skill state
                        // follows the server's answer and not a local guess.
                        CurrentUser.PlayerInfo.UpgradeToNewSkillLevel(nextLevel);
                    }
                    else
                    {
                        result.ServerResponse = MomoServerResponseType.InternalError;
                    }
                    SendMonoMessage(MomoClientMessages.OnMomoUpgradedSkill, nextLevel);
                }
                else
                {
                    // Only the failure path forwards the result object.
                    SendMonoMessage(MomoClientMessages.OnMomoUpgradeSkillFailed, result);
                }
            }
        }

        //创建订单
        public IEnumerator NewOrder(MonoBehaviour component, string id, int num,string _type,MomoClientCallBack _cb)
        {
            // Sends "RechangeApply" with id, number and type in that order; order creation is
            // reported only through the callback.
            var result = new MomoRequestResult();
            var request = new MomoRequest("RechangeApply", id, num,_type);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }

        //创建订单结果
        public IEnumerator QueryOrder(MonoBehaviour component, string id, MomoClientCallBack _cb)
        {
            // Looks up an order by id under the request name "RechangeOder".
            var result = new MomoRequestResult();
            var request = new MomoRequest("RechangeOder", id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }
      

        public IEnumerator BuyCharacter(MonoBehaviour component, MomoPlayerItemPaymentType paymentType, string itemId,bool needUnlock)
        {
            var result = new MomoRequestResult();
            // `needUnlock` travels as 1 or 0, followed by a fixed 1, so the request carries four
            // values after its name.
            var request = new MomoRequest("BuyCharacter", paymentType, itemId,needUnlock ? 1 : 0,1);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    var payment = result.ResultObject as MomoPlayerItemPaymentInfo;
                    // The success message carries the payment info from the `as` cast, or null if
                    // the type differs.
                    SendMonoMessage(MomoClientMessages.OnMomoBoughtItem, payment);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoBuyItemFailed, result);
                }
            }
        }

        /// <summary>
        /// Unlike `BuyCharacter`, this success message carries no payment info.
        /// </summary>
        public IEnumerator BuySkin(MonoBehaviour component,string code)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("BuySkin", code);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoBoughtItem);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoBuyItemFailed, result);
                }
            }
        }

        public IEnumerator BuyItem(MonoBehaviour component, MomoPlayerItemPaymentType paymentType, string itemId, int number)
        {
            var result = new MomoRequestResult();
            // Shares its messages with `BuyCharacter` and `BuySkin`, so receivers cannot tell
            // which purchase finished.
            var request = new MomoRequest("BuyItem", paymentType, itemId, number);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoBoughtItem);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoBuyItemFailed, result);
                }
            }
        }


        public IEnumerator BuyGameRoomProp(MonoBehaviour component, string itemId, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // Sends "BuyRoomProp" with the item id; the result goes to the callback only.
            var request = new MomoRequest("BuyRoomProp", itemId);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb!=null)
            {

                _cb(result);
            }
        }

        //为别人购买道具
        public IEnumerator BuyGiftPackageToSend(MonoBehaviour component,  string target, string item, MomoClientCallBack _cb)
        {
            // The target comes before the item in the request.
            var result = new MomoRequestResult();
            var request = new MomoRequest("BuyGiftPackageToSend", target, item);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {
                _cb(result);
            }
        }
        //执行操作
        public IEnumerator OnSeleteEnterRoomEffect(MonoBehaviour component, string itemId, MomoClientCallBack _cb)
        {
            var result = new MomoRequestResult();
            // The request name is "SeleteEnterRoomEffect", spelled as in the method name.
            var request = new MomoRequest("SeleteEnterRoomEffect", itemId);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (_cb != null)
            {

                _cb(result);
            }
        }

        public IEnumerator OnCancleSelectedEnterRoomEffect(MonoBehaviour component)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("CancleSelectedEnterRoomEffect");
            // Nothing reads `result` afterwards, so the caller gets no signal of success or
            // failure.
            yield return component.StartCoroutine(Channel.Request(request, result));
        }

        public IEnumerator UpgradeStar(MonoBehaviour component, int id)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("UpgradeStar",id);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    // Direct cast, so a result of another type throws here and no message is sent.
                    SendMonoMessage(MomoClientMessages.OnMomoUpgradeStar, (MomoPlayerCharacterItem)result.ResultObject);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoUpgradeStarFailed, result);
                }
            }

        }

        /// <summary>
        /// Selection is confirmed by a message with no payload; local player data is not changed
        /// here.
        /// </summary>
        public IEnumerator SelectItem(MonoBehaviour component, int itemId)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("SelectItem", itemId);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoSelectedItem);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoSelectItemFailed, result);
                }
            }
        }

        //使用皮肤
        public IEnumerator SeleteSkin(MonoBehaviour component, string code,MomoClientCallBack cb)
        {
            // The method is named `SeleteSkin`, but the request is sent as "SelectSkin".
            var result = new MomoRequestResult();
            var request = new MomoRequest("SelectSkin",code);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (cb!=null)
            {
                cb(result);
            }
        }

        public IEnumerator CancleSelectedSkin(MonoBehaviour component, MomoClientCallBack cb)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("CancleSelectedSkin");
            // Undoes a skin selection; the outcome goes only to the callback.
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (cb != null)
            {
                cb(result);
            }
        }

        #region 排行榜
        public IEnumerator GetWorldRank(MonoBehaviour component,int pageNo)
        {
            var result = new MomoRequestResult();
            // `pageNo` is forwarded unchanged; paging rules are left to the receiver of the rank
            // message.
            var request = new MomoRequest("WorldRank", pageNo);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    var rank = result.ResultObject as MomoWorldRank;              
                    SendMonoMessage(MomoClientMessages.OnMomoGotWorldRank, rank);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetWorldRankFailed, result);
                }
            }
        }
        #endregion

        #region 公告
        public IEnumerator GetNotice(MonoBehaviour component)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("Notice");
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    // The `as` cast gives null when the result is not a list of notices, and null
                    // is then broadcast.
                    var notices = result.ResultObject as IList<MomoNotice>;
                    SendMonoMessage(MomoClientMessages.OnMomoGotNotice, notices);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetNoticeFailed, result);
                }
            }
        }
        #endregion

        public IEnumerator ChangeName(MonoBehaviour component, string _name)
        {
            var result = new MomoRequestResult();
            // The new name is not copied into `CurrentUser` here; receivers of the message must
            // refresh it themselves.
            var request = new MomoRequest("ChangeName",_name);
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoChangeName);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoChangeNameFailed, result);
                }
            }
        }

        public IEnumerator GetDailyHP(MonoBehaviour component)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetDailyHP");
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    // Both HP methods broadcast the whole result on success and on failure.
                    SendMonoMessage(MomoClientMessages.OnMomoGotDailyHP, result);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoGetDailyHPFailed, result);
                }
            }
        }

        public IEnumerator BuyHP(MonoBehaviour component)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("BuyHP");
            yield return component.StartCoroutine(Channel.Request(request, result));
            using (new ComponentCallback(this, component))
            {
                if (result.IsSuccessful)
                {
                    SendMonoMessage(MomoClientMessages.OnMomoBoughtDailyHP, result);
                }
                else
                {
                    SendMonoMessage(MomoClientMessages.OnMomoBuyDailyHPFailed, result);
                }
            }
        }

        public IEnumerator GetPlayerChips(MonoBehaviour component)
        {
            throw new InvalidOperationException();
        }

        #endregion
        #region Misc APIs
        /// <summary>
        /// Not a coroutine: the result is read right after `DirectRequest` returns. The address is
        /// the text form of `ResultObject`, or null on failure.
        /// </summary>
        public string GetChatServerAddress()
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetChatServerUrl");
            Channel.DirectRequest(request, result);
            if (result.IsSuccessful)
            {
                return result.ResultObject.ToString();
            }
            return null;
        }

        #endregion

        #region Social APIs

        public IEnumerator Follow(MonoBehaviour component, string userId)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("Follow", userId);
            // Unlike most methods, no `ComponentCallback` is used. The message goes to whatever
            // objects are registered at that moment, or to every active MonoBehaviour's GameObject
            // when none are.
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (result.IsSuccessful)
            {
                SendMonoMessage(MomoClientMessages.OnMomoFollowedUser);
            }
            else
            {
                SendMonoMessage(MomoClientMessages.OnMomoFollowUserFailed, result);
            }
        }

        public IEnumerator Unfollow(MonoBehaviour component, string userId)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("Unfollow", userId);
            // Same delivery rule as `Follow`; the caller's object receives the message only if it
            // is already registered or nothing is.
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (result.IsSuccessful)
            {
                SendMonoMessage(MomoClientMessages.OnMomoUnfollowedUser);
            }
            else
            {
                SendMonoMessage(MomoClientMessages.OnMomoUnfollowUserFailed, result);
            }
        }

        public IEnumerator GetHistoryBattlePlayers(MonoBehaviour component, int numberOfRecords)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("GetHistoryBattlePlayers", numberOfRecords);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (result.IsSuccessful)
            {
                // The users array is passed on to the relationship step and then broadcast, or
                // null if the type differs.
                var users = result.ResultObject as MomoUser[];
                DetermineUserRelationship(users);
                SendMonoMessage(MomoClientMessages.OnMomoGotHistoryBattlePlayers, users);
            }
            else
            {
                SendMonoMessage(MomoClientMessages.OnMomoGetHistoryBattlePlayersFailed, result);
            }
        }

        public IEnumerator UploadBattleScore(MonoBehaviour component, string roomId, int score)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("UploadBattleScore", roomId, score);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (result.IsSuccessful)
            {
                // After a score upload the returned list also refreshes the current user's ranking
                // fields before the message is sent.
                var users = result.ResultObject as MomoUser[];
                DetermineUserRelationship(users);
                UpdateMyRankingFromList(users);
                SendMonoMessage(MomoClientMessages.OnMomoUploadedBattleScore, users);
            }
            else
            {
                SendMonoMessage(MomoClientMessages.OnMomoUploadBattleScoreFailed, result);
            }
        }


        public IEnumerator SpendCoin(MonoBehaviour component, int amount)
        {
            var result = new MomoRequestResult();
            var request = new MomoRequest("SpendCoin", amount);
            yield return component.StartCoroutine(Channel.Request(request, result));
            if (result.IsSuccessful)
            {
				// Unboxing cast: `ResultObject` must be a boxed int exactly, or this throws. The
				// coin total is replaced, not decremented.
				CurrentUser.Coins = (int)result.ResultObject;
                SendMonoMessage(MomoClientMessages.OnMomoSpendCoin);
            }
            else
            {
                SendMonoMessage(MomoClientMessages.OnMomoSpendCoinFailed, result);
            }
        }

        /// <summary>
        /// Matches by user id and applies every matching entry, so with duplicate entries the last
        /// one wins. Without a current user nothing changes.
        /// </summary>
        void UpdateMyRankingFromList(MomoUser[] users)
        {
            if (CurrentUser != null)
            {
                foreach (MomoUser user in users)
                {
                    if (user.Id.Equals( CurrentUser.Id )) {
                        CurrentUser.UpdateRankingInfo(user.DailyRanking, user.Ranking, user.Score);
                    }
                }
            }
        }

        void DetermineUserRelationship(MomoUser[] users)
        {
            if (CurrentUser != null)
            {
            }
        }

        #endregion

        #region Message SendMonoMessage

        /// <summary>
        /// Used only in `using` blocks. The constructor registers the component's GameObject and
        /// `Dispose` removes it, which scopes delivery to the synchronous part of a call.
        /// </summary>
        private class ComponentCallback : IDisposable
        {
            private MomoClient theClient;
            private MonoBehaviour theComponent;
            public ComponentCallback(MomoClient client, MonoBehaviour component)
            {
                theClient = client;
                theComponent = component;
                theClient.RegisterMessageCallback(theComponent);
            }
            public void Dispose()
            {
                theClient.RemoveMessageCallback(theComponent);
                // The references are cleared after removal so the helper holds nothing once the
                // block ends.
                theClient = null;
                theComponent = null;
            }
        }

        internal void RegisterMessageCallback(MonoBehaviour component)
        {
            // Registration is per GameObject. A second component on the same object adds nothing,
            // and the first removal takes the object off the list.
            lock (SendMonoMessageTargets)
            {
                if (!SendMonoMessageTargets.Contains(component.gameObject))
                {
                    SendMonoMessageTargets.Add(component.gameObject);
                }
            }
        }

        internal void RemoveMessageCallback(MonoBehaviour component)
        {
            lock (SendMonoMessageTargets)
            {
                // Removing an object that was never registered leaves the list unchanged.
                SendMonoMessageTargets.Remove(component.gameObject);
            }
        }

        protected void SendMonoMessage(MomoClientMessages methodString, params object[] parameters)
        {
            ICollection<GameObject> targets;
            // The lock is held while messages are delivered. A receiver on the same thread can
            // re-enter it, because C# `lock` is reentrant.
            lock (SendMonoMessageTargets)
            {
                // When any target is registered, only those objects receive the message; otherwise
                // it falls back to a broadcast.
                if (SendMonoMessageTargets != null && SendMonoMessageTargets.Count > 0)
                {
                    targets = SendMonoMessageTargets;
                }
                else
                {
                    // A set is used so that a GameObject carrying several MonoBehaviours appears
                    // once. `FindObjectsOfType` returns active loaded objects only.
                    targets = new HashSet<GameObject>();
                    var components = (Component[]) UnityEngine.Object.FindObjectsOfType(typeof (MonoBehaviour));
                    for (int i = 0; i < components.Length; i++)
                    {
                        targets.Add(components[i].gameObject);
                    }
                }
                // The Unity method name is the enum member's text, so a receiver method must match
                // that member's name exactly.
                string m = methodString.ToString();
                foreach (var target in targets)
                {
                    // One argument is sent unwrapped. For example, sending a message with `result`
                    // gives receivers a `MomoRequestResult`.
                    if (parameters != null && parameters.Length == 1)
                    {
                        target.SendMessage(m, parameters[0], SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        // Zero or several arguments go out as the array itself. A message sent
                        // with no arguments therefore carries an empty `object[]`.
                        target.SendMessage(m, parameters, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        #endregion
    }
}
