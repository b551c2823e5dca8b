/*
 * Drives the multiplayer room lobby screen: room number, map, password, game type, one bench per
 * seat, and the ready and start controls. fcAwake sizes the per-seat arrays, stores the singleton
 * that every static S-prefixed wrapper forwards to, and subscribes to NetworkRoom events;
 * fcOnDestroy clears the singleton and unsubscribes. Room property changes redraw the type,
 * password or map. Player enter, leave and property events keep the players array and the matching
 * bench in step. Once StartCountdown sets isGameStarting, the click handlers are refused through
 * CheckClickedWhetherIsStart. Every frame, Update blinks the ready and start buttons while the
 * room is full.
 */
using System.Collections;
using LorvaTo.Client;
using LorvaTo.Client.Chat;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace UI
{
    public class UIOnlineGame : UIViewController
    {
        #region object field

        private const string ROOM_NUMBER_FORMAT = "UIOnlineGame_Sprite_Num{0}";

        public bool selfAlready;

        #region inspector fields

        /// <summary>
        /// Filled by SetRoomProperty with NetworkRoom.Instance.No.
        /// </summary>
        public UISpriteNumber roomNumber;

        /// <summary>
        /// Shown only for the master; SetRoomProperty activates exactly one of this and
        /// nonMasterOpreat, based on isMaster.
        /// </summary>
        public GameObject masterOpreat;

        public GameObject nonMasterOpreat;

        /// <summary>
        /// SetGameType shows this for GameType.Team and shows melee for GameType.Individual; the
        /// two are never left active together by that method.
        /// </summary>
        public GameObject team;

        public GameObject melee;

        /// <summary>
        /// Kept opposite to unlocked: SetPassword sets both from HasPassword, and OnPasswordClicked
        /// flips them locally when the master turns the password off.
        /// </summary>
        public GameObject locked;

        public GameObject unlocked;

        /// <summary>
        /// Text set by SetMap from the room's map key.
        /// </summary>
        public UILabel roomMapName;
        /// <summary>
        /// Text set by SetPassword, either the no-password noun or the password formatted into
        /// NounHavePassWord.
        /// </summary>
        public UILabel roomPassword;

        /// <summary>
        /// SetReadyStatu activates this when the local non-master player is ready and activates
        /// noReadyButton otherwise.
        /// </summary>
        public GameObject readyButton;

        public GameObject noReadyButton;

        /// <summary>
        /// Opened with GetPasswordAndSendToServer as its callback, which receives the typed
        /// password.
        /// </summary>
        public UIOnlineGamePasswordInput passwordInput;

        /// <summary>
        /// Played with the server-supplied count in StartCountdown.
        /// </summary>
        public UIOnlineGameCountdown countDown;

        /// <summary>
        /// FlashWhenFull toggles this and startFlash at most every 0.7 seconds while the room is
        /// full.
        /// </summary>
        public GameObject readyFlash;

        public GameObject startFlash;

        /// <summary>
        /// Parent transform handed to each bench's CreatEnterRoomEffect.
        /// </summary>
        [SerializeField]
        private Transform enterEffectRoot;

        /// <summary>
        /// Shows the server countdown; OnServerConutDown formats servermess with the remaining
        /// seconds into it each second.
        /// </summary>
        [SerializeField]
        private UILabel serverConuntDown = null;

        #endregion

        /// <summary>
        /// Time.time of the last ready click that passed the one-second throttle in OnReadyClicked.
        /// It is stored before the PH and game-start checks, so clicks that those checks then
        /// reject still restart the throttle.
        /// </summary>
        private float readySpcae;

        // The minimum number of players for us to play the game, once we have this many the game can start
        private int minPlayersCanStart;

        /// <summary>
        /// Static; fcAwake sets it from GameSettings.GetMaxPlayers and uses it to size benchs and
        /// players.
        /// </summary>
        private static int MAX_PLAYERS;

        // Whether this is a junior player
        private bool isJuniorPlayer;

        // Whether local player is ready
        private bool isReady;

        // Whether local player is master
        private bool isMaster;

        // Whether game is starting, once starting everything becomes frozen
        private bool isGameStarting;

        // Whether we're switching to next scene (or will soon be)
        private bool isSwitchingToNextScene;

        // Whether password is on. Toggled each time the password is checked.
        private bool isPasswordOpen;

        // Whether is able Every bench plays enter effect.
        private bool isCanEveryEffect;

        // Whether you are leaving the room
        private bool isExit;

        #region arrays

        // Available bench positions
        private UIOnlineGameBench[] benchs;
        // Available player positions
        private UIOnlineGamePlayerInfo[] players;
        // Enter effect objects
        private Transform[] effectObject;
        // Whether corresponding effect on bench in position 'index' is currently playing
        private bool[] effectOnPlay;

        #endregion

        #region server count down

        /// <summary>
        /// Seconds left in the server countdown; OnServerConutDown shows it and then decrements it,
        /// and stops once it drops below zero.
        /// </summary>
        private int serverCount;
        /// <summary>
        /// Format string passed to string.Format with serverCount as argument 0.
        /// </summary>
        private string servermess = string.Empty;

        #endregion

        /// <summary>
        /// Set in fcAwake and cleared in fcOnDestroy. While it is null, every static wrapper below
        /// does nothing or returns null, false or Vector3.zero.
        /// </summary>
        private static UIOnlineGame instance;

        #endregion

        // AI依存処理===========================================

        public static string OnInvitationFriend = string.Empty;

        /// <summary>
        /// Level threshold for junior players; the default of 10 is overwritten in fcAwake from
        /// Config.Systems.AIEnterLevel.
        /// </summary>
        private static int canJoinAILevel = 10;

        /// <summary>
        /// Returns the currentMode object of the bench that holds this player id, or null when
        /// there is no live screen or no bench has that id.
        /// </summary>
        public static GameObject SGetBenchPlayerObject(string _playerId)
        {
            UIOnlineGameBench bench = SGetBench(_playerId);

            if (bench != null)
            {
                return bench.currentMode;
            }

            return null;
        }

        /// <summary>
        /// Returns the bench transform's local position for the player. When the player is not
        /// found, the result is Vector3.zero, which cannot be told apart from a bench that really
        /// sits at the origin.
        /// </summary>
        public static Vector3 SGetBenchLocalPosition(string _playerId)
        {
            UIOnlineGameBench bench = SGetBench(_playerId);

            if (bench != null)
            {
                return bench.pTransform.localPosition;
            }

            return Vector3.zero;
        }

        public static UIOnlineGameBench SGetBench(string _playerId)
        {
            if (instance == null)
            {
                return null;
            }

            return instance.GetBench(_playerId);
        }

        public static void SSwitchToAIGame()
        {
            if (instance == null)
            {
                return;
            }

            instance.SwitchToAIGame();
        }

        public static void SOnChangePos(byte _target)
        {
            if (instance == null)
            {
                return;
            }

            instance.OnChangePos(_target);
        }

        public static UIOnlineGamePlayerInfo SFindPlayerInfoByID(string _id)
        {
            if (instance == null)
            {
                return null;
            }

            return instance.FindPlayerInfoByID(_id);
        }

        /// <summary>
        /// Looks up the local player's seat info by MomoClient.CurrentPlayer.Id; it is null until
        /// PlayerEnteredWhenDataInit has stored that player in players.
        /// </summary>
        public static UIOnlineGamePlayerInfo SGetMySelf()
        {
            if (instance == null)
            {
                return null;
            }

            return SFindPlayerInfoByID(LorvaTo.Client.MomoClient.CurrentPlayer.Id);
        }

        public static void SOnSelfMakeFastChat(string _mess)
        {
            if (instance == null)
            {
                return;
            }

            instance.OnSelfMakeFastChat(_mess);
        }

        public static void SSetMinGamePlayers(int _min)
        {
            if (instance == null)
            {
                return;
            }

            instance.SetMinGamePlayers(_min);
        }

        public static void SStartCountdown(int _count)
        {
            if (instance == null)
            {
                return;
            }

            instance.StartCountdown(_count);
        }

        public static void SPlayerEntered(UIOnlineGamePlayerInfo _player)
        {
            if (instance == null)
            {
                return;
            }

            instance.PlayerEntered(_player);
        }

        public static void SPlayerLeft(UIOnlineGamePlayerInfo _player)
        {
            if (instance == null)
            {
                return;
            }

            instance.PlayerLeft(_player);
        }

        /// <summary>
        /// Lets a bench register itself at seat _index; see ReSetBench for how it is filled.
        /// </summary>
        public static void SReSetBench(UIOnlineGameBench _bench, int _index)
        {
            if (instance == null)
            {
                return;
            }

            instance.ReSetBench(_bench, _index);
        }

        public static void SOnInvitationPlayer(byte _target)
        {
            if (instance == null)
            {
                return;
            }

            instance.OnInvitationPlayer(_target);
        }

        public static void SOnBanishClicked(string _playerID)
        {
            if (instance == null)
            {
                return;
            }

            instance.OnBanishClicked(_playerID);
        }

        public static void SOnAddFriendClicked(string _playerName, string _head)
        {
            if (instance == null)
            {
                return;
            }

            instance.OnAddFriendClicked(_playerName, _head);
        }

        public static bool SGetIsMaster()
        {
            if (instance == null)
            {
                return false;
            }

            return instance.GetIsMaster();
        }

        public static void SRefreshBench()
        {
            if (instance == null)
            {
                return;
            }

            instance.RefreshBench();
        }

        public static void SOnStartClicked()
        {
            if (instance == null)
            {
                return;
            }

            instance.OnStartClicked();
        }

        // =====================================================

        #region UI callbacks

        /// <summary>
        /// Performs the action when game type toggles are clicked
        /// </summary>
        public void OnSetGameTypeClicked()
        {
            // Every lobby action is refused, with the already-started dialog, once the countdown
            // has begun.
            if (CheckClickedWhetherIsStart()) return;

            // Only flips between Individual and Team on the room; other types are left as they
            // are. The team/melee icons are not touched here, because SetGameType redraws them
            // when OnRoomPropertyChanged receives "t".
            switch (NetworkRoom.Instance.GameType)
            {
                case GameType.Individual:
                    NetworkRoom.Instance.GameType = GameType.Team;
                    break;
                case GameType.Team:
                    NetworkRoom.Instance.GameType = GameType.Individual;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Performs the action when the 'set map' button is clicked.
        /// </summary>
        public void OnSetMapClicked()
        {
            if (CheckClickedWhetherIsStart()) return;

            // Opens the map picker; MapSelected, subscribed to UIMap.UIMapCB while this view is
            // enabled, writes the chosen map to the room.
            UIManager.SPushViewController("UIWMap", false);

        }

        /// <summary>
        /// Master's start button. Checks run in this order: enough PH, not already starting, the
        /// player count against the minimum for the game type, and every non-master ready. Only
        /// when all of these pass does the switch to the game scene begin.
        /// </summary>
        public void OnStartClicked()
        {
            //PH 数が足りなければ、購入画面を表示する 
            if (!MomoClient.CurrentPlayer.HasEnoughPHEnterMatch && !isGameStarting)
            {
                UIPTop.SOnBuyPHClicked();
                return;
            }

            if (CheckClickedWhetherIsStart()) return;

            int currentCount = Global.CurrentRoom.PlayerCount;

            // This minimum is replaced by the team or individual config value. For any other game
            // type, the message stays empty, so the dialog below would show an empty string.
            int minCount = LorvaTo.Ragerun.GameSettings.GetMinPlayers();
            string message = string.Empty;
            if (NetworkRoom.Instance.GameType == GameType.Team)
            {
                minCount = Config.Systems.TeamMinPlayers;
                message = GUIMessages.DialogTeamMustThreePlayers;
            }
            else if (NetworkRoom.Instance.GameType == GameType.Individual)
            {
                minCount = Config.Systems.IndividualMinPlayers;
                message = GUIMessages.DialogMustHaveThreePlayers;
            }

            // Example: a Team room whose TeamMinPlayers were 4 with 3 players present would show
            // the team dialog with 4 formatted in and stop here.
            if (currentCount < minCount)
            {
                DialogWindow.SShowSimpleDialog(string.Format(message, minCount), true);
                return;
            }

            // Perform check whether all users are already (if already, you can actually start game)
            for (int iter = 0; iter < Global.CurrentRoom.Players.Count; iter++)
            {
                NetworkRoom.RoomPlayerInfo player = Global.CurrentRoom.Players[iter];
                if (player == null) continue;

                if (player.IsMaster) continue;

                if (player.Data.IsReady) continue;

                DialogWindow.SShowSimpleDialog(GUIMessages.DialogMustEveryAlready, true);
                UIChat.SSendRoomMasterMessge();
                return;
            }

            // CirclyCheckStart clears isGameStarting after six one-second waits.
            // isSwitchingToNextScene keeps PlayerLeft from calling RefreshDisplay during the scene
            // change.
            StartCoroutine(CirclyCheckStart());
            UIAcrossScene.Instance.fcStartMultiplayerGames();
            isSwitchingToNextScene = true;
        }

        /// <summary>
        /// Performs the action when the password button is clicked
        /// </summary>
        public void OnPasswordClicked()
        {
            if (CheckClickedWhetherIsStart()) return;

            // only master client can make the password
            if (!isMaster)
            {
                return;
            }

            //from open to off password
            if (isPasswordOpen)
            {
                locked.SetActive(false);
                unlocked.SetActive(true);

                // set the password to false
                NetworkRoom.Instance.Password = string.Empty;
            }
            else
            {
                // ask for a password
                passwordInput.Open(GetPasswordAndSendToServer);
            }
        }

        /// <summary>
        /// Performs the action when 'Banish player' clicked
        /// </summary>
        /// <param name="_playerID"></param>
        public void OnBanishClicked(string _playerID)
        {
            if (CheckClickedWhetherIsStart()) return;

            // Asks the room to kick the player; no local seat is cleared here.
            NetworkRoom.Instance.KickPlayer(_playerID);
        }

        /// <summary>
        /// Performs the action when invite player clicked
        /// </summary>
        /// <param name="_target"></param>
        public void OnInvitationPlayer(byte _target)
        {
            if (CheckClickedWhetherIsStart()) return;
            if (isMaster)
            {
                UIManager.SPushViewController("UIPSimpleFriend", true);
                UISimpleFriend.SShowAIButton(AllowAIGame && isJuniorPlayer);
            }
            else if (NetworkRoom.Instance.MyPlayer != null &&
                !NetworkRoom.Instance.MyPlayer.Data.IsReady)
            {
                NetworkRoom.Instance.ChangeMyPosition(_target);
            }
        }

        /// <summary>
        /// True only inside a Photon room with at most one player, when the room allows AI and this
        /// client is the Photon master client.
        /// </summary>
        public bool AllowAIGame
        {
            get
            {
                return PhotonNetwork.room != null &&
                    PhotonNetwork.room.playerCount <= 1 &&
                    Global.CurrentRoom.AllowAI &&
                    PhotonNetwork.isMasterClient;
            }
        }

        /// <summary>
        /// Converts the room to an AI room only while AllowAIGame holds; otherwise it does nothing.
        /// </summary>
        public void SwitchToAIGame()
        {
            if (AllowAIGame)
            {
                Global.CurrentRoom.SwitchToAIRoom();
            }
        }

        /// <summary>
        /// Performs the action when add friend clicked
        /// </summary>
        /// <param name="_playerName"></param>
        /// <param name="_head"></param>
        public void OnAddFriendClicked(string _playerName, string _head)
        {
            if (CheckClickedWhetherIsStart()) return;

            MomoCommunication.OnApplyFriend(_playerName, _head);
        }

        /// <summary>
        /// Same branches as OnInvitationPlayer: the master opens the invite popup, and an unready
        /// non-master requests a move to seat _target.
        /// </summary>
        public void OnChangePos(byte _target)
        {
            if (CheckClickedWhetherIsStart()) return;

            if (isMaster)
            {
                UIManager.SPushViewController("UIPSimpleFriend", true);
                UISimpleFriend.SShowAIButton(AllowAIGame && isJuniorPlayer);
            }
            else if (NetworkRoom.Instance.MyPlayer != null &&
                !NetworkRoom.Instance.MyPlayer.Data.IsReady)
            {
                NetworkRoom.Instance.ChangeMyPosition(_target);
            }
        }

        /// <summary>
        /// Performs the action when 'Exit room' clicked
        /// </summary>
        public void OnExitRoom()
        {
            OnExitRoom2(false);
        }

        /// <summary>
        /// Performs the action when 'Exit room' clicked
        /// </summary>
        /// <param name="forced">Forces exit room even when ready</param>
        public void OnExitRoom2(bool forced)
        {
            if (CheckClickedWhetherIsStart()) return;

            if (!forced && isReady && !isMaster)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogAlreadyReady, true);
                return;
            }

            isExit = true;

            GameAnalytics.PublishEvent("n_leave_room");

            UINetworkHelper.CurrentInstance.LeaveGame();

            UIManager.SPopViewController();
        }

        /// <summary>
        /// Unity pause message: when the app is paused and MomoClient.MasterShouldExitRoomWhenPause
        /// is set, the player leaves the room with a forced exit.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (paused && MomoClient.MasterShouldExitRoomWhenPause)
            {
                OnExitRoom2(true);
            }
        }

        /// <summary>
        /// Performs the action when ready state is changed
        /// </summary>
        public void OnReadyClicked()
        {
            // Throttle example: if the last accepted click was at 10.0 s, a click at 10.6 s is
            // rejected and readySpcae stays 10.0, while a click at 11.2 s passes and becomes the
            // new reference.
            if ((Time.time - readySpcae) < 1f)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogToFastReady, true);
                return;
            }

            readySpcae = Time.time;

            //PH 数が足りなければ、購入画面を表示する 
            if (!MomoClient.CurrentPlayer.HasEnoughPHEnterMatch)
            {
                UIPTop.SOnBuyPHClicked();
                return;
            }

            if (CheckClickedWhetherIsStart()) return;

            // Only sends the request to the room. The local isReady flag and the buttons change
            // when the property change comes back through OnPlayerPropertyChanged.
            NetworkRoom.Instance.SetMyReadinessState(!isReady);
        }

        /// <summary>
        /// Gets the bench.
        /// </summary>
        /// <returns>The bench.</returns>
        /// <param name="_playerId">Player identifier.</param>
        public UIOnlineGameBench GetBench(string _playerId)
        {
            if (string.IsNullOrEmpty(_playerId))
            {
                return null;
            }

            for (int iter = 0; iter < benchs.Length; iter++)
            {
                if (benchs[iter] == null)
                {
                    continue;
                }

                string id = benchs[iter].GetPlayersID();

                if (string.IsNullOrEmpty(id))
                {
                    continue;
                }

                if (id.Equals(_playerId))
                {
                    return benchs[iter];
                }
            }

            return null;
        }

        /// <summary>
        /// Performs the action when self make fast chat.
        /// </summary>
        /// <param name="_mess">Mess.</param>
        public void OnSelfMakeFastChat(string _mess)
        {
            // Shows the chat bubble on the bench at the local player's seat index, taken from
            // SGetMySelf.
            UIOnlineGamePlayerInfo info = SGetMySelf();

            if (benchs[info.pos] == null)
            {
                return;
            }

            benchs[info.pos].chat.ShowSelfTalk(_mess);
        }

        /// <summary>
        /// Finds the PalyerInfo class by id.
        /// </summary>
        /// <returns>The PalyerInfo class bT identifier.</returns>
        /// <param name="_id">Player identifier.</param>
        public UIOnlineGamePlayerInfo FindPlayerInfoByID(string _id)
        {
            for (int iter = 0; iter < players.Length; iter++)
            {
                if (players[iter] == null)
                {
                    continue;
                }

                if (players[iter].playerIndex.Equals(_id))
                {
                    return players[iter];
                }
            }

            return null;
        }

        /// <summary>
        /// Performs the start game action.
        /// </summary>
        public void StartCountdown(int _count)
        {
            //AI化して戻ってきた時、戻ってきたプレイヤーIDの履歴が残るようにする
            for (int iter = 0; iter < players.Length; iter++)
            {
                if (benchs[iter] == null)
                {
                    continue;
                }

                if (benchs[iter].GetIsNoPlayers())
                {
                    continue;
                }

                // AI players and the local player are left out of the match history.
                if (benchs[iter].GetPlayersIsAI())
                {
                    continue;
                }

                if (MomoClient.CurrentPlayer.Id.Equals(benchs[iter].GetPlayersID()))
                {
                    continue;
                }

                MomoCommunication.UpdateOrAddMatch(
                    benchs[iter].GetPlayersID(),
                    benchs[iter].GetPlayersName(),
                    benchs[iter].GetPlayersIcon());
            }

            MomoCommunication.SaveMatchs();

            MomoChatService.SendToServerWhenStartGame();

            isGameStarting = true;
            countDown.Play(_count);
        }

        /// <summary>
        /// Gets the is master.
        /// </summary>
        /// <returns><c>true</c>, if is master was gotten, <c>false</c> otherwise.</returns>
        public bool GetIsMaster()
        {
            return isMaster;
        }

        /// <summary>
        /// Res the set bench.
        /// </summary>
        public void ReSetBench(UIOnlineGameBench _bench, int _index)
        {
            if (_bench == null)
            {
                return;
            }

            benchs[_index] = _bench;

            // those people who is already here
            if (_index < players.Length)
            {
                benchs[_index].SetBench(players[_index]);
            }

            NetworkRoom.RoomPlayerInfo info = Global.CurrentRoom.GetPlayerAtPosition(_index);

            benchs[_index].SetBenchData(info);

            // effect
            if (effectObject[_index] != null)
            {
                effectObject[_index].position = benchs[_index].effect.position;
            }

            // if is show
            if (effectOnPlay[_index])
            {
                benchs[_index].CloseManShow();
            }
            else
            {
                benchs[_index].OpenManShow();
            }
        }

        /// <summary>
        /// Sets the minimum number of players we require to start the game
        /// </summary>
        /// <param name="playersCount">Players count.</param>
        public void SetMinGamePlayers(int playersCount)
        {
            minPlayersCanStart = playersCount;
        }

        /// <summary>
        /// Finds the UIOnlineGamePlayerInfo class by id.
        /// </summary>
        public UIOnlineGamePlayerInfo FindPlayerById(string id)
        {
            for (int idx = 0; idx < players.Length; idx++)
            {
                if (players[idx].playerIndex.Equals(id))
                {
                    return players[idx];
                }
            }

            return null;
        }

        /// <summary>
        /// Refreshs the bench.
        /// </summary>
        public void RefreshBench()
        {
            for (int index = 0; index < benchs.Length; index++)
            {
                if (benchs[index] == null)
                {
                    continue;
                }

                benchs[index].SetBenchData();
            }
        }

        /// <summary>
        /// Players entered.
        /// </summary>
        /// <param name="player">Player.</param>
        public void PlayerEntered(UIOnlineGamePlayerInfo player)
        {
            if (player == null)
            {
                return;
            }

            if (player.pos < 0 || player.pos >= benchs.Length)
            {
                return;
            }

            StartCoroutine(PlayerEnteredWhenDataInit(player));
        }

        /// <summary>
        /// For the local player, it first tells the chat service which room and password were
        /// joined. Any pending friend invitation is sent once and then cleared. The info is stored
        /// at its seat, and the coroutine waits frame by frame until ReSetBench has registered that
        /// seat's bench. The bench is then filled, and the enter effect starts if CheckCanEffect
        /// allows it.
        /// </summary>
        private IEnumerator PlayerEnteredWhenDataInit(UIOnlineGamePlayerInfo player)
        {
            if (MomoClient.CurrentPlayer.Id.Equals(player.playerIndex))
            {
                MomoChatService.SendToServerWhenEnterGameRoom(NetworkRoom.Instance.Id, NetworkRoom.Instance.Password);
            }

            if (!string.IsNullOrEmpty(OnInvitationFriend))
            {
                MomoCommunication.SendOneInvitationGameSpecialMessage(OnInvitationFriend);
                OnInvitationFriend = string.Empty;
            }

            lock (players)
            {
                players[player.pos] = player;

                while (benchs[player.pos] == null)
                {
                    yield return null;
                }

                benchs[player.pos].SetBench(player);

                if (CheckCanEffect(player.playerIndex))
                {
                    StartCoroutine(PlayerEnteredDelay(player.pos));
                }
            }
        }

        /// <summary>
        /// Hides the seated figure, creates the enter effect, and holds for the duration that
        /// CreatEnterRoomEffect writes into _f. effectOnPlay tells ReSetBench to keep the figure
        /// hidden meanwhile. Example: _f = 1.5 hides it for 1.5 s, while _f = 0 sets and clears the
        /// flag in the same frame.
        /// </summary>
        private IEnumerator PlayerEnteredDelay(int _pos)
        {
            while (benchs[_pos] == null)
            {
                yield return null;
            }

            benchs[_pos].CloseManShow();

            float _f = 0;
            effectObject[_pos] = benchs[_pos].CreatEnterRoomEffect(enterEffectRoot, ref _f);

            effectOnPlay[_pos] = true;

            if (_f > 0)
            {
                yield return new WaitForSeconds(_f);
            }

            effectOnPlay[_pos] = false;

            benchs[_pos].OpenManShow();
        }

        /// <summary>
        /// Handler for players leaving the room
        /// </summary>
        /// <param name="player">Player.</param>
        public void PlayerLeft(UIOnlineGamePlayerInfo player)
        {
            if (player == null)
            {
                return;
            }

            lock (players)
            {
                int position = player.pos;

                players[position] = null;

                benchs[position].SetBench(null);

                if (!isSwitchingToNextScene)
                {
                    RefreshDisplay();
                }
            }
        }

        #endregion // Callback Handlers

        #region monobehaviour event handlers

        /// <summary>
        /// Initializes the lobby. effectObject and effectOnPlay keep the ConfigSystem.MaxPlayers
        /// length, while benchs and players are created again below with the GameSettings maximum.
        /// </summary>
        protected override void fcAwake()
        {
            base.fcAwake();

            benchs = new UIOnlineGameBench[ConfigSystem.MaxPlayers];
            players = new UIOnlineGamePlayerInfo[ConfigSystem.MaxPlayers];
            effectObject = new Transform[ConfigSystem.MaxPlayers];
            effectOnPlay = new bool[ConfigSystem.MaxPlayers];

            UINetworkHelper.SStopConnectionCheck();

            isGameStarting = false;

            // After 0.2 s, WhenRoomOpened lets every entering player play the enter effect. Before
            // that, CheckCanEffect allows it only for the local player in a new room.
            Invoke("WhenRoomOpened", 0.2f);

            MAX_PLAYERS = LorvaTo.Ragerun.GameSettings.GetMaxPlayers();
            minPlayersCanStart = LorvaTo.Ragerun.GameSettings.GetMinPlayers();

            canJoinAILevel = Config.Systems.AIEnterLevel;
            // Example: with AIEnterLevel 10, a level-10 player is junior and a level-11 player is
            // not.
            isJuniorPlayer = (MomoClient.CurrentPlayer.Level <= canJoinAILevel);

            if (isJuniorPlayer && AllowAIGame)
            {
                // QuickPlayStarter is added only for a junior player in a room where AiAllowGame
                // holds at this moment.
                gameObject.AddComponent<QuickPlayStarter>();
            }

            benchs = new UIOnlineGameBench[MAX_PLAYERS];
            players = new UIOnlineGamePlayerInfo[MAX_PLAYERS];

            // The static wrappers stay inert until this line, so anything that reaches them during
            // the earlier setup gets only default results.
            instance = this;

            UINetworkHelper.CurrentInstance.SpawnMyPlayer();
            UINetworkHelper.RegisterNetworkCallbacks(gameObject);

            PhotonNetwork.isMessageQueueRunning = true;
            Global.Clear();

            // These seven subscriptions are mirrored by the unsubscriptions in fcOnDestroy; any
            // handler added here must also be removed there.
            NetworkRoom.Instance.PropertyChanged += OnRoomPropertyChanged;
            NetworkRoom.Instance.PlayerChanged += OnPlayerPropertyChanged;
            NetworkRoom.Instance.PlayerEntered += OnPlayerEntered;
            NetworkRoom.Instance.PlayerLeft += OnPlayerLeft;
            NetworkRoom.Instance.MyPlayerIsKicked += OnBeBanished;
            NetworkRoom.Instance.CountDownMessage += ServerConutDown;
            NetworkRoom.Instance.CountDownMessageCancelled += ServerConutDownStop;

            PhotonNetwork.isSurpressingInstantiationEvents = false;

            if (Global.IsAutoTestMode)
            {
                StartCoroutine(AutoTest());
            }
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();

            // Keeps the screen awake while the lobby is enabled. The map-picker callback is
            // subscribed only while the view is enabled.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            UIMap.UIMapCB += MapSelected;
        }

        protected override void fcOnDisable()
        {
            UIMap.UIMapCB -= MapSelected;

            base.fcOnDisable();
        }

        protected override void fcOnDestroy()
        {
            // The other code tests this with IsNullOrEmpty, so null here means no pending
            // invitation.
            OnInvitationFriend = null;

            instance = null;

            UINetworkHelper.RemoveNetworkCallbacks(gameObject);

            // The unsubscriptions are guarded in case NetworkRoom.Instance is already gone.
            if (NetworkRoom.Instance != null)
            {
                NetworkRoom.Instance.PropertyChanged -= OnRoomPropertyChanged;
                NetworkRoom.Instance.PlayerChanged -= OnPlayerPropertyChanged;
                NetworkRoom.Instance.MyPlayerIsKicked -= OnBeBanished;
                NetworkRoom.Instance.PlayerEntered -= OnPlayerEntered;
                NetworkRoom.Instance.PlayerLeft -= OnPlayerLeft;
                NetworkRoom.Instance.CountDownMessage -= ServerConutDown;
                NetworkRoom.Instance.CountDownMessageCancelled -= ServerConutDownStop;
            }

            base.fcOnDestroy();
        }

        /// <summary>
        /// Applies the room state to the UI and shows the top bar's return button, which invokes
        /// OnExitRoom by name.
        /// </summary>
        protected override void StartWhenAllReady()
        {
            SetRoomProperty();

            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "OnExitRoom"));
        }

        private void Update()
        {
            FlashWhenFull();
        }

        #endregion // MonoBehaviour callbacks

        #region private methods

        /// <summary>
        /// Starts the server countdown label. The first tick comes after 0.1 s, then one tick each
        /// second. Example: a count of 3 shows 3, 2, 1 and 0, then hides the label once the count
        /// drops to -1.
        /// </summary>
        private void ServerConutDown(string _mess, int _count)
        {
            serverConuntDown.gameObject.SetActive(true);

            serverCount = _count;
            servermess = _mess;

            InvokeRepeating("OnServerConutDown", 0.1f, 1);
        }

        /// <summary>
        /// Hides the label and cancels the repeating tick; this is used both for cancellation from
        /// the server and for the natural end.
        /// </summary>
        private void ServerConutDownStop()
        {
            serverConuntDown.gameObject.SetActive(false);
            CancelInvoke("OnServerConutDown");
        }

        private void OnServerConutDown()
        {
            serverConuntDown.text = string.Format(servermess, serverCount);

            serverCount--;

            if (serverCount < 0)
            {
                ServerConutDownStop();
            }
        }

        /// <summary>
        /// Time.time of the last blink toggle in FlashWhenFull.
        /// </summary>
        private float flashTime;

        /// <summary>
        /// Performs the action when room is full
        /// </summary>
        private void FlashWhenFull()
        {
            if (PhotonNetwork.room == null)
            {
                return;
            }

            // Reset
            if ((PhotonNetwork.room.playerCount < LorvaTo.Ragerun.GameSettings.GetMaxPlayers()) ||
                isGameStarting ||
                (isReady && !isMaster))
            {
                readyFlash.SetActive(false);
                startFlash.SetActive(false);

                return;
            }

            if ((Time.time - flashTime) < 0.7f)
            {
                return;
            }

            flashTime = Time.time;

            if (!isReady)
            {
                readyFlash.SetActive(!readyFlash.activeSelf);
            }

            if (!isMaster)
            {
                return;
            }

            // Also flash start button
            bool everyoneReady = true;
            for (int index = 0; index < players.Length; index++)
            {
                if (players[index] == null)
                {
                    continue;
                }

                if (!players[index].isMaster && !players[index].readyStatu)
                {
                    everyoneReady = false;
                }
            }
            if (everyoneReady)
            {
                startFlash.SetActive(!startFlash.activeSelf);
            }
            else
            {
                startFlash.SetActive(false);
            }
        }

        /// <summary>
        /// Performs the action when room is opened.
        /// </summary>
        private void WhenRoomOpened()
        {
            isCanEveryEffect = true;
        }

        /// <summary>
        /// Res the enter effect.
        /// </summary>
        /// <returns><c>true</c>, if enter effect was reed, <c>false</c> otherwise.</returns>
        private bool CheckCanEffect(string _id)
        {
            if (!Global.CurrentRoom.IsNewRoom)
            {
                return isCanEveryEffect;
            }

            return (isCanEveryEffect) || MomoClient.CurrentPlayer.Id.Equals(_id);
        }

        /// <summary>
        /// Performs the action when banished
        /// </summary>
        private void OnBeBanished()
        {
            OnExitRoom2(true);
        }

        /// <summary>
        /// Performs the action when got passwor call back
        /// </summary>
        /// <param name="_os"></param>
        private void GetPasswordAndSendToServer(object[] _os)
        {
            if (_os == null || _os.Length != 1)
            {
                return;
            }

            string password = _os[0].ToString();
            passwordInput.fcSetActive(false);

            NetworkRoom.Instance.Password = password;
        }

        /// <summary>
        /// Ignores its arguments and copies Global.CurrentMap to the room only when a map has been
        /// set.
        /// </summary>
        private void MapSelected(object[] _o)
        {
            if (Global.IsCurrentMapSet)
            {
                NetworkRoom.Instance.Map = Global.CurrentMap;
            }
        }

        /// <summary>
        /// Six one-second waits, so isGameStarting is cleared about six seconds after the start
        /// click.
        /// </summary>
        private IEnumerator CirclyCheckStart()
        {
            float time = 0.0f;
            while (time < 6.0f)
            {
                time += 1.0f;
                yield return new WaitForSeconds(1.0f);
            }

            isGameStarting = false;
        }

        /// <summary>
        /// Does nothing once the player is leaving. Otherwise it updates every registered bench.
        /// </summary>
        private void RefreshDisplay()
        {
            if (isExit)
            {
                return;
            }

            for (int index = 0; index < benchs.Length; index++)
            {
                if (benchs[index] == null)
                {
                    continue;
                }

                benchs[index].UpdateBench();
            }

            OnPlayerNumberHasChanged();
        }

        private void OnPlayerNumberHasChanged()
        {
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }
        }

        /// <summary>
        /// Shows the already-started dialog as a side effect and returns whether actions must be
        /// refused.
        /// </summary>
        private bool CheckClickedWhetherIsStart()
        {
            if (isGameStarting)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogAlreadyStart, true);
            }

            return isGameStarting;
        }

        /// <summary>
        /// Called when the view becomes ready and again when the Photon master changes, so the
        /// master-only controls follow the current isMaster.
        /// </summary>
        private void SetRoomProperty()
        {
            isMaster = Global.CurrentRoom.MyPlayer.IsMaster;
            masterOpreat.SetActive(isMaster);
            nonMasterOpreat.SetActive(!isMaster);

            roomNumber.Init(NetworkRoom.Instance.No);

            SetPassword();
            SetGameType();
            SetMap();
        }

        /// <summary>
        /// isPasswordOpen, the icons and the label all come from HasPassword, so the local state
        /// matches the room after each "p" change.
        /// </summary>
        private void SetPassword()
        {
            isPasswordOpen = NetworkRoom.Instance.HasPassword;

            string password = NetworkRoom.Instance.Password;

            locked.SetActive(NetworkRoom.Instance.HasPassword);
            unlocked.SetActive(!NetworkRoom.Instance.HasPassword);
            roomPassword.text = !NetworkRoom.Instance.HasPassword ? GUIMessages.NounHaveNoPassWord : string.Format(GUIMessages.NounHavePassWord, password);
        }

        /// <summary>
        /// SET UP game type name and create icons
        /// </summary>
        private void SetGameType()
        {
            if (CheckClickedWhetherIsStart()) return;

            switch (NetworkRoom.Instance.GameType)
            {
                case GameType.Individual:
                    team.SetActive(false);
                    melee.SetActive(true);
                    break;
                case GameType.Team:
                    melee.SetActive(false);
                    team.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the ready statu (So if I was ready it would immediately go to ready state.
        /// </summary>
        private void SetReadyStatu()
        {
            if (isMaster)
            {
                return;
            }

            readyButton.SetActive(isReady);
            noReadyButton.SetActive(!isReady);

            UIOnlineGamePlayerInfo info = SGetMySelf();

            benchs[info.pos].SetReadyStatu(isReady);
        }

        /// <summary>
        /// Sets up the map's name.
        /// </summary>
        private void SetMap()
        {
            Global.CurrentMap = NetworkRoom.Instance.Map;

            if (NetworkRoom.Instance.Map.Equals("random") || NetworkRoom.Instance.Map.Equals("Random"))
            {
                roomMapName.text = GUIMessages.NounRandomMap; //NounRandomMap
            }
            else
            {
                var mapObj = Config.Maps.GetMap(NetworkRoom.Instance.Map);
                if (mapObj != null)
                {
                    roomMapName.text = mapObj.DN;
                }

                //チュートリアルマップ
                else if (Global.CurrentMap.Equals(ConfigSystem.NewbieMap))
                {
                    roomMapName.text = ConfigSystem.NewbieMapName;
                }
            }
        }



        /// <summary>
        /// Handles state modifications to the room properties. Typically, this requires no more than
        /// updating the display.
        /// </summary>
        /// <param name="_name">The name of the changed property.</param>
        /// <param name="_value">The new value.</param>
        private void OnRoomPropertyChanged(string _name, object _value)
        {
            if (_name.Equals("t"))
            {
                SetGameType();
                return;
            }

            if (_name.Equals("p"))
            {
                SetPassword();
                return;
            }

            if (_name.Equals("m"))
            {
                SetMap();
                return;
            }
        }

        /// <summary>
        /// Handles new players joining the room
        /// </summary>
        /// <param name="_player">The joining player.</param>
        private void OnPlayerEntered(NetworkRoom.RoomPlayerInfo _player)
        {
            if (_player == null)
            {
                return;
            };

            lock (players)
            {
                if (_player.Position < 0 || _player.Position >= benchs.Length)
                {
                    return;
                }

                if (MomoClient.CurrentPlayer.Id.Equals(_player.RoleId))
                {
                    MomoChatService.SendToServerWhenEnterGameRoom(NetworkRoom.Instance.Id, NetworkRoom.Instance.Password);
                }

                if (!string.IsNullOrEmpty(OnInvitationFriend))
                {
                    MomoCommunication.SendOneInvitationGameSpecialMessage(OnInvitationFriend);
                    OnInvitationFriend = string.Empty;
                }

                benchs[_player.Position].SetBenchData(_player);
                benchs[_player.Position].CloseManShow();

                RefreshDisplay();
            }
        }

        /// <summary>
        /// Handles other players leaving the room.
        /// </summary>
        /// <param name="_player">The leaving player.</param>
        private void OnPlayerLeft(NetworkRoom.RoomPlayerInfo _player)
        {
            if (_player == null)
            {
                return;
            }

            int position = -1;
            lock (players)
            {
                position = _player.Position;
                if (position < 0 || position >= players.Length)
                {
                    return;
                }

                players[position] = null;
                benchs[position].ClearBench();

                RefreshDisplay();
            }
        }

        /// <summary>
        /// Handles seat moves and readiness changes. The player's info is found by RoleId, removed
        /// from its old seat, and that bench is cleared. It is then reinserted at the new position
        /// with the new ready flag. Example: a move from seat 1 to seat 3 leaves players[1] null
        /// and fills players[3]. Players not yet stored in players are ignored.
        /// </summary>
        private void OnPlayerPropertyChanged(NetworkRoom.RoomPlayerInfo _player)
        {
            UIOnlineGamePlayerInfo info = null;

            for (int index = 0; index < players.Length; index++)
            {
                if (players[index] == null)
                {
                    continue;
                }

                if (_player.RoleId.Equals(players[index].playerIndex))
                {
                    info = players[index];
                    players[index] = null;

                    // Unity's implicit bool check skips bench entries that are null or destroyed.
                    if (benchs[index])
                    {
                        benchs[index].ClearBench();
                    }
                }
            }

            if (info == null)
            {
                return;
            }

            info.pos = _player.Position;
            info.readyStatu = _player.Data.IsReady;

            players[info.pos] = info;

            benchs[info.pos].SetBench(info);
            benchs[info.pos].SetBenchData(_player);

            // Only the local player's change updates isReady and the ready buttons.
            if (_player.RoleId.Equals(MomoClient.CurrentPlayer.Id))
            {
                isReady = info.readyStatu;
                SetReadyStatu();
            }

            if (players[info.pos] != null)
            {
                return;
            };
        }

        /// <summary>
        /// Photon callback function to handle new master being assigned to the room.
        /// This just re-displays the room because there could be new rights to change properties
        /// in the room and at the least the host changed.
        /// </summary>
        /// <param name="newMasterClient">The new master client.</param>
        private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            SetRoomProperty();
        }

        /// <summary>
        /// Shows the network-broken dialog, then leaves with a forced exit.
        /// </summary>
        private void OnDisconnectedFromPhoton()
        {
            DialogWindow.SShowSimpleDialog(GUIMessages.DialogNetworkBorken);

            OnExitRoom2(true);
        }

        #endregion // private methods

        #region autotest

        /// <summary>
        /// Cached so that each loop iteration reuses the same wait object.
        /// </summary>
        private readonly WaitForSeconds autoTestInterval = new WaitForSeconds(1.0f);

        /// <summary>
        /// Auto-test loop: it runs every second until the game starts. The master presses start
        /// whenever more than one player is present, and others press ready while not ready; the
        /// one-second interval matches the ready-click throttle.
        /// </summary>
        private IEnumerator AutoTest()
        {
            while (!isGameStarting)
            {
                yield return autoTestInterval;

                if (Global.CurrentRoom.MyPlayer.IsMaster)
                {
                    if (Global.CurrentRoom.PlayerCount > 1)
                    {
                        OnStartClicked();
                    }
                }
                else if (!Global.CurrentRoom.MyPlayer.Data.IsReady)
                {
                    OnReadyClicked();
                }
            }
        }

        #endregion
    }
}
