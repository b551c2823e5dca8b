using UnityEngine;
using System.Collections;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class JoinOrCreateGame : Photon.MonoBehaviour
    {
        public bool AutoConnect = true;
        public static JoinGameAction Action = JoinGameAction.RandomJoinRoom;
        public static string TargetRoom = null;
        private bool connectInUpdate = true;
        public int FrameRate = 10;
        private string PlayerName;
        private static bool ShowTitle = true;
        [HideInInspector]
        public bool CanJoinIn = false;
        private bool randomJoinRetried = true;
        private bool userLeaving = false;
        private int frameCount = 0;
        private float startedJoinTime = 0f;
        private bool connectionAborted;
        private bool actionStarted = false;
        private bool failed = false;
        private bool messagePrinted = false;
        private bool firstRandomJoinFailed = false;
        private bool creatingRoom = false;

        // Player joins the game
        // 玩家加入游戏（UINetdingGame）
        public void StartJoin()
        {
            if(NetworkUtils.IsInRoom(TargetRoom))
            {
                UI.UIManager.SPopViewController();
            }

            UINetworkHelper.RegisterNetworkCallbacks(this.gameObject);

            PlayerName = GameManager.GetCurrentPlayerId();

            startedJoinTime = Time.time;

            GameAnalytics.PublishEvent("n_start");

            UINetworkHelper.CurrentInstance.StopConnectionCheck();
            ShowMessage(GUIMessages.WaitingJoiningGame);

            if (NetworkUtils.HasJoinedRoom)
            {
                // 离开房间                      
                PhotonNetwork.LeaveRoom();
            }

            Invoke("AbortConnection", (float)LorvaTo.Server.Configs.ConfigSystem.JoinRoomTimeout);
        }

        public void Update()
        {
            // 大厅界面不能加入游戏，直接返回
            if (!CanJoinIn)
            {
                return;
            }

#if UNITY_EDITOR
            FrameRate = 1;
#endif

            if (frameCount++ % FrameRate == 0)
            {
                frameCount = 1;

                if (connectInUpdate && AutoConnect)
                {
                    if (!messagePrinted && 
                        Time.time - startedJoinTime > 5f)
                    {
                        Debug.Log("Current server state: "
                            + PhotonNetwork.connectionState + " detail: "
                            + PhotonNetwork.connectionStateDetailed + " on server: " + PhotonNetwork.Server);

                        messagePrinted = true;
                    }

                    if (IsConnectionInProgres())
                    {
                        if (Time.time - startedJoinTime > 10f)
                        {
                            AbortConnection();
                        }
                    }
                    else if (!PhotonNetwork.connected)
                    {
                        PhotonNetwork.autoJoinLobby = false;

                        if (!PhotonNetwork.ConnectUsingSettings("1.1.4.1"))
                        {
                            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, GUIMessages.NetworkHaveNot, OnDialogButtonClick);
                        }

                        connectInUpdate = false;
                    }
                    else if ((int)PhotonNetwork.Server == (int)ServerConnection.MasterServer
                    && PhotonNetwork.connectedAndReady
                    && PhotonNetwork.networkingPeer.DidAuthenticate)
                    {
                        PerformAction();
                    }
                }
            }
        }

        private bool IsConnectionInProgres()
        { 
            PeerState state = PhotonNetwork.connectionStateDetailed;
            return state == PeerState.Authenticating 
            || state == PeerState.ConnectingToGameserver
            || state == PeerState.ConnectingToMasterserver
            || state == PeerState.Disconnecting
            || state == PeerState.DisconnectingFromGameserver
            || state == PeerState.DisconnectingFromMasterserver
            || state == PeerState.Leaving;
        }

        private void OnDestroy()
        {
            UINetworkHelper.RemoveNetworkCallbacks(this.gameObject);
        }

        public void OnConnectedToMaster()
        {
            PerformAction();
        }

        public void OnJoinedLobby()
        {
            PerformAction();
        }

        private void Enter(DialogWindow.ButtonType buttonType)
        {
            ShowTitle = false;
            JoinGame();
        }

        private void DialogButton1(DialogWindow.ButtonType buttonType)
        {
            userLeaving = true;
            GameAnalytics.PublishEvent("n_leave_bad_network");
            DialogWindow.Instance.HideDiaologWindow();
            UINetworkHelper.CurrentInstance.JustDisconnect();
            UI.UIManager.SPopViewController();
        }

        public void OnJoinedRoom()
        {            
            if(creatingRoom)
            {
                GameAnalytics.PublishEvent("n_created_room");
            }
            else if(firstRandomJoinFailed)
            {
                GameAnalytics.PublishEvent("n_random_join_2");
            }
            else
            {
                GameAnalytics.PublishEvent("n_random_join_1");
            }

            ShowMessage(GUIMessages.WaitingJoiningGame);

            // 停止消息队列 
            PhotonNetwork.isMessageQueueRunning = false;

            DialogWindow.Instance.HideDiaologWindow();
            UI.UIManager.SPopSelfAndPush("UIPOnlineGame", true);
        }

        public void OnPhotonRandomJoinFailed()
        {
            ShowMessage(GUIMessages.WaitingJoiningGame);
            StartCoroutine(CreateRoom());
        }

        // Coroutine (Generator function), create or reconnect a game room
        IEnumerator CreateRoom()
        {
            ShowMessage(GUIMessages.WaitingJoiningGame);
            string roomName = GetNewRoomName();
            RoomOptions options = NetworkUtils.GetRoomOptions();
            TypedLobby lobby = NetworkUtils.Lobby;
            while (!PhotonNetwork.CreateRoom(roomName, options, lobby))
            {
                if (CanRetry())
                {
                    Debug.LogWarning("Not in a correct state for create room! Will wait for 2 seconds and retry..." + PhotonNetwork.connectionStateDetailed);
                    yield return new WaitForSeconds(2.0f);
                }
                else
                {
                    ErrorQuit(GUIMessages.FailCreateRoomFailure);
                    yield break;
                }

            }
            creatingRoom = true;
        }

        bool CanRetry()
        {
            return PhotonNetwork.connectionStateDetailed == PeerState.ConnectedToMaster
            || PhotonNetwork.connectionStateDetailed == PeerState.Authenticating;
        }

        public void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            Debug.LogError("[OnFailedToConnectToPhoton] Cause: " + cause);
        }

        public void OnConnectionFail(DisconnectCause cause)
        {
            Debug.LogError("Connection was established but failed! Cause: " + cause);
        }

        public void OnDisconnectedFromPhoton()
        {
            Debug.LogError("Disconnectted from game server!");
            //急行军连接，关掉这里的弹窗提示
            if (!userLeaving)
            {
                AbortConnection();
            }
        }

        private void AbortConnection()
        {
            if (!connectionAborted)
            {
                connectionAborted = true;
                ErrorQuit(GUIMessages.NetworkHaveNot);
            }
        }

        public void OnPhotonMaxCccuReached()
        {
            GameAnalytics.PublishEvent("n_maxccu");
            ErrorQuit(UI.ServerMessages.GetMessage((short)32757));
        }

        public void OnPhotonJoinRoomFailed(object parameters)
        {
            string message = null;
            if (parameters != null)
            {
                short errorCode = (short)((object[])parameters)[0];
                message = UI.ServerMessages.GetMessage(errorCode);
            }
            else
            {
                message = UI.ServerMessages.GetDefaultMessage();
            }

            ErrorQuit(message);
        }

        protected virtual void OnDialogButtonClick(DialogWindow.ButtonType buttonType)
        {
            DialogWindow.Instance.HideDiaologWindow();
            UINetworkHelper.CurrentInstance.LeaveGame();
            UI.UIManager.SPopViewController();
        }

        public void OnPhotonCreateRoomFailed(object parameters)
        {
            string message = GUIMessages.FailCreateRoomFailure;
            if (parameters != null)
            {
                short errorCode = (short)((object[])parameters)[0];
                if (errorCode == 32762)
                {
                    message = GUIMessages.NetworkCreateFailedServerFull;
                }
            }

            GameAnalytics.PublishEvent("n_create_room_failed");
            ErrorQuit(message);
        }

        private void PerformAction()
        {
            if (!actionStarted
            && !failed)
            {
                UINetworkHelper.UpdatePlayerProperties();

                switch (Action)
                {
                    case JoinGameAction.CreateRoom:
                        StartCoroutine(CreateRoom());
                        break;
                    case JoinGameAction.JoinExistingRoom:
                        JoinSpecifiedRoom();
                        break;
                    default:
                        JoinGame();
                        break;
                }

                connectInUpdate = false;
                actionStarted = true;
            }
        }

        private void HideMessageBox()
        {
            DialogWindow.Instance.HideDiaologWindow();
        }

        private void ErrorQuit(string message)
        {
            HideMessageBox();
            failed = true;
            DialogWindow.SShowSimpleDialog(message);
            OnDialogButtonClick(DialogWindow.ButtonType.BUTTON_OK);
        }

        // 显示加入房间过程中的提示信息框（无按钮，只是提示信息）
        private void ShowMessage(string message)
        {
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, message, null);
        }

        // Player joins a random room
        // 玩家随机加入一个空房间
        private bool JoinRandomRoom()
        {
            ExitGames.Client.Photon.Hashtable expectedProperties = null;
            if (UINetworkHelper.CurrentInstance != null && !string.IsNullOrEmpty(UINetworkHelper.CurrentInstance.LastLeftRoomName))
            {
                expectedProperties = new ExitGames.Client.Photon.Hashtable();
                expectedProperties[((byte)101).ToString()] = UINetworkHelper.CurrentInstance.LastLeftRoomName;
            }
            // 加入房间
            return PhotonNetwork.JoinRandomRoom(expectedProperties, 0, MatchmakingMode.FillRoom, NetworkUtils.Lobby, GetRoomSql());
        }

        // Player joins a random game room
        // 玩家加入房间的方法，通过不断尝试加入房间
        private void JoinGame()
        {
            DialogWindow.Instance.HideDiaologWindow();

            // 显示正在加入房间
            ShowMessage(GUIMessages.WaitingJoiningGame);

            if (!JoinRandomRoom())
            {
                if (CanRetry())
                {
                    // 不断新的加入房间的方法
                    StartCoroutine(JoinGameLater());
                }
                else
                {
                    ErrorQuit(GUIMessages.FailCreateRoomFailure);
                }
            }
        }

        // 房间中玩家加入定点房间的方法
        private void JoinSpecifiedRoom()
        {
            // 如果房间号不为空
            if (!string.IsNullOrEmpty(TargetRoom))
            {
                // 根据编辑输入的房间号加入相应的游戏房间
                UINetworkHelper.JoinGame(TargetRoom);
            }
        }

        // 生成器函数，加入一个房间失败后，等指定时间后，再尝试加入
        IEnumerator JoinGameLater()
        {
            yield return new WaitForSeconds(5);
            
            if ((int)PhotonNetwork.Server == (int)ServerConnection.MasterServer
            && PhotonNetwork.connectedAndReady)
            {
                // 再尝试加入游戏房间
                actionStarted = false;
                failed = false;
                PerformAction();
            }
        }

        // 重置房间命名
        private string GetNewRoomName()
        {
            return "_" + PlayerName + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        private string GetRoomSql()
        {
            string queryString = null;
            if (firstRandomJoinFailed)
            {
                // 过滤已经离开过的房间
                if (UINetworkHelper.CurrentInstance != null && !string.IsNullOrEmpty(UINetworkHelper.CurrentInstance.LastLeftRoomName))
                {
                    queryString = string.Format("Id <> '{0}' and {1} = '' ", UINetworkHelper.CurrentInstance.LastLeftRoomName.Replace("'", "''"), "C1");
                }
            }
            else
            {
                // 过滤已经离开过的房间
                if (UINetworkHelper.CurrentInstance != null && !string.IsNullOrEmpty(UINetworkHelper.CurrentInstance.LastLeftRoomName))
                {
                    queryString = string.Format("Id <> '{0}' and {1} = '' ", UINetworkHelper.CurrentInstance.LastLeftRoomName.Replace("'", "''"), "C1");
                }
                else
                {
                    queryString = string.Format("{0} = '' ", "C1");
                }
            }
            return queryString;
        }
    }
}
