/*
 * Drives the Photon client for the menu and lobby layer through one live instance,
 * CurrentInstance. Awake configures PhotonNetwork and routes Photon events into the C# events
 * here. Connect builds authentication from the logged-in player and connects. StartConnectionCheck
 * then polls CheckConnection, which reconnects after a drop and joins the lobby once
 * authenticated. Operations that need the lobby wait in a coroutine until IsReadyForUIOp holds.
 */
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;
using LorvaTo.Server.Shared;
using Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Network Service
/// </summary>
public class UINetworkHelper : Photon.MonoBehaviour
{
	/// <summary>
	/// Set by each Awake; the static helpers that start coroutines need it to be alive.
	/// </summary>
	public static UINetworkHelper CurrentInstance { get; private set; }

	public string LastLeftRoomName { get; private set; }

	/// <summary>
	/// Cleared after the first Awake, so the peer's original retry allowance is saved only once per
	/// process.
	/// </summary>
	private static bool doGlobalInitialization = true;
    /// <summary>
    /// Set by Connect; until then StartConnectionCheck does nothing.
    /// </summary>
    private static bool firstConnectInitiated = false;

	private const string PhotonServerVersion = "1.1.4.1";

	/// <summary>
	/// Event codes handled by EventCallback; any other code is ignored.
	/// </summary>
	private const byte FatalErrorEventCode = 2;
	private const byte MasterStartGameEventCode = 11;
	private const byte MapSelectedEventCode = 12;
	private const byte RoomListPageEventCode = 30;
	/// <summary>
	/// Rooms per server page; used to turn a room total into a page count.
	/// </summary>
	private const int RoomListPageSize = 8;

	public delegate void FatalErrorEvent(string data);
	public event FatalErrorEvent FatalError;

	public delegate void MasterStartGameEvent(string map, string playerList);
	public event MasterStartGameEvent MasterStartedGame;

	public delegate void MasterSetMapEvent(string map, bool isRandomMap);
	public event MasterSetMapEvent OnMasterSetMap;

	public event EventHandler OnDisconnected = null;

	private bool connectionCheckStarted = false;

	private string[] tempGameServers;

	/// <summary>
	/// Keeps CheckConnection from issuing JoinLobby again while a lobby join is pending.
	/// </summary>
	private bool isJoiningLobby = false;

	/// <summary>
	/// Static, so a changed token is noticed even after the helper is recreated.
	/// </summary>
	private static string lastAccessToken = null;

	/// <summary>
	/// Scratch table reused by UpdatePlayerProperties and cleared on each call.
	/// </summary>
	private static ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();

	private Dictionary<byte, object> refreshGameRoomParams = new Dictionary<byte, object>();

	private Dictionary<byte, object> getGameRoomPageParams = new Dictionary<byte, object>();

	private void Awake()
	{
		// The previous instance stops receiving Photon mono messages before this one takes over.
		if (CurrentInstance != null)
		{
			RemoveNetworkCallbacks(CurrentInstance.gameObject);
		}
		CurrentInstance = this;

		if (!PhotonNetwork.CrcCheckEnabled)
		{
			PhotonNetwork.CrcCheckEnabled = true;
		}

		if (doGlobalInitialization)
		{
			// The saved value is restored on every Awake, which undoes any change made during a
			// session.
			NetworkSettings.DefaultPhotonCommandRetry = PhotonNetwork.networkingPeer.SentCountAllowance;
			doGlobalInitialization = false;
		}
		PhotonNetwork.networkingPeer.SentCountAllowance = NetworkSettings.DefaultPhotonCommandRetry;
		PhotonNetwork.StopBackgroundThreadWhenApplicationPause = true;

		if (!PhotonNetwork.isMessageQueueRunning)
		{
			PhotonNetwork.isMessageQueueRunning = true;
		}
		if (!PhotonNetwork.isMessageQueueDispatching)
		{
			PhotonNetwork.isMessageQueueDispatching = true;
		}

		PhotonNetwork.lobby = NetworkUtils.Lobby;
		PhotonNetwork.autoJoinLobby = true;
		PhotonNetwork.OnEventCall += EventCallback;

		RegisterNetworkCallbacks(gameObject);
		// Both this object and the NetworkRoom object receive Photon's mono message callbacks.
		RegisterNetworkCallbacks(NetworkRoom.Instance.gameObject);
	}

	private void OnDestroy()
	{
		// A newer instance may have replaced this one in its Awake, so the reference is cleared
		// only if it still points here.
		if (object.ReferenceEquals(CurrentInstance, this))
		{
			CurrentInstance = null;
		}
		PhotonNetwork.OnEventCall -= EventCallback;
	}

	/// <summary>
	/// Polling stops while paused and restarts on resume, still subject to the first-connect guard.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			StopConnectionCheck();
		}
		else
		{
			StartConnectionCheck();
		}
	}

	public void SelectGameServer()
	{
		if (MomoClient.Instance.CurrentServer.HasMultipleGameServer)
		{
			CurrentInstance.StartCoroutine(StartServerDetection());
		}
	}

	/// <summary>
	/// Pings the first two game servers until both finish or NetworkCheckInterval seconds of real
	/// time pass. A negative time counts as no reply. If server index 1 has none, index 0 wins;
	/// else if index 0 has none, index 1 wins; otherwise the lower time wins, with ties going to
	/// index 0. For example, 80 and 40 selects index 1.
	/// </summary>
	private IEnumerator StartServerDetection()
	{
		tempGameServers = MomoClient.Instance.CurrentServer.GetGameServers();

		// GetGameServers must return at least two entries.
		Ping ping1 = new Ping(tempGameServers[0]);
		Ping ping2 = new Ping(tempGameServers[1]);

		float pingDeadline = Time.realtimeSinceStartup + Config.Systems.NetworkCheckInterval;
		while ((!ping1.isDone || !ping2.isDone) && Time.realtimeSinceStartup < pingDeadline)
		{
			yield return null;
		}

		int serverIndex = 0;
		if (ping2.time < 0)
		{
			serverIndex = 0;
		}
		else if (ping1.time < 0)
		{
			serverIndex = 1;
		}
		else if (ping1.time <= ping2.time)
		{
			serverIndex = 0;
		}
		else
		{
			serverIndex = 1;
		}

		MomoClient.Instance.CurrentServer.SelectOneGameServer(tempGameServers[serverIndex]);
	}

	/// <summary>
	/// While Photon reports it is calling the mono message targets, the add is deferred by a
	/// coroutine on CurrentInstance until that ends. This keeps the target set from changing
	/// mid-dispatch.
	/// </summary>
	public static void RegisterNetworkCallbacks(GameObject go)
	{
		if (PhotonNetwork.IsCallingSendMonoMessageTargets)
		{
			CurrentInstance.StartCoroutine(CurrentInstance.RegisterNetworkCallbacksLater(go));
		}
		else
		{
			AddNetworkCallbacks(go);
		}
	}

	public static void RemoveNetworkCallbacks(GameObject go)
	{
		if (PhotonNetwork.SendMonoMessageTargets != null)
		{
			lock (PhotonNetwork.SendMonoMessageTargets)
			{
				if (PhotonNetwork.SendMonoMessageTargets.Contains(go))
				{
					PhotonNetwork.SendMonoMessageTargets.Remove(go);
				}
			}
		}
	}

	private IEnumerator RegisterNetworkCallbacksLater(GameObject go)
	{
		while (PhotonNetwork.IsCallingSendMonoMessageTargets)
		{
			yield return null;
		}
		AddNetworkCallbacks(go);
	}

	/// <summary>
	/// Creates the target set on first use and adds each object once, under the set's lock.
	/// </summary>
	private static void AddNetworkCallbacks(GameObject go)
	{
		if (PhotonNetwork.SendMonoMessageTargets == null)
		{
			PhotonNetwork.SendMonoMessageTargets = new HashSet<GameObject>();
		}
		lock (PhotonNetwork.SendMonoMessageTargets)
		{
			if (!PhotonNetwork.SendMonoMessageTargets.Contains(go))
			{
				PhotonNetwork.SendMonoMessageTargets.Add(go);
			}
		}
	}

	#region Network Helpers

	/// <summary>
	/// True only when connected to the master server and in the lobby.
	/// </summary>
	protected static bool IsReadyForUIOp
	{
		get
		{
            return PhotonNetwork.connected
                   && PhotonNetwork.Server == ServerConnection.MasterServer
                   && PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby;
		}
	}

	/// <summary>
	/// Marks the first connect, which enables connection checks. When logged in and the player id
	/// or access token differs from the last used, it resets the player name and the auth
	/// parameters (token, device info and user id, comma joined). If not connected, it targets the
	/// current game server, connects and pushes player properties.
	/// </summary>
	public static void Connect()
	{
        firstConnectInitiated = true;

		if (MomoClient.Instance.IsLoggedIn)
		{
			if (!MomoClient.CurrentPlayer.Id.Equals(PhotonNetwork.playerName) || !MomoClient.Instance.CurrentUser.AccessToken.Equals(lastAccessToken))
			{
				PhotonNetwork.playerName = MomoClient.CurrentPlayer.Id;
				PhotonNetwork.AuthValues = new AuthenticationValues();
                PhotonNetwork.AuthValues.AuthParameters = string.Format(
                    "{0},{1},{2}",
                    MomoClient.Instance.CurrentUser.AccessToken,
                    MomoUtility.GetDeviceInfo(),
                    MomoClient.Instance.CurrentUser.Id);
                lastAccessToken = MomoClient.Instance.CurrentUser.AccessToken;
			}
		}
		if (!PhotonNetwork.connected)
		{
			PhotonNetwork.autoJoinLobby = true;
			if (!PhotonNetwork.PhotonServerSettings.ServerAddress.Equals(MomoClient.Instance.CurrentServer.GameServer))
			{
				PhotonNetwork.PhotonServerSettings.ServerAddress = MomoClient.Instance.CurrentServer.GameServer;
			}
			PhotonNetwork.ConnectUsingSettings(PhotonServerVersion);
			UpdatePlayerProperties();
		}
	}

	/// <summary>
	/// Polling stops first; otherwise CheckConnection would call Connect again once the peer is
	/// disconnected.
	/// </summary>
	public static void Disconnect()
	{
		if (CurrentInstance != null)
		{
			CurrentInstance.StopConnectionCheck();
		}
		PhotonNetwork.Disconnect();
	}

	/// <summary>
	/// Waits frame by frame while the current server still reports multiple game servers, then
	/// connects.
	/// </summary>
	private static IEnumerator ConnectLater()
	{
		while (MomoClient.Instance.CurrentServer.HasMultipleGameServer)
		{
			yield return null;
		}
		Connect();
	}

	public static void JoinGame(string roomName)
	{
		PhotonNetwork.JoinRoom(roomName);
	}

	public void JustDisconnect()
	{
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		}
	}

    /// <summary>
    /// Turns the message queue and lobby auto-join back on. When in a room, it stores the room
    /// name, then removes this player's RPCs and networked objects before leaving.
    /// </summary>
    public void LeaveGame()
	{
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.isMessageQueueDispatching = true;
		PhotonNetwork.autoJoinLobby = true;
		if (PhotonNetwork.connected && PhotonNetwork.room != null)
		{
            LastLeftRoomName = PhotonNetwork.room.name;
			PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
			PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
			PhotonNetwork.LeaveRoom();
		}
	}

	/// <summary>
	/// Same steps as LeaveGame for callers without an instance; the room name is stored only if an
	/// instance exists.
	/// </summary>
	public static void LeaveGameStatic()
	{
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.isMessageQueueDispatching = true;
		PhotonNetwork.autoJoinLobby = true;
		if (PhotonNetwork.connected)
		{
			if (PhotonNetwork.room != null)
			{
				if (CurrentInstance != null)
				{
					CurrentInstance.LastLeftRoomName = PhotonNetwork.room.name;
				}
				PhotonNetwork.RemoveRPCs(PhotonNetwork.player);
				PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
				PhotonNetwork.LeaveRoom();
			}
		}
	}

	/// <summary>
	/// Rebuilds the table from the current player. It sends the table only if a key listed in
	/// MomoPlayerProperties.Properties is missing from Photon's stored values or differs from them.
	/// Keys outside that list are not compared.
	/// </summary>
	public static void UpdatePlayerProperties()
	{
		if (MomoClient.CurrentPlayer != null && PhotonNetwork.player != null)
		{
			properties.Clear();
            properties.Add("i", MomoClient.CurrentPlayer.UserId);
            properties.Add("r", MomoClient.CurrentPlayer.Id);
			properties.Add("s", MomoClient.CurrentPlayer.ServerId);
			properties.Add("n", MomoClient.CurrentPlayer.Name);
			properties.Add("l", MomoClient.CurrentPlayer.Level);
			properties.Add("c", MomoClient.CurrentPlayer.GetMyCharacter());
			properties.Add("e", MomoClient.CurrentPlayer.GetRoomEnterEffect());
			properties.Add("v", MomoClient.CurrentPlayer.CompundVIPValue);

			bool hasDifferentProperty = false;

			for (int i = 0; i < MomoPlayerProperties.Properties.Length; i++)
			{
				string key = MomoPlayerProperties.Properties[i];
				if (!PhotonNetwork.player.customProperties.ContainsKey(key) || !PhotonNetwork.player.customProperties[key].Equals(properties[key]))
				{
					hasDifferentProperty = true;
					break;
				}
			}

			if (hasDifferentProperty)
			{
				PhotonNetwork.player.SetCustomProperties(properties);
			}
		}
	}

	#endregion

    public static void SStartConnectionCheck()
    {
        if (CurrentInstance != null)
            CurrentInstance.StartConnectionCheck();
    }

    public static void SStopConnectionCheck()
    {
        if (CurrentInstance != null)
            CurrentInstance.StopConnectionCheck();
    }

	public void StartConnectionCheck()
	{
		StartConnectionCheck(false);
	}

	/// <summary>
	/// Does nothing before the first Connect. Without forceRestart, a running check is left as is.
	/// With forceRestart, the schedule is cancelled and restarted. The first CheckConnection runs
	/// at once, then every NetworkCheckInterval seconds.
	/// </summary>
	public void StartConnectionCheck(bool forceRestart)
	{
		PhotonNetwork.autoJoinLobby = true;
		if (!connectionCheckStarted || forceRestart)
		{
            if (!firstConnectInitiated)
            {
                return;
            }

			if (forceRestart && IsInvoking("CheckConnection"))
			{
				CancelInvoke("CheckConnection");
			}

			InvokeRepeating("CheckConnection", 0, Config.Systems.NetworkCheckInterval);
			connectionCheckStarted = true;
		}
	}

	public void StopConnectionCheck()
	{
		// Resetting isJoiningLobby lets a restarted check issue JoinLobby again.
		isJoiningLobby = false;
		connectionCheckStarted = false;
		CancelInvoke("CheckConnection");
	}

	/// <summary>
	/// Check if the client is connected to Photon properly. 
	/// If not, reconnect as needed, or resume it
	/// </summary>
	public void CheckConnection()
	{
        // On the master server, Authenticated triggers one JoinLobby, and reaching JoinedLobby
        // clears the pending flag. When disconnected and not already connecting, it calls Connect.
        // Other states, such as a game server connection, are left alone.
        if (!connectionCheckStarted)
        {
            return;
        }

        if (PhotonNetwork.connected)
        {
            if (PhotonNetwork.Server == ServerConnection.MasterServer)
            {
                if (PhotonNetwork.connectionStateDetailed == PeerState.Authenticated)
                {
                    if (!isJoiningLobby)
                    {
                        PhotonNetwork.JoinLobby(PhotonNetwork.lobby);
                        isJoiningLobby = true;
                    }
                }
                else if (PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby)
                {
                    isJoiningLobby = false;
                }
            }
        }
        else if (!PhotonNetwork.connecting)
        {
            Connect();
            isJoiningLobby = false;
        }
	}

	#region Private helper methods

	private void EventCallback(byte eventCode, object content, int senderId)
	{
		switch (eventCode)
		{
			case FatalErrorEventCode:
				HandleFatalErrorEvent(content, senderId);
				break;
			case MasterStartGameEventCode:
				HandleStartGameEvent(content, senderId);
				break;
            case RoomListPageEventCode:
                HandleRoomListPageEvent(content, senderId);
                break;
			case MapSelectedEventCode:
				HandleMapSelectedEvent(content, senderId);
				break;
		}
	}

	private void OnConnectedToMaster()
	{
	}

    private void OnJoinedLobby()
    {
    }

	private void OnCustomAuthenticationFailed(string message)
	{
	}

	private void OnDisconnectedFromPhoton()
	{
		if (OnDisconnected != null)
		{
			OnDisconnected(this, null);
		}
	}

	/// <summary>
	/// The map name comes from byte key 1, the same key MasterSetMap sends. The word "random" in
	/// any letter case sets isRandomMap.
	/// </summary>
	private void HandleMapSelectedEvent(object content, int senderId)
	{
		ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;
		string map = data[(byte)1].ToString();
		bool isRandomMap = map.ToLower().Equals("random");

		if (OnMasterSetMap != null)
		{
			OnMasterSetMap(map, isRandomMap);
		}
	}

	/// <summary>
	/// The map comes from byte key 0 and the player list from key 1; either stays null when its key
	/// is absent.
	/// </summary>
	private void HandleStartGameEvent(object content, int senderId)
	{
		ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;

		string playerListStr = null;
		if (data.ContainsKey((byte)1))
		{
			playerListStr = data[(byte)1].ToString();
		}

		string startMap = null;
        if (data.ContainsKey((byte)0))
		{
			startMap = data[(byte)0].ToString();
		}

		if (MasterStartedGame != null)
		{
			MasterStartedGame(startMap, playerListStr);
		}
	}

	/// <summary>
	/// The event content is not passed on; subscribers receive null.
	/// </summary>
	private void HandleFatalErrorEvent(object content, int senderId)
	{
		if (FatalError != null)
		{
			FatalError(null);
		}
	}

    /// <summary>
    /// Reads the game type (key 3), page number (key 1), room total (key 2) and packed rooms (key
    /// 4). The page is stored in that type's list, with the page count rounded up: 17 rooms give
    /// (17 + 7) / 8 = 3. Any failed cast or lookup is swallowed, so a malformed page is dropped.
    /// </summary>
    private void HandleRoomListPageEvent(object content, int senderId)
    {
        try
        {
            ExitGames.Client.Photon.Hashtable data = content as ExitGames.Client.Photon.Hashtable;

            byte type = (byte)data[(byte)0];
            byte pageNo = (byte)data[(byte)1];
            int totalRooms = (int)data[(byte)2];
            GameType gameType = (GameType)(byte)data[(byte)3];

            byte[] roomBinaryData = (byte[])data[(byte)4];

            // transform back into game room data object
            GameRoomList rooms = GameRoomInfo.GetRoomsByType(gameType);
            rooms.UpdatePageData(pageNo, (byte)((totalRooms + RoomListPageSize - 1) / RoomListPageSize), RoomListPageSize, roomBinaryData);
        }
        catch (System.Exception)
        {
        }
    }

	#endregion

	#region Send Room Event Message

    /// <summary>
    /// Key 0 carries the game type; the send waits for the lobby if needed.
    /// </summary>
    public void RefreshGameRooms(GameType type)
    {
        refreshGameRoomParams.Clear();
        refreshGameRoomParams[0] = (byte)type;

        SendReliableOperationWhenConnected(MomoClientOperations.UIRefreshRoomList, refreshGameRoomParams);
    }

    /// <summary>
    /// Keys 0 and 1 carry the game type and the page number.
    /// </summary>
    public void GetGameRoomsPage(GameType type, byte pageNo)
    {
        getGameRoomPageParams.Clear();
        getGameRoomPageParams[0] = (byte)type;
        getGameRoomPageParams[1] = pageNo;

        SendReliableOperationWhenConnected(MomoClientOperations.UIGetRoomPage, getGameRoomPageParams);
    }

	/// <summary>
	/// Only the master client sends. A random choice goes out as the literal "random", which
	/// HandleMapSelectedEvent recognises.
	/// </summary>
	public void MasterSetMap(string map, bool isRandomMap)
	{
		if (PhotonNetwork.isMasterClient)
		{
			Dictionary<byte, object> paramCodes = new Dictionary<byte, object>();
            paramCodes.Add(1, isRandomMap ? "random" : map);

			SendReliableOperation(MomoClientOperations.MasterSetMap, paramCodes);
		}
	}

	public static void EventPlayerReadyForGame()
	{
        SendReliableOperation(MomoClientOperations.PlayerReadyForStartGame, null);
    }

	public void MasterStartGame()
	{
		if (PhotonNetwork.isMasterClient)
		{
			SendReliableOperation(MomoClientOperations.MasterStartGame, null);
		}
	}

	public GameObject SpawnMyPlayer()
	{
		return SpawnPlayer(GameManager.GetCurrentPlayerCharacter(), GameManager.GetCurrentPlayerRoleId(), GameManager.GetCurrentPlayerName(), GameManager.GetCurrentPlayerLevel(), true);
	}

	/// <summary>
	/// Spawns the quickplay player prefab at the origin, with character, role id, name and level as
	/// instantiation data in that order.
	/// </summary>
	public GameObject SpawnPlayer(string character, string roleId, string name, string level, bool caching)
	{
		Vector3 position = Vector3.zero;
		GameObject go = PhotonNetwork.Instantiate(ResourceLoader.GUI_QUICKPLAY_PLAYER, position, Quaternion.Euler(Vector3.zero), 0, new object[] { character, roleId, name, level }, caching);
		return go;
	}

	/// <summary>
	/// Sends at once if IsReadyForUIOp holds. Otherwise a coroutine on this instance polls every
	/// frame and sends once ready, with no timeout.
	/// </summary>
	public void SendReliableOperationWhenConnected(MomoClientOperations operation, Dictionary<byte, object> data)
	{
		if (IsReadyForUIOp)
		{
			SendReliableOperation(operation, data);
		}
		else
		{
			StartCoroutine(SendOperationWhenReady(operation, data));
		}
	}

	public static IEnumerator SendOperationWhenReady(MomoClientOperations operation, Dictionary<byte, object> data)
	{
		while (!IsReadyForUIOp)
		{
			yield return null;
		}

		SendReliableOperation(operation, data);
	}

	/// <summary>
	/// Sends a reliable custom operation without checking the connection state.
	/// </summary>
	public static void SendReliableOperation(MomoClientOperations operation, Dictionary<byte, object> data)
	{
        PhotonNetwork.networkingPeer.OpCustom((byte)operation, data, true);
	}

	#endregion
}
