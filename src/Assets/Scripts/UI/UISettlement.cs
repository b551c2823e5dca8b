/*
 * Runs the end-of-match results screen. On start it takes the global player ranking and either
 * merges AI players into the network results or requests a single-player result, and both paths
 * end in OnMomoGotGameResult. That method opens the experience bar for the local player, refreshes
 * room info after a level gain, then plays a win or fail voice and fills the results table. The
 * return and again buttons and the auto-test timer call Cleanup first; Cleanup destroys the rank
 * manager object and clears global state.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
    public class UISettlement : UIViewController
    {
        /// <summary>
        /// Communication code for the retry helper; doCommunication maps it to a user details
        /// request.
        /// </summary>
        private const byte CommRefreshUser = 2;

        public UISettlementTable tables;
        public UISettlementExpBar expbar;

        [HideInInspector]
        public List<Player> RankOfPlayers;
        private List<MomoPlayerGameResult> gameResult;

        /// <summary>
        /// 返回游戏首页
        /// </summary>
        public void OnReturnMainBtnClick()
        {
            if (Global.IsAutoTestMode)
                Global.StopAutoTest();
            // State is cleared before the Start scene loads through the loading screen.
            Cleanup();
            LoadingVC.fcLoadLoading("Start", "Start", false);
        }

        /// <summary>
        /// 再来一局
        /// </summary>
        public void OnAgainClicked()
        {
			// Any exception here, including one from Cleanup, falls back to leaving the game and
			// opening the UI scene.
			try{
				if (Global.IsAutoTestMode)
	                Global.StopAutoTest();
	            Cleanup();
	            // The player goes back to the room only while still joined and not kicked;
	            // otherwise the player leaves the game and the UI scene opens.
	            if (NetworkUtils.HasJoinedRoom && !Global.CurrentRoom.IsMyPlayerKicked)
	            {
	                Global.CurrentRoom.BackToTheRoom();
	                SceneManager.BackToRoom();
	
	            }
	            else
	            {
	                UINetworkHelper.LeaveGameStatic();
	                SceneManager.GotoUI();
	            }
			}catch(System.Exception ex)
			{
				Debug.LogError(string.Format("Error happened when going back to room"));
				Debug.LogException(ex);
                UINetworkHelper.LeaveGameStatic();
                SceneManager.GotoUI();
			}
        }

		public void OnShareClicked()
		{
			ScreenShotShare.Instance.LocalToShare(GUIMessages.ShareEndGame);
		}
		
        protected override void fcStart()
        {
            base.fcStart();
            RankOfPlayers = Global.Ranks;

            fcGetResult();

            // In auto-test mode the screen quits itself five seconds after start, and AutoQuit
            // cancels the repeat after its first run.
            if (Global.IsAutoTestMode)
                InvokeRepeating("AutoQuit", 5f, 5f);
        }

        private void AutoQuit()
        {
            if (Debug.isDebugBuild)
                Debug.Log("Auto exiting rank and back to the room...");
            // Counts completed auto-test rounds, then follows the same room-or-UI path as
            // OnAgainClicked.
            Global.AutoTestCount++;
            Cleanup();
            if (NetworkUtils.HasJoinedRoom && !Global.CurrentRoom.IsMyPlayerKicked)
            {
                Global.CurrentRoom.BackToTheRoom();
                SceneManager.BackToRoom();
            }
            else
            {
                UINetworkHelper.LeaveGameStatic();
                SceneManager.GotoUI();
            }
            CancelInvoke("AutoQuit");
        }

        private void fcGetResult()
        {

            DialogWindow.ShowLog("Player ranks count: ", RankOfPlayers.Count);

            if (Global.IsNetworkGame)
            {
                if (Global.HasAI)
                {
                    for (int i = 0; i < Global.Ranks.Count; i++)
                    {
                        Player _p = Global.Ranks[i];
                        if (_p.IsAI)
                        {
                            MomoPlayerGameResult localResult = new MomoPlayerGameResult(_p.RoleId)
                            {
                                Name = _p.PlayerName,
                                Rank = _p.Rank
                            };
                            // The local AI result replaces the first existing entry with the same
                            // rank, or is appended if no rank matches; e.g. an AI ranked 3
                            // overwrites whichever entry in Global.Results had rank 3.
                            bool replace = false;
                            int j = 0;
                            while (j < Global.Results.Count)
                            {
                                if (Global.Results[j].Rank == localResult.Rank)
                                {
                                    Global.Results[j] = localResult;
                                    replace = true;
                                    break;
                                }
                                ++j;
                            }
                            if (!replace)
                            {
                                Global.Results.Add(localResult);
                            }
                        }
                    }
                }
                OnMomoGotGameResult(Global.Results);
            }
            else
            {
                //单机情况下排名表格YES
                Player me = RankOfPlayers.Find(p => p.IsMine);
                // RankOfPlayers must contain the local player, since Find returns null otherwise
                // and reading me.Rank then throws.
                StartCoroutine(MomoClient.Instance.GetSingleGameResult(this, string.Empty, me.Rank, Global.CurrentGameDifficulty, Global.GroupPropsUsage, Global.SinglePropsUsage, Global.BuffPropsUsage));
            }
        }

        private void OnLevelUp(object[] _o)
        {
            startNetworkCommunicationWithRetry(CommRefreshUser, 2);
        }

        protected override void doCommunication()
        {
            // Only CommRefreshUser is handled; any other code does nothing.
            byte code = CommunicationCode;
            switch (code)
            {
                case CommRefreshUser:
                    StartCoroutine(MomoClient.Instance.GetUserDetails(this, MomoClient.Instance.CurrentUser.Id));
                    break;
            }
        }

        private void Cleanup()
        {
            // The rank manager is looked up by name and skipped if absent; global ranks and state
            // are cleared either way.
            GameObject _pRankManager = GameObject.Find("PlayerRankManager");
            if (_pRankManager != null)
            {
                Destroy(_pRankManager);
            }
            Global.Ranks.Clear();
            Global.Clear();
        }

        #region 表格控制器第一的设置及表格样式大小的设置

        /// <summary>
        /// 表格计算个人排名的方法
        /// </summary>
        private void SetTable()
        {
            tables.Open(gameResult);
        }
        #endregion

        #region 表格控制器的第二个动画的开始以及音乐的播放

        /// <summary>
        /// 表格计算个人排名和播放音乐的方法
        /// </summary>
        private void ShowRanks()
        {
            PlayAudio();
            SetTable();
        }

        private void PlayAudio()
        {
            bool first_rank = false;
            string audio_key = string.Empty;
            string player_ch = string.Empty;
            AudioClip clip = null;
            // In a many-player game only the local player's own rank counts. In other game types
            // the win voice plays if anyone in the local player's group ranks 1, so a teammate at
            // rank 1 with self at rank 3 still gives audio_win.
            if (Global.CurrentRoom.GameType == MomoRoomGameType.ManyPlayerGame)
            {
                for (int i = 0; i < gameResult.Count; i++)
                {
                    if (gameResult[i] == null)
                    {
                        continue;
                    }
                    else if (MomoClient.CurrentPlayer.Id.Equals(gameResult[i].RoleId))
                    {
                        first_rank = (gameResult[i].Rank == 1);
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < gameResult.Count; i++)
                {
                    if (gameResult[i] == null)
                    {
                        continue;
                    }
                    else if (Global.CurrentRoom.MyGroup != Global.CurrentRoom.GetGroup(gameResult[i].RoleId))
                    {
                        continue;
                    }
                    else
                    {
                        first_rank = first_rank || (gameResult[i].Rank == 1);
                    }
                }
            }
            audio_key = (first_rank) ? "audio_win" : "audio_fail";
            player_ch = MomoClient.CurrentPlayer.GetMyCharacter();
            // The clip is looked up by the player's character, so each character has its own win
            // and fail voices.
            clip = AudioController.GetPersonalAudioClip(player_ch, audio_key);
            GlobalAudioPlay.PlayAudio(clip);
        }
        #endregion
        #region 网络相关

        private void OnMomoGotGameResult(List<MomoPlayerGameResult> results)
        {
            // gameResult is stored before the try block, so ShowRanks can use it even if the
            // processing below throws.
            gameResult = results;
            DialogWindow.Instance.HideDiaologWindow();
            try
            {
                GameAnalytics.PublishEvent("n_rank");

                // This flag is also set after single-player games, because
                // OnMomoGotSingleGameResult ends here too.
                PlayerPrefs.SetInt("FirstMultiplayerGame", 1);
                PlayerPrefs.Save();

                int nullCount = 0;
                for (int i = 0; i < gameResult.Count; i++)
                {
                    MomoPlayerGameResult gr = gameResult[i];

                    if (gr == null)
                    {
                        ++nullCount;
                    }
                    else if (MomoClient.CurrentPlayer.Id.Equals(gr.RoleId))
                    {
                        
                        expbar.Open(gr);
                        // After a level gain, the player properties and the room's copy of the
                        // local player info are refreshed.
                        if (gr.LevelAdded > 0)
                        {
                            UINetworkHelper.UpdatePlayerProperties();
                            Global.CurrentRoom.RefreshMyPlayerInfo();
                            Global.CurrentRoom.UpdateMyInfo();
                            
                        }
                        GameAnalytics.EarnCoinFromNetworkGame(gr.CoinsAdded);
                        // The loop stops at the local player's entry, so coins are reported once.
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            // ShowRanks runs outside the try block, so audio and the table still appear after an
            // exception above.
            ShowRanks();

        }

        private void OnMomoGotSingleGameResult(MomoPlayerGameResult result)
        {
            List<MomoPlayerGameResult> results = new List<MomoPlayerGameResult>();
            // Builds one result per ranked player in RankOfPlayers order. Only the local player's
            // entry carries the server result, and the others are empty results. Every entry, the
            // server one included, gets its name and rank from the local ranking.
            foreach (Player p in RankOfPlayers)
            {
                MomoPlayerGameResult r = p.IsMine ? result : new MomoPlayerGameResult(p.RoleId);
                r.Name = p.PlayerName;
                r.Rank = p.Rank;
                results.Add(r);
            }
            OnMomoGotGameResult(results);
        }

        protected void OnMomoGetUserDetailFailed(MomoRequestResult result)
        {
            DialogWindow.Instance.HideDiaologWindow();
			
			// Retryable failures go through the retry helper with a waiting message; all others
			// return to the Start scene.
			if(result.CanRetry)
			{
				PerformNetworkCommunicationRetry(result, GUIMessages.WaitingGettingGameResult);
			}
			else
			{
				OnReturnMainBtnClick();
			}
        }

        protected override void OnNetworkCommunicationCancel(DialogWindow.ButtonType buttonType)
        {
            OnReturnMainBtnClick();
        }
        #endregion

        private void LogFirstGameRank(bool firstRank)
        {
            // Logs the first win or fail once per mode. A separate PlayerPrefs flag for each mode
            // suppresses every later log.
            if (Global.IsNetworkGame)
            {
                // FirstMultiplayer_Win or FirstMultiplayer_Fail
                if (PlayerPrefs.GetInt("FirstMultiplayerRankLogged", 0) != 1)
                {
                    if (firstRank)
                    {
                        BackgroundCommunicator.Instance.LogEvent("FirstMultiplayer_Win");
                    }
                    else
                    {
                        BackgroundCommunicator.Instance.LogEvent("FirstMultiplayer_Fail");
                    }
                    PlayerPrefs.SetInt("FirstMultiplayerRankLogged", 1);
                
                }
            }
            else
            {
                // FirstSingle_Win or FirstSingle_Fail
                if (PlayerPrefs.GetInt("FirstSingleRankLogged", 0) != 1)
                {
                    if (firstRank)
                    {
                        BackgroundCommunicator.Instance.LogEvent("FirstSingle_Win");
                    }
                    else
                    {
                        BackgroundCommunicator.Instance.LogEvent("FirstSingle_Fail");
                    }
                    PlayerPrefs.SetInt("FirstSingleRankLogged", 1);
                }
            }
        }
    }
}
