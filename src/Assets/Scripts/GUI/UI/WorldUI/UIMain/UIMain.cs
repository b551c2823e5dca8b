/*
 * Runs the main lobby screen: it shows the player's portrait, VIP and medal, switches between room
 * channels, and fills a scroll list with the rooms for the chosen channel. The list is reloaded
 * when a channel is picked, when the list is dragged past its top, and on a timer; it is paged
 * when dragged towards its bottom. Each request subscribes a handler that removes itself when the
 * data arrives. A one-second Timer also drives the boost badges, the mail check, the reminder dots
 * and a player-details refresh. Static wrappers let other screens reach the live instance, and
 * they do nothing when no instance exists. On awake, the screen binds a push-service token once
 * per player.
 */
using LorvaTo.Client;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LorvaTo.Client.Chat;
using LorvaTo.Ragerun;
using LorvaTo.SDK.SDKHelper;
using LorvaTo.SDK;
using LorvaTo.Server.Configs;

namespace UI
{
    public class UIMain : UIViewController
    {
        private const int MIN_REFESH_TIME = 3;

        private const int BUTTON_LIST_NO_SELECT_LENGTH_BASE = 20;
        private const int BUTTON_LIST_NO_SELECT_LENGTH_ADD = 75;

        /// <summary>
        /// Set in fcAwake and cleared in fcOnDestroy, so every static S* wrapper does nothing while
        /// no lobby exists.
        /// </summary>
        private static UIMain instance;

        /// <summary>
        /// The ordinals index channelButton (Total 0, Score 1, Melee 2, Team 3), so that array
        /// needs at least four labels in this order.
        /// </summary>
        public enum eMatchChannel
        {
            Total,
            Score,
            Melee,
            Team
        }

        /// <summary>
        /// Static, so the chosen channel outlives this object; fcOnEnable uses it to restore the
        /// Melee or Team highlight when the lobby is shown again.
        /// </summary>
        private static eMatchChannel currentChannel;

        public Transform fixListTop;
        public Transform fixListBottom;
        public GameObject baseStretch;

        public UITexture character;
        public UILabel characterName;
        public UISprite vip;
        public UISprite medal;
        public UIScrollList scroll;

        public TweenPosition select;

        [HideInInspector]
        public UIMainRemind remind;
        [SerializeField]
        private GameObject mailRemind;
        [SerializeField]
        private GameObject buttons;
        [SerializeField]
        private GameObject buttons960;

        [SerializeField]
        private UILabel[] channelButton;
        [SerializeField]
        private GameObject[] rise;
        [SerializeField]
        private UISprite[] riseIcon;
        [SerializeField]
        private UILabel[] riseNum;

        [SerializeField]
        private UIFirstRecharge fr;
        [SerializeField]
        private UIMainEnterFunction mef;

        [SerializeField]
        GameObject firstGameObject;

        public UIOnlineGamePasswordInput passwordInput;

        /// <summary>
        /// Stays true until StartWhenAllReady runs, and until then fcOnEnable stops before
        /// restoring the channel.
        /// </summary>
        private bool isFirstInit = true;

        private int lastCreatItem = 0;
        private bool isOpreat = false;
        /// <summary>
        /// True while a refresh request is pending; DragListForRefresh checks it so it does not
        /// start a second request.
        /// </summary>
        private bool isOnRefresh = false;
        /// <summary>
        /// True from RetrieveNextPage until OnGetNextPage, so dragging does not ask for the same
        /// page twice.
        /// </summary>
        private bool isOnNextPage = false;

        /// <summary>
        /// The list for the current channel, picked by SetRoomListForChannle; it stays null until a
        /// channel maps to a room type.
        /// </summary>
        private GameRoomList roomList = null;

        public static void SOnEnterRoomNeedPassword(UICallBack _cb)
        {
            if (instance == null)
            {
                return;
            }

            instance.OnEnterRoomNeedPassword(_cb);
        }

        /// <summary>
        /// Static, so one timer is shared by every lobby instance; EnableAllTimers creates it once
        /// and later only re-enables it.
        /// </summary>
        private static TimeKeeper refreshMap;

        TimeKeeper lobbyRefreshInterval;

        TimeKeeper showRiseInterval;

        TimeKeeper reminderInterval;

        TimeKeeper mailCheckInterval;

        public static GameObject SGetBaseStretch()
        {
            if (instance == null)
            {
                return null;
            }

            return instance.baseStretch;
        }

        public static void SRemindSomething()
        {
            if (instance == null)
            {
                return;
            }

            instance.RemindSomething();
        }
        public static void SOnNewbieRoom()
        {
            if (instance == null)
            {
                return;
            }

            instance.OnNewbieRoom();
        }
        public static void SOnFastEnterGame()
        {
            if (instance == null)
            {
                return;
            }

            instance.OnFastEnterGame();
        }

        /// <summary>
        /// Stored in PlayerPrefs per player id as 1 or 0, so a second account on the same device
        /// binds its own token.
        /// </summary>
        bool IsPushTokenBinded
        {
            get
            {
                return PlayerPrefs.GetInt("BindToken" + MomoClient.CurrentPlayer.Id, 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("BindToken" + MomoClient.CurrentPlayer.Id, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        #region Click_Event

        public void OnTestButton()
        {
            StartCoroutine(MomoClient.Instance.GetAchieveList(this, null));
        }

        public void OnVIPClicked()
        {
            UIManager.SPushViewController("UIPVIP", true);
        }

        public void OnSignClicked()
        {
            UIManager.SPushViewController("UIWSign", false);
        }

        public void OnGetFreeHPClicked()
        {
            UIManager.SPushViewController("UIWGetFreeHP", false);
        }

        public void OnNoticeClicked()
        {
            UIManager.SPushViewController("UIWNotice", false);
        }

        public void OnCharacterClicked()
        {
            UIManager.SPushViewController("UIPCharacter", true);
        }

        public void OnTaskClicked()
        {
            UIManager.SPushViewController("UIPTask", true);
        }

        public void OnFriendClicked()
        {
            UIManager.SPushViewController("UIPFriend", true);
        }

        public void OnMapClicked()
        {
            UIManager.SPushViewController("UIPMapShow", true);
        }

        public void OnHelpClicked()
        {
            UIManager.SPushViewController("UIPHelp", true);
        }

        public void OnRankClicked()
        {
            UIManager.SPushViewController("UIPWorldRank", true);
        }

        public void OnAchieveClicked()
        {
            UIManager.SPushViewController("UIPAchieve", true);
        }

        public void OnShopClicked()
        {
            UIManager.SPushViewController("UIPShop", true);
        }

        public void OnSetClicked()
        {
            UIManager.SPushViewController("UIWSet", false);
        }

        public void OnMailClicked()
        {
            UIManager.SPushViewController("UIPMail", true);
        }

        public void OnSelfInfoClicked()
        {
            UIManager.SPushViewController("UIPPlayerInfo", true);
        }

        public void OnInviteFriends()
        {
            UIManager.SPushViewController("UIPInviteFriends", true);
        }

        /// <summary>
        /// The two checks are independent: a player may both have the reward panel filled and have
        /// the first-pay gift claimed in one click.
        /// </summary>
        public void OnFirstRechargeClicked()
        {
            if (MomoClient.CurrentPlayer.noPay)
            {
                fr.OnInit(ConfigSystem.FirstRechargeReward);
            }
            if (MomoClient.CurrentPlayer.canGetFirstPay)
            {
                OnFirstPayGift();
            }
        }

        private void OnFirstPayGift()
        {
            UILoading.Open();
            StartCoroutine(MomoClient.Instance.GetFirstPayGift(this, OnFirstPayGiftEnd));
        }

        /// <summary>
        /// The first-pay button's visibility is updated before the result is checked, so it follows
        /// alreadyGetFirstPay even when the request fails.
        /// </summary>
        private void OnFirstPayGiftEnd(MomoRequestResult _result)
        {
            UILoading.Close();
            firstGameObject.SetActive(!MomoClient.CurrentPlayer.alreadyGetFirstPay);
            if ((_result != null) && _result.IsSuccessful)
            {
                // A failed cast of ResultObject is caught and logged instead of escaping the
                // callback.
                try
                {
                    MomoPlayerAwardInfo playerData = (MomoPlayerAwardInfo)_result.ResultObject;
                    UIGetSomething.Instance.OpenGetSomething(playerData.GetReward());
                }
                catch
                {
                    DialogWindow.ShowLogError("{Mail} - Result info has some error!");
                }
            }
            else
            {
                DialogWindow.SShowSimpleRequestResult(_result);
            }
        }

        public void OnScoreChannelCliecked()
        {
            DialogWindow.SShowSimpleDialog(GUIMessages.DialogScoreRoomInConstruction);
        }

        /// <summary>
        /// Clicking the channel that is already active reloads it in place through RefreshListData;
        /// clicking another channel switches to it and rebuilds the list through
        /// OnRefreshRoomListEnd.
        /// </summary>
        public void OnTotalChannelClicked()
        {
            if (currentChannel == eMatchChannel.Total)
            {
                scroll.fcSetListData();
                StartRefreshRoomList(OnRefreshUpdateEnd);
            }
            else
            {
                OnChannelSelectAndChangeShow(eMatchChannel.Total);
                ChangeChannel(true);
            }
        }

        public void OnMeleeChannelClicked()
        {
            if (currentChannel == eMatchChannel.Melee)
            {
                scroll.fcSetListData();
                StartRefreshRoomList(OnRefreshUpdateEnd);
            }
            else
            {
                OnChannelSelectAndChangeShow(eMatchChannel.Melee);
                ChangeChannel(true);
            }
        }

        public void OnTeamChannelClicked()
        {
            // Junior-level players only get a warning; the switch to Team still goes ahead below.
            if (NetworkUtils.GetMyTypeByLevel() == LorvaTo.Server.Shared.GameType.Junior)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogSeniorRoomNotRecommended);
            }
            if (currentChannel == eMatchChannel.Team)
            {
                return;
            }
            else
            {
                OnChannelSelectAndChangeShow(eMatchChannel.Team);
                ChangeChannel(true);
            }
        }

        public void OnFastEnterGame()
        {
            JoinOrCreateGame.Action = JoinGameAction.JoinRandomRoom;
            UIManager.SPushViewController("UIWJoinGame", true);
        }

        public void OnCreatRoom()
        {
            JoinOrCreateGame.Action = JoinGameAction.CreateRoom;
            UIManager.SPushViewController("UIWJoinGame", true);
        }

        public void OnNewbieRoom()
        {
            Global.CurrentMap = ConfigSystem.NewbieMap;
            Global.CurrentRoom.CreateLocalGame();
            Global.CurrentRoom.AddMyPlayer(CharacterManager.NewbieCharacter);
            Global.IsNoobGame = true;
            UIManager.SPushViewController("UIPOnlineGame", true);
        }

        #endregion

        /// <summary>
        /// When the channel is unchanged, the label is highlighted and the selector jumps to it
        /// with no tween. Otherwise the old label is dimmed, and the selector tweens from the old
        /// label to the new one.
        /// </summary>
        private void OnChannelSelectAndChangeShow(eMatchChannel _channel)
        {
            int nowInt = (int)currentChannel;
            int channelInt = (int)_channel;
            if (nowInt == channelInt)
            {
                channelButton[channelInt].effectStyle = UILabel.Effect.None;
                channelButton[channelInt].color = Global.SELECT_COLOR;
                select.transform.localPosition = channelButton[channelInt].transform.localPosition;
                return;
            }
            channelButton[nowInt].effectStyle = UILabel.Effect.Shadow;
            channelButton[nowInt].color = Color.white;
            select.from = channelButton[nowInt].transform.localPosition;
            select.to = channelButton[channelInt].transform.localPosition;
            select.ResetToBeginning();
            // Clearing first keeps callbacks from earlier switches from piling up on the tween.
            select.onFinished.Clear();
            select.PlayForward();
            // Updated before the tween ends, so OnSelectMoveEnd highlights the new channel rather
            // than the old one.
            currentChannel = _channel;
            // With a zero duration there is no finish to wait for, so the highlight is applied at
            // once.
            if (select.duration > 0)
            {
                select.onFinished.Add(new EventDelegate(this, "OnSelectMoveEnd"));
            }
            else
            {
                OnSelectMoveEnd();
            }
        }

        private void OnSelectMoveEnd()
        {
            int nowInt = (int)currentChannel;
            channelButton[nowInt].effectStyle = UILabel.Effect.None;
            channelButton[nowInt].color = Global.SELECT_COLOR;
        }

        public void OnEnterRoomNeedPassword(UICallBack _cb)
        {
            passwordInput.Open(_cb);
        }

        /// <summary>
        /// The SDK callback may pass an empty array or first entry; only a non-empty token is
        /// cached in SDKManager, and the bind itself refuses an empty one.
        /// </summary>
        private void OnBindToken(string[] _token)
        {
            if (_token == null || _token.Length < 1) { return; }

            if (IsPushTokenBinded) { return; }

            if (!string.IsNullOrEmpty(_token[0]))
                SDKManager.PushServiceToken = _token[0];

            BindPushServiceToken(_token[0]);
        }

        private void BindPushServiceToken(string token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                StartCoroutine(MomoClient.Instance.BindToken(this, token, OnBindTokenEnd));
            }
            else
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning("Push service token is empty!");
            }
        }

        /// <summary>
        /// The flag is saved only on success, so a failed bind is tried again the next time the
        /// lobby awakes.
        /// </summary>
        private void OnBindTokenEnd(MomoRequestResult result)
        {
            if (result != null && result.IsSuccessful)
            {
                Debug.Log("Push service token successfully binded");
                IsPushTokenBinded = true;
            }
            else
            {
                if (Debug.isDebugBuild)
                    Debug.LogError("Failed to bind device token: " + (result != null ? result.ToString() : "null"));
            }
        }

        /// <summary>
        /// Total maps to Mixed, Team to Senior and Melee to Junior; Score hits the default and
        /// leaves roomList as it was.
        /// </summary>
        private void SetRoomListForChannle()
        {
            switch (currentChannel)
            {
                case eMatchChannel.Total:
                    roomList = GameRoomInfo.GetRoomsByType(LorvaTo.Server.Shared.GameType.Mixed);
                    break;
                case eMatchChannel.Team:
                    roomList = GameRoomInfo.GetRoomsByType(LorvaTo.Server.Shared.GameType.Senior);
                    break;
                case eMatchChannel.Melee:
                    roomList = GameRoomInfo.GetRoomsByType(LorvaTo.Server.Shared.GameType.Junior);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Clears both pending flags so that a request for the old channel does not block dragging
        /// on the new one.
        /// </summary>
        private void ChangeChannel(bool _refresh)
        {
            SetRoomListForChannle();
            isOnRefresh = false;
            isOnNextPage = false;
            if (_refresh)
            {
                StartRefreshRoomList(OnRefreshRoomListEnd);
            }
        }

        /// <summary>
        /// Does nothing while no channel list exists. The handler is added before Refresh so a
        /// response cannot arrive before anyone listens, and each handler removes itself when it
        /// runs.
        /// </summary>
        private void StartRefreshRoomList(GameRoomList.GameRoomListEventDelegate _event)
        {
            if (roomList == null)
            {
                return;
            }
            isOnRefresh = true;
            lastCreatItem = 0;
            roomList.Refreshed += _event;
            roomList.Refresh();
        }

        /// <summary>
        /// Used after a channel switch: it rebuilds the item data from all of roomList.Data and
        /// hands it to fcUpdataList.
        /// </summary>
        private void OnRefreshRoomListEnd(GameRoomList _list)
        {
            isOnRefresh = false;
            roomList.Refreshed -= OnRefreshRoomListEnd;
            List<IUIScrollItemData> itemDatas = new List<IUIScrollItemData>();
            for (int i = 0; i < roomList.Data.Count; ++i)
            {
                itemDatas.Add(new UIMainRoomItemData(roomList.Data[i]));
            }
            scroll.fcUpdataList(itemDatas);
        }

        /// <summary>
        /// Same rebuild as OnRefreshRoomListEnd, but used for in-place reloads and passed to
        /// RefreshListData.
        /// </summary>
        private void OnRefreshUpdateEnd(GameRoomList _list)
        {
            isOnRefresh = false;
            roomList.Refreshed -= OnRefreshUpdateEnd;
            List<IUIScrollItemData> itemDatas = new List<IUIScrollItemData>();
            for (int i = 0; i < roomList.Data.Count; ++i)
            {
                itemDatas.Add(new UIMainRoomItemData(roomList.Data[i]));
            }
            scroll.RefreshListData(itemDatas);
        }

        /// <summary>
        /// Rebuilds from all of roomList.Data, not only the new page, and clears isOnNextPage so
        /// the next page can be requested.
        /// </summary>
        private void OnGetNextPage(GameRoomList _list)
        {
            isOnNextPage = false;
            roomList.ReceivedPageData -= OnGetNextPage;
            List<IUIScrollItemData> itemDatas = new List<IUIScrollItemData>();
            for (int i = 0; i < roomList.Data.Count; ++i)
            {
                itemDatas.Add(new UIMainRoomItemData(roomList.Data[i]));
            }
            scroll.fcUpdataList(itemDatas);
        }

        /// <summary>
        /// Skips the reload when the user has paged past the first page and scrolled away from the
        /// top; for example, CurrentPage 2 and isTop false leaves the list untouched. A
        /// UnityException, such as one from a destroyed scroll, ends the call quietly.
        /// </summary>
        private void AutoRefreshRoomList()
        {
            if (roomList == null)
            {
                return;
            }
            try
            {
                if (roomList.CurrentPage != 0 && !scroll.isTop)
                {
                    return;
                }
                StartRefreshRoomList(OnRefreshUpdateEnd);
            }
            catch (UnityException)
            {
                return;
            }
        }

        private void RefreshMap()
        {
            StartCoroutine(MomoClient.Instance.GetUserDetails(this, MomoClient.CurrentPlayer.UserId));
        }
        #region Job_Start

        /// <summary>
        /// Aspect ratio picks the button layout: 960x640 gives 1.5 and uses buttons960, while
        /// 1920x1080 gives about 1.78 and uses buttons.
        /// </summary>
        protected override void StartWhenAllReady()
        {
            // The task list is requested four seconds later, and only if the lobby is still active
            // then.
            Invoke("RefreshSomeData", 4);
            if (Screen.width * 1f / Screen.height <= 1.55f)
            {
                buttons960.SetActive(true);
                buttons.SetActive(false);
            }
            else
            {
                buttons960.SetActive(false);
                buttons.SetActive(true);
            }
            // Resets the channel to Total on this first set-up, even though currentChannel is
            // static.
            isFirstInit = false;
            currentChannel = eMatchChannel.Total;
            OnChannelSelectAndChangeShow(currentChannel);
            SetRoomListForChannle();
            if (!MomoClient.IsHiddenButtonDisabled)
            {
                firstGameObject.SetActive(!MomoClient.CurrentPlayer.alreadyGetFirstPay);
            }
            isOnRefresh = false;
            isOnNextPage = false;

            //SDK的进入主城时回调方法
            SDKManager.Instance.OnEnterMainCityDelay();
            
            // The start-up sequence (gift, notice, sign) runs only while this object is active,
            // because coroutines cannot start on an inactive object.
            if (gameObject.activeSelf)
            {
                StartCoroutine(mef.StartFunction());
            }
        }
        #endregion

        #region ViewControler_Method

        protected override void fcAwake()
        {
            base.fcAwake();
            instance = this;
            UIChatNoticeWhenPrivateCome.SLiskSystemMessage();

            // Uses a token the SDK already reported if there is one; otherwise it asks the SDK,
            // and OnBindToken receives the answer.
            if (!IsPushTokenBinded)
            {
                string hasCalledToken = SDKManager.PushServiceToken;
                if (!string.IsNullOrEmpty(hasCalledToken))
                {
                    BindPushServiceToken(hasCalledToken);
                }
                else
                {
                    SDKManager.InvokeSDKFunction(eInvoke.OnApplyGetToken, OnBindToken);
                }
            }

            #region For day bu liu zhu jiao xin guai dong hua
            // The loaded animation is parented under mailRemind at its local origin, so it shows
            // and hides together with the mail dot.
            var ui = ResourceLoader.LoadUIAnimation();
            var go = Instantiate(ui) as GameObject;
            go.transform.parent = mailRemind.transform;
            go.transform.localPosition = Vector3.zero;
            #endregion

            // Removed again in fcOnDestroy, so the player object keeps no reference to a destroyed
            // lobby.
            MomoClient.CurrentPlayer.OnVIPChanged += RefreshVIP;
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();

            // The kick notice is shown once and the flag is then cleared, so returning to the
            // lobby again does not repeat it.
            if (Global.CurrentRoom.IsMyPlayerKicked)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogBeBanished);
                Global.CurrentRoom.ClearKickedFlag();
            }

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            UIPTop.SHideOrShowReturnButton(false, null);
            SetCharacterShow();
            // When the session is gone, the player is sent back to login, and no timers, refreshes
            // or chat connection are started.
            if (!MomoClient.Instance.IsLoggedIn)
            {
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, MomoClient.Instance.ServerErrorMessage, ExitToLogin);
                return;
            }
            UINetworkHelper.CurrentInstance.StartConnectionCheck();

            // Timers must exist before Timer first fires, 1.5 seconds after this; it then repeats
            // every second.
            EnableAllTimers();

            // Start timer.
            InvokeRepeating("Timer", 1.5f, 1f);

            AutoRefreshRoomList();

            if (MomoChatServiceHandler.Instance != null)
            {
                MomoChatServiceHandler.Instance.StartConnection(2);
            }
            if (isFirstInit)
            {
                return;
            }
            switch (currentChannel)
            {
                case eMatchChannel.Team:
                    OnChannelSelectAndChangeShow(eMatchChannel.Team);
                    break;
                case eMatchChannel.Melee:
                    OnChannelSelectAndChangeShow(eMatchChannel.Melee);
                    break;
            }
            // Passing false reselects the room list and clears pending flags without a request,
            // since AutoRefreshRoomList above already asked for data.
            ChangeChannel(false);
        }

        protected override void fcStart()
        {
            base.fcStart();
            UIGetFreeHP.SetLocalPush();
        }

        /// <summary>
        /// Both refresh handlers are removed, so a response that arrives after the lobby is hidden
        /// does not touch the list; the base call sits in finally so it runs even if this fails.
        /// </summary>
        protected override void fcOnDisable()
        {
            try
            {
                isOnRefresh = false;
                if (roomList != null)
                {
                    roomList.Refreshed -= OnRefreshUpdateEnd;
                    roomList.Refreshed -= OnRefreshRoomListEnd;
                }
            }
            finally
            {
                base.fcOnDisable();
            }
        }

        protected override void fcOnDestroy()
        {
            instance = null;
            BreakSystemLink();

            //OnExitMainCity,调用兼容方法
            SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKExitMainCity);

            MomoClient.CurrentPlayer.OnVIPChanged -= RefreshVIP;
            base.fcOnDestroy();
        }

        void Update()
        {
            // Dragging is checked every frame; it stays idle while a finger is down and acts once
            // the touch ends.
            DragListForRefresh();
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SDKTool.Instance.ExitGame();
            }
        }
        #endregion

        #region MainPage_Timer_Method

        /// <summary>
        /// Creates each timer on first use and re-enables it on later enables. All are flagged due
        /// except refreshMap, which is flagged not due, so the player-details refresh is not
        /// requested at once. The room-list interval comes from config: the default 5 times 1000
        /// gives 5000.
        /// </summary>
        private void EnableAllTimers()
        {
            if (refreshMap == null)
            {
                refreshMap = new TimeKeeper(interval: 300000);
            }
            else
            {
                refreshMap.IsEnabled = true;
            }
            refreshMap.ShouldExecute = false;

            if (lobbyRefreshInterval == null)
            {
                int autoRefreshRoomListTime = LorvaTo.Server.Configs.Config.Systems.GetSystemConfigInt("AutoRefreshRoomListTime", 5);
                lobbyRefreshInterval = new TimeKeeper(interval: autoRefreshRoomListTime * 1000);
            }
            else
            {
                lobbyRefreshInterval.IsEnabled = true;
            }
            lobbyRefreshInterval.ShouldExecute = true;

            if (showRiseInterval == null)
            {
                showRiseInterval = new TimeKeeper(interval: 60000);
            }
            else
            {
                showRiseInterval.IsEnabled = true;
            }
            showRiseInterval.ShouldExecute = true;

            if (reminderInterval == null)
            {
                reminderInterval = new TimeKeeper(interval: 10000);
            }
            else
            {
                reminderInterval.IsEnabled = true;
            }
            reminderInterval.ShouldExecute = true;

            if (mailCheckInterval == null)
            {
                mailCheckInterval = new TimeKeeper(interval: 120000);
            }
            else
            {
                mailCheckInterval.IsEnabled = true;
            }
            mailCheckInterval.ShouldExecute = true;

        }

        /// <summary>
        /// Each due task runs and its timer is reset, so a timer fires again only after its own
        /// interval.
        /// </summary>
        void Timer()
        {
            if (lobbyRefreshInterval.ShouldExecute)
            {
                AutoRefreshRoomList();
                lobbyRefreshInterval.Reset();
            }
            if (showRiseInterval.ShouldExecute)
            {
                ShowRise();
                showRiseInterval.Reset();
            }
            if (mailCheckInterval.ShouldExecute)
            {
                GetMailData();
                mailCheckInterval.Reset();
            }
            if (reminderInterval.ShouldExecute)
            {
                RemindSomething();
                reminderInterval.Reset();
            }
            if (refreshMap.ShouldExecute)
            {
                RefreshMap();
                refreshMap.Reset();
            }
        }

        /// <summary>
        /// Add/Turn on the remind switch
        /// Call this method when the reminder event added:
        /// On achievement has been completed;
        /// On exp/gold rate get;
        /// On new mail arrived;
        /// On recharged;
        /// On got extra heart
        /// </summary>
        public void RefreshReminder()
        {
            if (reminderInterval != null)
            {
                reminderInterval.ShouldExecute = true;
            }
        }
        #endregion

        #region 发送请求

        void RefreshSomeData()
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine(MomoClient.Instance.GetTaskList(this, null));
            }
        }

        /// <summary>
        /// The argument is ignored, so SetCharacterShow can call this with null.
        /// </summary>
        void RefreshVIP(MomoRequestResult _r)
        {
            vip.gameObject.SetActive(MomoClient.CurrentPlayer.isVIP);
            UIUtilities.LoadVIPIcon(vip, MomoClient.CurrentPlayer.vipGrade);
        }

        void ExitToLogin(DialogWindow.ButtonType buttonType)
        {
            UIManager.SExitToLogin();
        }
        #endregion

        #region Page_Tools_Method

        /// <summary>
        /// 每帧检查List的位置检查是否拉动到顶或底部,如果到底部则发送请求取得下一页
        /// </summary>
        private void DragListForRefresh()
        {
            isOpreat = true;
            isOpreat = (Input.touches.Length == 0) ? false : true;
            if (isOpreat)
            {
                return;
            }
            if (isOnRefresh || isOnNextPage)
            {
                return;
            }

            // A refresh at the top is started only when the top anchor is above the scroll
            // transform and the first shown item is item 0.
            List<UIScrollItem> items = scroll.fcGetListChild();
            if (items == null || items.Count == 0)
            {
                return;
            }
            UIScrollItem item = items[0];
            if (fixListTop.position.y > scroll.pTransform.position.y && item.itemData.IDScroll == 0)
            {
                StartRefreshRoomList(OnRefreshUpdateEnd);
                return;
            }
            // The page request stays off once roomList reports no more data.
            if (!roomList.HasMoreData)
            {
                return;
            }
            // The middle item is used as the trigger: with 10 items, index 5 must rise above
            // fixListBottom before the next page is requested.
            Transform item2 = items[items.Count / 2].pTransform;
            if (fixListBottom.position.y < item2.position.y)
            {
                isOnNextPage = true;
                roomList.ReceivedPageData += OnGetNextPage;
                roomList.RetrieveNextPage();
                return;
            }
        }

        private void SetCharacterShow()
        {
            RefreshVIP(null);
            UIUtilities.LoadMedalIcon(medal, MomoClient.CurrentPlayer.Level);
            character.mainTexture = ResourceLoader.LoadCharacterTexture(MomoClient.CurrentPlayer.GetMyCharacterImage());
            character.MakePixelPerfect();
            characterName.text = MomoClient.CurrentPlayer.Name;
        }

        private void BreakSystemLink()
        {
            MomoCommunication.BreakSystemLink();
        }

        /// <summary>
        /// Slots fill in order: the exp boost takes slot 0 when present, and the gold boost takes
        /// the next free slot. With only a gold boost, it shows in slot 0 and slot 1 stays hidden.
        /// It needs two entries in rise, riseIcon and riseNum.
        /// </summary>
        private void ShowRise()
        {
            try
            {
                int nowIndex = 0;
                rise[0].SetActive(false);
                rise[1].SetActive(false);
                if (MomoClient.CurrentPlayer.ExpRate > 0 || !string.IsNullOrEmpty(MomoClient.CurrentPlayer.ExpRateTimer))
                {
                    rise[nowIndex].SetActive(true);
                    UIUtilities.LoadIcon(riseIcon[nowIndex], "201", false);
                    riseNum[nowIndex].text = MomoClient.CurrentPlayer.ExpRateTimer;
                    ++nowIndex;
                }
                else
                {
                    rise[nowIndex].SetActive(false);
                }
                if (MomoClient.CurrentPlayer.GoldRate > 0 || !string.IsNullOrEmpty(MomoClient.CurrentPlayer.GoldRateTimer))
                {
                    rise[nowIndex].SetActive(true);
                    UIUtilities.LoadIcon(riseIcon[nowIndex], "202", false);
                    riseNum[nowIndex].text = MomoClient.CurrentPlayer.GoldRateTimer;
                }
                else
                {
                    rise[nowIndex].SetActive(false);
                }
            }
            catch (UnityException)
            {
                return;
            }
        }

        /// <summary>
        /// Do something when reminder turn on.
        /// Achievement;
        /// First recharge;
        /// New mail;
        /// Got free heart;
        /// </summary>
        public void RemindSomething()
        {
            if (remind)
            {
                remind.RemindSomething();
            }
        }


        private void GetMailData()
        {
            try
            {
                MomoMail.OnGetMailList(OnMomoGotMailList);
            }
            catch (UnityException)
            {
                return;
            }
        }

        /// <summary>
        /// On success, the reminders are re-checked on the next tick, and the mail dot follows
        /// whether any mail is new or can be collected.
        /// </summary>
        private void OnMomoGotMailList(MomoRequestResult result)
        {
            if (result.IsSuccessful)
            {
                //notify the reminders to do remind
                RefreshReminder();
                mailRemind.SetActive(MomoClient.CurrentPlayer.GetIfNewOrCanGet());
            }
        }

        #endregion
    }
}
