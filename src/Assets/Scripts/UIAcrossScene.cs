/*
 * Starts a race in one of four modes and carries that start across the scene change, since the
 * object is kept alive with DontDestroyOnLoad. Each start method sets iType, gets player info (a
 * network query, or a locally built record for the newbie mode) and opens the loading scene. The
 * info callbacks then branch on iType, cache the players in GameManager and release the loading
 * screen. In multiplayer, the master-started event drives StartGame, which runs a countdown
 * coroutine that waits on getPlayerInfo before handing over to the Race level. A failed query is
 * either retried or ends in a dialog and a return to the Start scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UnityEngine;


namespace UI
{
	public class UIAcrossScene : MonoManager
	{
		/// <summary>
		/// Refers to the live instance from fcAwake until fcDestroy clears it.
		/// </summary>
		public static UIAcrossScene Instance;
		/// <summary>
		/// Mode set by the start methods: 1 multiplayer, 2 single, 3 newbie, 4 checkpoint. The
		/// result and failure handlers switch on it, so it must be set before any query is issued.
		/// </summary>
		int iType;
		
		protected override void fcAwake()
		{
			base.fcAwake();
			Instance = this;
			// Kept across scene loads so the pending query and the GotoGame coroutine survive the
			// move to the loading and Race scenes.
			DontDestroyOnLoad(pGameObject);
		}
		
		protected override void fcStart()
		{
			base.fcStart();
			
			UINetworkHelper.RegisterNetworkCallbacks(pGameObject);
			// Multiplayer starts arrive through this event, and fcOnDestroy unsubscribes from it.
			UINetworkHelper.CurrentInstance.MasterStartedGame += StartGame;
		}
		
		protected override void fcOnDestroy()
		{
			UINetworkHelper.RemoveNetworkCallbacks(pGameObject);
			// CurrentInstance can be null at this point, so the unsubscribe is guarded.
			if (UINetworkHelper.CurrentInstance != null)
			{
				UINetworkHelper.CurrentInstance.MasterStartedGame -= StartGame;
			}
			
			base.fcOnDestroy();
		}
		
		/// <summary>
		/// Set by fcMultiplayer once the player info is cached; GotoGame spins until it is true.
		/// </summary>
		bool getPlayerInfo = false;
		bool isWaiting;
		/// <summary>
		/// Unix time in milliseconds at which StartGame began the query; failure handling gives up
		/// 30000 ms after it.
		/// </summary>
		long queryStartTime;
		string[] roleIds;

		/// <summary>
		/// Counts retries. Once three retries have run, the next failure is final.
		/// </summary>
		int queryRetryCounter = 0;
		
		/// <summary>
		/// Routes received player info to the handler for the current iType; any other value drops
		/// the data.
		/// </summary>
		private void OnMomoGotPlayerInfos(IList<MomoPlayerInfo> data)
		{
			switch (iType)
			{
				case 1:
					fcMultiplayer(data);
					break;
				case 2:
					fcSingle(data);
					break;
				case 3:
					fcNewbol(data);
					break;
				case 4:
					fcCheckpoint(data);
					break;
				default:
					break;
			}
		}

		private void OnMomoGetPlayerInfoFailed(MomoRequestResult result)
		{
			// Gives up when the result is not retryable, when 30 seconds have passed since
			// queryStartTime, or when three retries are spent. For example, a retryable failure at
			// 12 s with one retry done schedules Retry instead.
			if (!result.CanRetry
			                || MomoUtility.GetCurrentUnixTimestampMilliSeconds() - queryStartTime >= 30000
				|| queryRetryCounter >= 3) {
				// In every give-up case a return to the Start scene is scheduled 5 seconds out,
				// alongside the mode's own failure handling.
				StartCoroutine(ReturnMainDelayed());

				switch (iType)
				{
					case 1:
						fcMultiplayerFailed(result);
						break;
					case 2:
						fcSingleFailed(result);
						break;
					case 3:
						fcNewbolFailed(result);
						break;
					case 4:
						fcCheckpointFailed(result);
						break;
					default:
						break;
				}
			} else {
				StartCoroutine(Retry());
			}
		}
		
		void ReturnMain(DialogWindow.ButtonType button)
		{
			Application.LoadLevelAsync("Start");
		}
		
		/// <summary>
		/// Loads the Start scene after a 5 second pause, passing OK as if that dialog button had
		/// been pressed.
		/// </summary>
		IEnumerator ReturnMainDelayed()
		{
			yield return new WaitForSeconds(5.0f);
			ReturnMain(DialogWindow.ButtonType.BUTTON_OK);
		}
		
		/// <summary>
		/// Clears the singleton and, if the object still exists, stops every coroutine on it before
		/// destroying it. GotoGame and fcSingle call this as their last step.
		/// </summary>
		void fcDestroy()
		{
			Instance = null;
			if (pGameObject)
			{
				StopAllCoroutines();
				Destroy(pGameObject);
			}
		}
		
		public void fcStartMultiplayerGames()
		{
			// Only the networked path closes the room and asks the master to start. Offline play
			// prepares the room's race data and goes through the newbie start with a locally built
			// player.
			if (Global.IsNetworkGame)
			{	
				iType = 1;
				PhotonNetwork.room.open = false;
				UINetworkHelper.CurrentInstance.MasterStartGame();
			}
			else
			{
				Global.CurrentRoom.PrepareDataForRace();
				fcStartNewbol();
			}
		}

		/// <summary>
		/// Handler for MasterStartedGame. An empty map or player list leaves the room; otherwise it
		/// records the map and starts both the player-info query and the countdown.
		/// </summary>
		void StartGame(string map, string playerList)
		{
			iType = 1;
			
			if (string.IsNullOrEmpty(map) || string.IsNullOrEmpty(playerList))
			{
				if (Debug.isDebugBuild)
					NGUIDebug.Log("Wrong data for start game, will leave current room!");
				
				Debug.LogError("Wrong data for start game, will leave current room!");
				StartCoroutine(LeaveCurrentGame());
				return;
			}

			Global.CurrentMap = map;

			if (QuickPlayVC.CurrentInstance != null) {
				QuickPlayVC.CurrentInstance.OnMasterSetMap(Global.CurrentMap, false);
			}

			// The whole player list string becomes the single role id sent to the query.
			roleIds = new string[1];
			roleIds[0] = playerList;
			// These flags are reset before the query so that GotoGame waits for this query's
			// result.
			isWaiting = true;
			getPlayerInfo = false;
			queryStartTime = MomoUtility.GetCurrentUnixTimestampMilliSeconds();
			QueryPlayerInfo();
			
			StartCoroutine(GotoGame());
		}

		/// <summary>
		/// Countdown and scene handoff for multiplayer. It shows 5, then 4, 3, 2, 1 one second
		/// apart, pauses the Photon message queue, opens the loading scene and preloads audio, then
		/// waits for getPlayerInfo.
		/// </summary>
		IEnumerator GotoGame()
		{
			DialogWindow.ShowLog("Starting GotoGame1...");
			
			PhotonNetwork.room.open = false;
				
			if (string.IsNullOrEmpty(Global.CurrentMap))
			{
				if (Debug.isDebugBuild)
					NGUIDebug.Log("Current map is empty, quitting game...");
				
				DialogWindow.ShowLogError("Current map is empty, quitting game...");
				
				DialogWindow.Instance.SetButtonText(GUIMessages.ButtonDefaultYes,GUIMessages.ButtonDefaultYes);
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY,
				                                 GUIMessages.FailStartGame,
				                                 ReturnMain);
					
				StartCoroutine(LeaveCurrentGame());
				yield break;
			}
			
			UIOnlineGame.SStartCountdown(5);
			for(int i = 4; i > 0; i--)
			{
				yield return new WaitForSeconds(1f);
				UIOnlineGame.SStartCountdown(i);
			}		
			
			// Photon stops dispatching incoming messages from here on, so none are handled while
			// levels load.
			PhotonNetwork.isMessageQueueRunning = false;
			yield return new WaitForSeconds(1f);
			DialogWindow.ShowLog("currentMap is ", Global.CurrentMap);
			LoadingVC.fcLoadLoadingPhoton("Race", "Start", true);

            yield return StartCoroutine(AudioController.PreloadCommonAudios());
            yield return StartCoroutine(AudioController.PreloadMapAudios());

            LoadingVC.fcSetSpeed(1);
			UIManager.SPlayHide();
			
			
			// Blocks until fcMultiplayer sets getPlayerInfo. If the query fails instead, this loop
			// keeps waiting while ReturnMainDelayed loads the Start scene.
			while (!getPlayerInfo)
			{
				yield return null;
			}
			
			DialogWindow.ShowLog("Switching to game scene...");
	
			// StartGame, the only starter of GotoGame, sets isWaiting to true. This block then
			// removes this player's networked objects, stores the room name, marks the Race level
			// in the room properties and keeps the network paused for the level load.
			if (isWaiting)
			{
				if (PhotonNetwork.player != null)
				{
					PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
				}
				
				if (PhotonNetwork.room != null)
				{
					Global.NetworkRoom = PhotonNetwork.room.name;
				}

				PhotonNetwork.networkingPeer.SetLevelInPropsIfSynced("Race");
				PhotonNetwork.isMessageQueueRunning = false;
				PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = true;
				LoadingVC.fcSetExternal(false);
			}

			fcDestroy();
		}

		/// <summary>
		/// Closes the loading view, leaves the Photon game, pops the current view and loads the
		/// Start scene through the loading screen.
		/// </summary>
		IEnumerator LeaveCurrentGame()
		{
			UILoading.Close();
			UINetworkHelper.LeaveGameStatic();
			UIManager.SPopViewController();
			LoadingVC.fcLoadLoadingPhoton("Start", "Start", false);
			yield break;
		}

		private void fcMultiplayer(IList<MomoPlayerInfo> data)
		{
			DialogWindow.ShowLog("Received player info, player count: ", data.Count);
			
			for (int i = 0; i < data.Count; i++)
			{
				// Null entries are skipped; the rest are cached by Id.
				if (data[i] != null) {
					GameManager.SetCache(data[i].Id, data[i]);
				}
			}
			
			getPlayerInfo = true;
		}

		private void fcMultiplayerFailed(MomoRequestResult result)
		{
			// The failure's ResultObject is appended to the message shown to the player.
			string txt = GUIMessages.FailEnterGame + result.ResultObject;
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, txt);
			GameAnalytics.PublishEvent("n_leave_query_failure");
			StartCoroutine(LeaveCurrentGame());
		}

		/// <summary>
		/// Waits half a second, counts the retry, then sends the same query again with the current
		/// roleIds.
		/// </summary>
		IEnumerator Retry() {
			yield return new WaitForSeconds(0.5f);
			queryRetryCounter++;
			QueryPlayerInfo();
		}

		void QueryPlayerInfo() {
			// A room holding only this player, with AI enabled, uses the robot variant of the
			// query; otherwise the normal query runs.
			if (PhotonNetwork.room != null &&  PhotonNetwork.room.playerCount == 1 && Global.HasAI) {

				StartCoroutine(MomoClient.Instance.GetPlayerInfosRobots(this, roleIds, Global.CurrentMap));
			} else {
				StartCoroutine(MomoClient.Instance.GetPlayerInfos(this, roleIds, Global.CurrentMap));
			}
		}

		public  void fcStartSingle()
		{
			iType = 2;
			
			// Fills the free seats with random AIs for the current difficulty (a maximum of 4
			// players gives 3 AIs) and caches them before the local player's query is sent.
			Global.AIs = AIManager.GetRandomAI(Global.CurrentGameDifficulty, GameSettings.GetMaxPlayers() - 1);
			foreach (AIInfo ai in Global.AIs) {
				GameManager.SetCache(ai.Id, ai.Data);
			}

			roleIds = new string[]{ MomoClient.Instance.CurrentUser.PlayerInfo.Id };
			QueryPlayerInfo();

			LoadingVC.fcLoadLoading("Race", "Start", true);
		}

		private  void fcSingle(IList<MomoPlayerInfo> data)
		{
			DialogWindow.ShowLog("[OnMomoGotPlayerInfos]: ", data.Count);
			
			foreach(MomoPlayerInfo info in data)
			{
				GameManager.SetCache(info.Id, info);
			}
			
			// Without a map, the info is still cached, but the loading screen is not released and
			// the object stays alive.
			if (Global.IsCurrentMapSet == false)
			{
				DialogWindow.ShowLogError("Map is not selected");
				return;
			}

			GameAnalytics.PublishEvent("p_start");

			LoadingVC.fcSetExternal(false);
			
			fcDestroy();
		}
		
		private  void fcSingleFailed(MomoRequestResult result)
		{
			DialogWindow.ShowLogError("[OnMomoGetPlayerInfoFailed]", result.ToString());
			if (DialogWindow.Instance)
			{
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, GUIMessages.FailGetPlayerInfo, ReturnMain);
			}
			else
			{
				ReturnMain(DialogWindow.ButtonType.BUTTON_OK);
			}
		}

		public void fcStartNewbol()
		{
			// iType is set first because the data goes straight to OnMomoGotPlayerInfos, which
			// then takes the fcNewbol branch with no network query.
			iType = 3;	
			LoadingVC.fcLoadLoading("Race", "Start", true);
			IList<MomoPlayerInfo> data = new List<MomoPlayerInfo>();
			
			MomoPlayerInfo info = new MomoPlayerInfo(MomoClient.CurrentPlayer.Id);
			
			info.Character = CharacterManager.NewbieCharacter;
			info.Skill = "01";
			info.SkillCDTime = 60;
			
			data.Add(info);
			
			OnMomoGotPlayerInfos(data);
		}

		private void fcNewbolReturn(DialogWindow.ButtonType button)
		{
			Application.LoadLevel("Start");
		}

		private  void fcNewbol(IList<MomoPlayerInfo> data)
		{
			foreach(MomoPlayerInfo info in data)
			{
				GameManager.SetCache(info.Id, info);
			}
			
			// Marks the race as the newbie game; fcCheckpoint sets the same flag to false.
			Global.IsNoobGame = true;
			
			LoadingVC.fcSetExternal(false);
		}

		private  void fcNewbolFailed(MomoRequestResult result)
		{		
			// Closing the dialog calls fcNewbolReturn, which loads the Start scene synchronously.
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, GUIMessages.FailGetPlayerInfo, fcNewbolReturn);
		}

		public void fcStartCheckpoint()
		{
			iType = 4;
			
			roleIds = new string[]{ MomoClient.Instance.CurrentUser.PlayerInfo.Id };

			QueryPlayerInfo();

			LoadingVC.fcLoadLoading("Race", "Start", true);
		}

		private void fcCheckpointReturn(DialogWindow.ButtonType button)
		{
			Application.LoadLevel("Start");
		}

		private  void fcCheckpoint(IList<MomoPlayerInfo> data)
		{
			foreach(MomoPlayerInfo info in data)
			{
				GameManager.SetCache(info.Id, info);
			}
			
			Global.IsNoobGame = false;
			
			LoadingVC.fcSetExternal(false);
		}

		private  void fcCheckpointFailed(MomoRequestResult result)
		{		
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, GUIMessages.FailGetPlayerInfo, fcCheckpointReturn);
		}
	}
}
