/*
 * Drives the quick-play waiting room: it tracks players entering and leaving, seats them at fixed
 * positions, shows map and player-count messages, and controls the master's start and map button.
 * fcAwake reads the player thresholds and publishes the instance as CurrentInstance. fcStart hooks
 * the network helper events, resets Global, spawns the local player and, if the room already has
 * enough players, blocks leaving for two seconds. The isGameStarting flag is shared by most
 * members: it blocks leaving, repeated starts and Update's button handling, and coroutines clear
 * it after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server;
using LorvaTo.Server.Configs;
using UI;

public class QuickPlayVC : UIViewController
{
    public QuickPlayPlayerPosition[] PlayerPositions;

    [HideInInspector]
    public List<QuickPlayPlayer> Players;
    public UIMap MapBtn;
    public UIMultiplayerMessageRoll Message;
    public AudioSource asPlayerEnterAudio;

    public GameObject goMask;

    public GameObject SelectMapButton, StartButton;
    public UIMultiplayerSetMasterButton SetMaterButton;
    public UISprite CurrentMapSprite;

    public UICallBack cbClose;

    bool  isSelectingMap, isGameStarting;
    int minimalGamePlayers;
	public static QuickPlayVC CurrentInstance{ get; private set; }

	public QuickPlayPlayer MyPlayer{ get; private set; }

    bool isJuniorPlayer;
    /// <summary>
    /// The default of 10 is replaced in fcAwake by the configured AI entry level.
    /// </summary>
    int juniorLevel = 10;

    bool quickGameStarterAdded;

	protected override void fcAwake ()
	{
		base.fcAwake ();
        minimalGamePlayers = GameSettings.GetMinPlayers();
        juniorLevel = Config.Systems.AIEnterLevel;
        // A level equal to the threshold still counts as junior.
        isJuniorPlayer = MomoClient.CurrentPlayer.Level <= juniorLevel;

		Players = new List<QuickPlayPlayer> ();
		CurrentInstance = this;
	}

	protected override void fcStart ()
	{
		base.fcStart ();

		
		// Shows the random-map icon until the master sends a choice.
		OnMasterSetMap ("", true);
		UINetworkHelper.CurrentInstance.OnMasterSetMap += OnMasterSetMap;
		UINetworkHelper.CurrentInstance.MasterStartedGame += this.OnMasterStartGame;
		UINetworkHelper.RegisterNetworkCallbacks (gameObject);

		UIEventListener.Get (SelectMapButton).onClick = OnSelectMapButtonClicked;
		UIEventListener.Get (StartButton).onClick = OnStartButtonClicked;
		
		Global.Clear ();
		Global.IsNetworkGame = true;

		PhotonNetwork.isMessageQueueRunning = true;
		SetMaterButton.fcSet (false);

		UINetworkHelper.CurrentInstance.SpawnMyPlayer ();
		if (PhotonNetwork.room.playerCount >= minimalGamePlayers) {
			isGameStarting = true;
			StartCoroutine (EnableReturnButton ());
		}

	} 

	protected override void fcOnEnable ()
	{
		base.fcOnEnable ();

		// The return button finds ReturnLast by its name through EventDelegate, so renaming that
		// method breaks the button.
		UIPTop.SHideOrShowReturnButton (true, new EventDelegate (this, "ReturnLast"));
	}

	protected override void fcOnDisable ()
	{
		base.fcOnDisable ();
	}

	protected override void fcOnDestroy ()
	{
		CurrentInstance = null;

		UINetworkHelper.RemoveNetworkCallbacks (gameObject);
		if (UINetworkHelper.CurrentInstance != null) {
			UINetworkHelper.CurrentInstance.OnMasterSetMap -= OnMasterSetMap;
			UINetworkHelper.CurrentInstance.MasterStartedGame -= this.OnMasterStartGame;
		}

		base.fcOnDestroy ();
	}

	protected override void StartWhenAllReady ()
	{
		for (int i = 0; i < PlayerPositions.Length; i++) {
			PlayerPositions [i].SetPlayer ();
		}
	}

	IEnumerator EnableReturnButton ()
	{
		yield return new WaitForSeconds (2f);
		isGameStarting = false;
	}

	void Update ()
	{
        // While connected and not starting, a master in a room with enough players gets the start
        // button. A junior master alone in the room gets a QuickPlayStarter instead, added once.
        if (PhotonNetwork.connected && !isGameStarting)
        {
            if (PhotonNetwork.room.playerCount >= minimalGamePlayers)
            {
                if (PhotonNetwork.isMasterClient && SetMaterButton != null) {
				SetMaterButton.fcSet (true);
                }
            }
            else if ((isJuniorPlayer) &&
                        PhotonNetwork.room.playerCount == 1 &&
                        PhotonNetwork.isMasterClient &&
                        !quickGameStarterAdded)
            {
                gameObject.AddComponent<QuickPlayStarter>();
                quickGameStarterAdded = true;
            }
		}
	}

	public void SetMinGamePlayers (int playersCount)
	{
		minimalGamePlayers = playersCount;
	}

	public QuickPlayPlayer FindPlayerById (string id)
	{
		for (int i = 0; i < Players.Count; i++) {
			if (Players [i].RoleId.Equals (id)) {
				return Players [i];
			}
		}

		return null;
	}

	#region Master Network Events
	public void OnMasterSetMap (string map, bool isRandomMap)
	{
		if (isRandomMap) {
			CurrentMapSprite.spriteName = "UIMap_Icon_RandomShow";
		} else {
			// For example, map "A" gives the sprite "UIMap_Icon_AShow".
			CurrentMapSprite.spriteName = "UIMap_Icon_" + map + "Show";
		}
	}

	public void OnMasterStartGame (string map, string playerList)
	{
		// Stopping coroutines cancels any pending EnableReturnButton or ResetStartButton. That
		// keeps isGameStarting true and the mask up once the master has started.
		StopAllCoroutines ();
		isGameStarting = true;
		MaskManage (true);
	}
	#endregion

	#region Button EventListeners
	void OnStartButtonClicked (GameObject obj)
	{
		MasterStartGame ();
		MaskManage (true);
	}

	void OnSelectMapButtonClicked (GameObject obj)
	{
		if (PhotonNetwork.isMasterClient) {
			isSelectingMap = true;
		}
	}

	void ReturnLast ()
	{
		if (isGameStarting) {
			return;
		}
		
		GameAnalytics.PublishEvent ("n_leave_room");
		UINetworkHelper.CurrentInstance.LeaveGame ();
		UIManager.SPopViewController ();
	}
	#endregion

	#region network logic
	void MasterStartGame ()
	{
        if (isGameStarting)
            return;

        isGameStarting = true;
		// Stopping earlier coroutines first keeps an older reset from clearing the flag too soon.
		StopAllCoroutines ();
		UIAcrossScene.Instance.fcStartMultiplayerGames ();
		SetMaterButton.fcSet (false);
		StartCoroutine (ResetStartButton ());
	}

	IEnumerator ResetStartButton ()
	{
		// After 3 seconds the flag and mask are cleared, so the start can be tried again.
		// OnMasterStartGame stops this coroutine first.
		yield return new WaitForSeconds (3);
		isGameStarting = false;
		MaskManage (false);
	}

	void MapSelected (params object[] _o)
	{
        // Nothing is sent or logged until Global holds a chosen map.
        if (Global.IsCurrentMapSet)
        {
            UINetworkHelper.CurrentInstance.MasterSetMap(Global.CurrentMap, Global.IsRandomMap);
            GameAnalytics.PublishEvent(Global.CurrentMap);
        }
	}
	#endregion

	#region MonoBehaviour UI events and the network events
	public void MaskManage (bool _ac)
	{
		goMask.SetActive (_ac);
	}

	public void PlayerEntered (QuickPlayPlayer player)
	{
		lock (Players) {
            if (PhotonNetwork.isMasterClient)
            {
                // The master seats the new player at the lowest position that no listed player
                // holds. The new player is not yet in Players, so its own old position is ignored.
                // With positions 0 and 2 taken, it gets 1; if every position is taken, none is
                // set.
                for (int i = 0; i < PlayerPositions.Length; i++)
                {
                    bool posIsOccupied = false;
                    foreach (QuickPlayPlayer quickPlayer in Players)
                    {
                        if (quickPlayer.Position == i)
                        {
                            posIsOccupied = true;
                            break;
                        }
                    }
                    if (!posIsOccupied)
                    {
                        player.MasterSetPosition(i);
                        break;
                    }
                }
            }
            // Repeated entry events do not duplicate the player.
            if (!Players.Contains (player)) {
				Players.Add (player);
			}

			if (player.IsMine) {
				MyPlayer = player;
				// The local player is always shown in slot 0.
				PlayerPositions [0].SetPlayer (MyPlayer, cbClose);
				PlayerPositions [0].fcSetActive (true);
			}

			// The message set index is the player count minus one, so 1 player selects the
			// one-player messages. SetValue ignores indexes outside 0 to 2.
			Message.SetValue (Players.Count - 1);
            RefreshDisplay();

        }

		if (asPlayerEnterAudio.gameObject.activeInHierarchy)
			asPlayerEnterAudio.Play ();
	}

	public void RefreshDisplay ()
	{
		lock (Players) {
			int count = 0;

            // The start button is enabled only for the master, and only when the room has the
            // minimum number of players.
            if (Players.Count >= GameSettings.GetMinPlayers() && PhotonNetwork.isMasterClient)
            {
                SetMaterButton.fcSet(true);
            }
            else
            {
                SetMaterButton.fcSet(false);
            }
            if (PhotonNetwork.isMasterClient)
                SetMaterButton.fcSetMap(true);
                
            // Slots from 1 upward take Players in list order and skip the local player, and any
            // leftover active slots are unbound. Tracing Players [A, Me, B] with 4 positions: slot
            // 1 gets A, slot 2 skips Me and gets B, and slot 3 is unbound.
            for (int i = 1; i < PlayerPositions.Length; i++)
            {
                QuickPlayPlayerPosition newPosition = PlayerPositions[i];
                if (count < Players.Count && Players[count].IsMine)
                {
                    count++;
                }
                if (count < Players.Count)
                {
                    newPosition.fcSetActive(true);
                    newPosition.SetPlayer(Players[count], cbClose);
                }
                else if (newPosition.gameObject.activeSelf)
                {
                    newPosition.UnboundPlayer();
                }

                count++;
            }
        }
	}

    public Transform GetPosition(int position)
    {
        // The index goes straight into PlayerPositions, so it must lie within that array.
        return PlayerPositions[position].transform;
    }

	public void PlayerLeft (QuickPlayPlayer player)
	{
		lock (Players) {
			if (Players.Contains (player)) {
				Players.Remove (player);
			}

			RefreshDisplay ();
		}

		// The message is updated after the lock is released, using the count after removal.
		Message.SetValue (Players.Count - 1);
	}

	#endregion

	void OnMasterClientSwitched (PhotonPlayer newMasterClient)
	{
		MasterSwitched ();
	}

	void OnPhotonPlayerDisconnected (PhotonPlayer player)
	{
        if (PhotonNetwork.isMasterClient)
        {
            // Only the master clears the RPCs buffered by the departed player.
            PhotonNetwork.RemoveRPCs(player);
        }
        if (PhotonNetwork.room.playerCount < minimalGamePlayers)
        {
            // Below the minimum the room is reopened so that others can join.
            PhotonNetwork.room.open = true;
            if (PhotonNetwork.isMasterClient)
            {
                SetMaterButton.fcSet(false);
                SetMaterButton.fcSetMap(true);
            }
        }
	}

	void OnDisconnectedFromPhoton ()
	{
		UIManager.SPopViewController ();
	}

	public void MasterSwitched ()
	{
		// Each active position refreshes its master marker. A client that became master gets the
		// button and runs ViewWillAppear to send any pending map choice.
		lock (Players) {
			foreach (var position in PlayerPositions) {
				if (position.gameObject.activeSelf) {
					position.UpdateMaster ();
				}
			}

			if (PhotonNetwork.isMasterClient) {
				SetMaterButton.fcSet (true);
				ViewWillAppear ();
			} else {
				SetMaterButton.fcSet (false);
			}
		}
	}

	public override void ViewWillAppear ()
	{
		base.ViewWillAppear ();

        // A map chosen after clicking Select Map is sent once, and only from the master; the
        // pending flag is then cleared.
        if (PhotonNetwork.isMasterClient && isSelectingMap && !string.IsNullOrEmpty(Global.CurrentMap)) {
            UINetworkHelper.CurrentInstance.MasterSetMap(Global.CurrentMap, false);
			isSelectingMap = false;
		}
	}
}
