// Stand-in for Photon Unity Networking (PUN 1.x) as RageRun customised it: one client, in-process, talking to the
// in-process game server in PhotonServer.cs. Operations are answered on later frames, as a network would, and the
// callbacks are sent by name to the MonoBehaviours (SendMonoMessageTargets, or every object) as PUN sends them.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum PeerState
{
	Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver, ConnectingToGameserver,
	ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver, ConnectingToMasterserver,
	QueuedComingFromGameserver, Disconnecting, Disconnected, ConnectedToMaster, ConnectingToNameServer,
	ConnectedToNameServer, DisconnectingFromNameServer, Authenticating
}
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum ServerConnection { MasterServer, GameServer, NameServer }
public enum DisconnectCause
{
	ExceptionOnConnect = 1023, SecurityExceptionOnConnect = 1022, TimeoutDisconnect = 1040, InternalReceiveException = 1039,
	DisconnectByServer = 1041, DisconnectByServerLogic = 1043, DisconnectByServerUserLimit = 1042, Exception = 1026,
	InvalidRegion = 32756, MaxCcuReached = 32757, InvalidAuthentication = 32767, AuthenticationTicketExpired = 32753
}
public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }
public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

public class TypedLobby
{
	public string Name;
	public LobbyType Type;
	public static readonly TypedLobby Default = new TypedLobby();
	public TypedLobby() { Name = string.Empty; }
	public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }
	public override string ToString() { return "lobby '" + Name + "'[" + Type + "]"; }
}

public class RoomOptions
{
	public bool isVisible = true;
	public bool isOpen = true;
	public int maxPlayers;
	public bool cleanupCacheOnLeave = true;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class RaiseEventOptions
{
	public static readonly RaiseEventOptions Default = new RaiseEventOptions();
	public ExitGames.Client.Photon.Lite.EventCaching CachingOption;
	public ExitGames.Client.Photon.Lite.ReceiverGroup Receivers;
	public byte InterestGroup;
	public int[] TargetActors;
}

public class AuthenticationValues
{
	public string AuthParameters;
	public string UserId;
}

public class ServerSettings
{
	public string ServerAddress = "127.0.0.1";
	public int ServerPort = 5055;
	public string AppID = string.Empty;
}

/// <summary>The client peer: custom operations go to the in-process game server.</summary>
public class NetworkingPeer
{
	/// <summary>Prefabs loaded for instantiation, kept by name when the cache is on.</summary>
	public static bool UsePrefabCache = true;
	/// <summary>
	/// Instantiate and InstantiateRemote here load the prefab with Resources.Load on every call and
	/// never read or fill this cache. PUN keeps loaded prefabs here while UsePrefabCache is true.
	/// </summary>
	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();
	public int SentCountAllowance = 5;
	public bool loadingLevelAndPausedNetwork;
	public bool TrafficStatsEnabled;
	public int QueuedIncomingCommands { get { return PhotonNetwork.QueuedMessages; } }
	/// <summary>
	/// These counters are fixed at zero in this stub, so GetPing and VitalStatsToString always
	/// report a round-trip time of 0. PUN reports its real outgoing queue and its measured
	/// round-trip time.
	/// </summary>
	public int QueuedOutgoingCommands { get { return 0; } }
	public bool DidAuthenticate { get; internal set; }
	public int RoundTripTime { get { return 0; } }

	public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
	{
		return OpCustom(customOpCode, customOpParameters, sendReliable, 0, false);
	}

	public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
	{
		if (!PhotonNetwork.connected) return false;
		// channelId and encrypt are ignored. The copied parameters reach the in-process server
		// through the incoming queue on a later Dispatch, whereas PUN sends them over the chosen
		// channel, encrypted when asked.
		var parameters = customOpParameters == null ? new Dictionary<byte, object>() : new Dictionary<byte, object>(customOpParameters);
		var sender = PhotonNetwork.player;
		PhotonNetwork.Enqueue(() => PhotonServer.OnOperation(sender, customOpCode, parameters, sendReliable));
		return true;
	}

	public void SetLevelInPropsIfSynced(object levelId)
	{
		if (PhotonNetwork.automaticallySyncScene && PhotonNetwork.isMasterClient && PhotonNetwork.room != null)
			PhotonNetwork.room.SetCustomProperties(new Hashtable { { "curScn", levelId } });
	}

	public string VitalStatsToString(bool all)
	{
		// The all argument is ignored, so the summary is the same either way. PUN adds further
		// statistics when it is true.
		return string.Format("Rtt(variance): {0}(0). Queued incoming: {1}. Traffic stats {2}.", RoundTripTime, QueuedIncomingCommands, TrafficStatsEnabled ? "on" : "off");
	}
}

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);
	public static EventCallback OnEventCall;

	public const string versionPUN = "1.28";
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static ServerSettings PhotonServerSettings = new ServerSettings();
	public static HashSet<GameObject> SendMonoMessageTargets;
	public static bool IsCallingSendMonoMessageTargets { get; private set; }
	public static bool isMessageQueueRunning = true;
	public static bool isMessageQueueDispatching = true;
	public static bool autoJoinLobby = true;
	public static bool automaticallySyncScene;
	public static bool InstantiateInRoomOnly = true;
	public static bool isSurpressingInstantiationEvents;
	/// <summary>
	/// This stub stores StopBackgroundThreadWhenApplicationPause and CrcCheckEnabled but never
	/// reads them, so setting them changes nothing. PacketLossByCrcCheck stays 0, where PUN counts
	/// the packets its check dropped.
	/// </summary>
	public static bool StopBackgroundThreadWhenApplicationPause;
	public static bool CrcCheckEnabled;
	public static int PacketLossByCrcCheck { get { return 0; } }
	public static TypedLobby lobby = TypedLobby.Default;
	public static AuthenticationValues AuthValues;
	public static string gameVersion;

	public static PeerState connectionStateDetailed { get; private set; } = PeerState.PeerCreated;
	public static ServerConnection Server { get; private set; } = ServerConnection.MasterServer;
	public static bool connected { get; private set; }
	public static bool insideLobby { get; private set; }
	public static Room room { get; private set; }
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, -1, string.Empty);

	public static string playerName
	{
		get { return player.name; }
		set { player.name = value; }
	}

	public static bool connecting
	{
		get
		{
			var s = connectionStateDetailed;
			return s == PeerState.ConnectingToMasterserver || s == PeerState.ConnectingToGameserver || s == PeerState.Authenticating;
		}
	}

	public static bool connectedAndReady
	{
		get
		{
			if (!connected) return false;
			switch (connectionStateDetailed)
			{
				case PeerState.ConnectedToMaster: case PeerState.Authenticated: case PeerState.JoinedLobby: case PeerState.Joined:
					return true;
				default:
					return false;
			}
		}
	}

	public static ConnectionState connectionState
	{
		get
		{
			var s = connectionStateDetailed;
			if (s == PeerState.Disconnected || s == PeerState.PeerCreated || s == PeerState.Uninitialized) return ConnectionState.Disconnected;
			if (s == PeerState.Disconnecting) return ConnectionState.Disconnecting;
			return connected ? ConnectionState.Connected : ConnectionState.Connecting;
		}
	}

	public static PhotonPlayer masterClient { get { return room == null ? null : room.MasterClient; } }
	public static bool isMasterClient { get { return room != null && masterClient == player; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }
	public static PhotonPlayer[] otherPlayers { get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => !p.isLocal).ToArray(); } }

	/// <summary>Server time in seconds: the in-process server shares the player's clock.</summary>
	public static double time { get { return Time.realtimeSinceStartup; } }
	public static int GetPing() { return networkingPeer.RoundTripTime; }

	// ---- message queue --------------------------------------------------------------------------------------
	static readonly Queue<Action> incoming = new Queue<Action>();
	static GameObject handler;
	internal static int QueuedMessages { get { return incoming.Count; } }

	internal static void Enqueue(Action message)
	{
		incoming.Enqueue(message);
		if (handler == null) { handler = new GameObject("PhotonMono"); handler.AddComponent<PhotonHandler>(); UnityEngine.Object.DontDestroyOnLoad(handler); }
	}

	/// <summary>Runs the messages that arrived before this frame (PhotonHandler calls it each frame).</summary>
	internal static void Dispatch()
	{
		for (int n = incoming.Count; n > 0 && isMessageQueueRunning && isMessageQueueDispatching && incoming.Count > 0; n--)
			incoming.Dequeue()();
	}

	internal static void SendMonoMessage(string method, params object[] parameters)
	{
		IEnumerable<GameObject> targets = SendMonoMessageTargets != null
			? SendMonoMessageTargets.ToArray()
			: Host.AllGameObjects().Where(go => go.GetComponent<UnityEngine.MonoBehaviour>() != null).ToArray();
		IsCallingSendMonoMessageTargets = true;
		try
		{
			foreach (var go in targets)
			{
				if (go == null) continue;
				if (parameters != null && parameters.Length == 1) go.SendMessage(method, parameters[0], SendMessageOptions.DontRequireReceiver);
				else go.SendMessage(method, parameters, SendMessageOptions.DontRequireReceiver);
			}
		}
		finally { IsCallingSendMonoMessageTargets = false; }
	}

	internal static void DeliverEvent(byte code, object content, int senderId)
	{
		Enqueue(() => { if (OnEventCall != null) OnEventCall(code, content, senderId); });
	}

	/// <summary>Forgets the connection, the room, the views and the queue: a freshly started client.</summary>
	internal static void ResetClient()
	{
		incoming.Clear();
		views.Clear();
		room = null;
		connected = false;
		insideLobby = false;
		connectionStateDetailed = PeerState.PeerCreated;
		Server = ServerConnection.MasterServer;
		player = new PhotonPlayer(true, -1, string.Empty);
		networkingPeer.DidAuthenticate = false;
		SendMonoMessageTargets = null;
		OnEventCall = null;
		isMessageQueueRunning = isMessageQueueDispatching = autoJoinLobby = InstantiateInRoomOnly = true;
		isSurpressingInstantiationEvents = false;
		lobby = TypedLobby.Default;
		AuthValues = null;
		lastViewId = 0;
		nextViewUpdate = 0f;
	}

	// ---- connection ----------------------------------------------------------------------------------------
	public static bool ConnectUsingSettings(string gameVersion)
	{
		var s = connectionStateDetailed;
		if (s != PeerState.PeerCreated && s != PeerState.Disconnected && s != PeerState.Uninitialized)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + s);
			return false;
		}
		PhotonNetwork.gameVersion = gameVersion;
		// PhotonServerSettings (address, port, app ID) is never consulted here. The stub goes
		// straight to the in-process server and fails with ExceptionOnConnect only when
		// PhotonServer.Online is false, whereas PUN connects to the configured server.
		connectionStateDetailed = PeerState.ConnectingToMasterserver;
		Server = ServerConnection.MasterServer;
		Enqueue(() =>
		{
			if (!PhotonServer.Online)
			{
				connectionStateDetailed = PeerState.Disconnected;
				SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				return;
			}
			connected = true;
			connectionStateDetailed = PeerState.Authenticating;
			Enqueue(Authenticate);
		});
		return true;
	}

	static void Authenticate()
	{
		string message = PhotonServer.Authenticate(AuthValues);
		if (message != null)
		{
			connected = false;
			connectionStateDetailed = PeerState.Disconnected;
			SendMonoMessage("OnCustomAuthenticationFailed", message);
			SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		networkingPeer.DidAuthenticate = true;
		OnMasterReached();
	}

	static void OnMasterReached()
	{
		Server = ServerConnection.MasterServer;
		if (autoJoinLobby)
		{
			connectionStateDetailed = PeerState.Authenticated;
			JoinLobby(lobby);
		}
		else
		{
			connectionStateDetailed = PeerState.ConnectedToMaster;
			SendMonoMessage("OnConnectedToMaster");
		}
	}

	public static bool JoinLobby() { return JoinLobby(lobby); }

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		if (!connected || Server != ServerConnection.MasterServer) return false;
		lobby = typedLobby ?? TypedLobby.Default;
		Enqueue(() =>
		{
			if (!connected || Server != ServerConnection.MasterServer || room != null) return;
			insideLobby = true;
			connectionStateDetailed = PeerState.JoinedLobby;
			SendMonoMessage("OnJoinedLobby");
		});
		return true;
	}

	public static void Disconnect()
	{
		if (!connected && connectionStateDetailed != PeerState.ConnectingToMasterserver) return;
		connectionStateDetailed = PeerState.Disconnecting;
		Enqueue(() =>
		{
			if (room != null) { PhotonServer.Leave(room, player); CleanUpRoom(); }
			connected = false;
			insideLobby = false;
			networkingPeer.DidAuthenticate = false;
			connectionStateDetailed = PeerState.Disconnected;
			SendMonoMessage("OnDisconnectedFromPhoton");
		});
	}

	// ---- rooms ---------------------------------------------------------------------------------------------
	static bool CanMatchmake(string operation)
	{
		if (connectedAndReady && Server == ServerConnection.MasterServer && room == null) return true;
		Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster. State: " + connectionStateDetailed);
		return false;
	}

	public static bool CreateRoom(string roomName) { return CreateRoom(roomName, new RoomOptions(), lobby); }

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!CanMatchmake("CreateRoom()")) return false;
		var previous = connectionStateDetailed;
		connectionStateDetailed = PeerState.Joining;
		var options = roomOptions ?? new RoomOptions();
		Enqueue(() =>
		{
			short code; string message;
			var r = PhotonServer.CreateRoom(roomName, options, typedLobby ?? lobby, player, out code, out message);
			if (r == null)
			{
				connectionStateDetailed = previous;
				SendMonoMessage("OnPhotonCreateRoomFailed", code, message);
				return;
			}
			EnterRoom(r, true);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!CanMatchmake("JoinRoom()")) return false;
		var previous = connectionStateDetailed;
		connectionStateDetailed = PeerState.Joining;
		Enqueue(() =>
		{
			short code; string message;
			var r = PhotonServer.JoinRoom(roomName, player, out code, out message);
			if (r == null)
			{
				connectionStateDetailed = previous;
				SendMonoMessage("OnPhotonJoinRoomFailed", code, message);
				return;
			}
			EnterRoom(r, false);
		});
		return true;
	}

	public static bool JoinRandomRoom() { return JoinRandomRoom(null, 0, MatchmakingMode.FillRoom, lobby, null); }

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		return JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, MatchmakingMode.FillRoom, lobby, null);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
	{
		if (!CanMatchmake("JoinRandomRoom()")) return false;
		var previous = connectionStateDetailed;
		connectionStateDetailed = PeerState.Joining;
		Enqueue(() =>
		{
			short code; string message;
			var r = PhotonServer.JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers, matchingType, typedLobby ?? lobby, sqlLobbyFilter, player, out code, out message);
			if (r == null)
			{
				connectionStateDetailed = previous;
				SendMonoMessage("OnPhotonRandomJoinFailed", code, message);
				return;
			}
			EnterRoom(r, false);
		});
		return true;
	}

	static void EnterRoom(Room r, bool created)
	{
		insideLobby = false;
		room = r;
		Server = ServerConnection.GameServer;
		connectionStateDetailed = PeerState.Joined;
		if (created) SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}

	public static bool LeaveRoom()
	{
		if (room == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one."); return false; }
		connectionStateDetailed = PeerState.Leaving;
		Enqueue(() => { if (room != null) LeftRoom(); });
		return true;
	}

	/// <summary>This client is out of its room (it left, or the server kicked it): back to the master server and its lobby.</summary>
	internal static void LeftRoom()
	{
		PhotonServer.Leave(room, player);
		CleanUpRoom();
		SendMonoMessage("OnLeftRoom");
		connectionStateDetailed = PeerState.ConnectingToMasterserver;
		Enqueue(() => { if (connected) OnMasterReached(); });
	}

	static void CleanUpRoom()
	{
		foreach (var v in views.Values.ToArray()) if (v != null && v.gameObject != null) UnityEngine.Object.Destroy(v.gameObject);
		views.Clear();
		room = null;
		player.ID = -1;
		Server = ServerConnection.MasterServer;
	}

	internal static void PlayerEntered(PhotonPlayer p) { Enqueue(() => SendMonoMessage("OnPhotonPlayerConnected", p)); }

	internal static void PlayerLeft(PhotonPlayer p, bool masterChanged)
	{
		Enqueue(() =>
		{
			foreach (var v in views.Values.Where(v => v.ownerId == p.ID).ToArray()) if (v.gameObject != null) UnityEngine.Object.Destroy(v.gameObject);
			SendMonoMessage("OnPhotonPlayerDisconnected", p);
			if (masterChanged && room != null) SendMonoMessage("OnMasterClientSwitched", room.MasterClient);
		});
	}

	// ---- events, views and RPCs ----------------------------------------------------------------------------
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (room == null || !connected)
		{
			Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and connected.");
			return false;
		}
		options = options ?? RaiseEventOptions.Default;
		PhotonServer.RaisedEvents.Add(new PhotonServer.RaisedEvent { Code = eventCode, Content = eventContent, Sender = player, Options = options });
		bool toMe = options.TargetActors != null ? options.TargetActors.Contains(player.ID)
			: options.Receivers == ExitGames.Client.Photon.Lite.ReceiverGroup.All
			|| (options.Receivers == ExitGames.Client.Photon.Lite.ReceiverGroup.MasterClient && isMasterClient);
		if (toMe) DeliverEvent(eventCode, eventContent, player.ID);
		return true;
	}

	static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	static int lastViewId;
	public const int MAX_VIEW_IDS = 1000;

	internal static void RegisterView(PhotonView view) { if (view.viewID != 0) views[view.viewID] = view; }
	internal static void UnregisterView(PhotonView view) { PhotonView v; if (views.TryGetValue(view.viewID, out v) && v == view) views.Remove(view.viewID); }
	internal static PhotonView GetView(int viewID) { PhotonView v; return views.TryGetValue(viewID, out v) ? v : null; }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Instantiate(prefabName, position, rotation, group, null, true);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return Instantiate(prefabName, position, rotation, group, data, true);
	}

	/// <summary>RageRun's overload: caching false keeps the instantiation out of the room's event cache.</summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data, bool caching)
	{
		if (!connected || (InstantiateInRoomOnly && room == null))
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + connectionStateDetailed);
			return null;
		}
		var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		var prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
		if (prefabViews.Length == 0)
		{
			Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
			return null;
		}
		int owner = player.ID;
		foreach (var v in prefabViews)
		{
			v.viewID = (owner < 0 ? 0 : owner) * MAX_VIEW_IDS + (++lastViewId % MAX_VIEW_IDS);
			v.ownerId = owner;
			v.instantiationData = data;
		}
		GameObject go;
		try { go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally { foreach (var v in prefabViews) { v.viewID = 0; v.ownerId = 0; v.instantiationData = null; } }
		return go;
	}

	/// <summary>Creates this machine's copy of an object that another player instantiated (the server relays it).</summary>
	internal static GameObject InstantiateRemote(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data)
	{
		var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName); return null; }
		var prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
		foreach (var v in prefabViews) { v.viewID = owner.ID * MAX_VIEW_IDS + (++lastViewId % MAX_VIEW_IDS); v.ownerId = owner.ID; v.instantiationData = data; }
		try { return (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally { foreach (var v in prefabViews) { v.viewID = 0; v.ownerId = 0; v.instantiationData = null; } }
	}

	public static void Destroy(GameObject target)
	{
		// The object is only removed on this machine, with no ownership check and nothing sent to
		// the room. PUN lets only the owner or the master client destroy a networked object, and
		// then destroys it for every player.
		if (target != null) UnityEngine.Object.Destroy(target);
	}

	public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
	{
		// Like Destroy, this removes the player's view objects only locally, for any player and
		// from any client. PUN allows it only for the local player or from the master client, and
		// tells the room.
		if (targetPlayer == null) return;
		foreach (var v in views.Values.Where(v => v.ownerId == targetPlayer.ID).ToArray())
			if (v.gameObject != null) UnityEngine.Object.Destroy(v.gameObject);
	}

	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		if (targetPlayer != null) PhotonServer.BufferedRpcs.RemoveAll(r => r.Sender == targetPlayer);
	}

	internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer targetPlayer, object[] parameters)
	{
		if (room == null && connected)
		{
			Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped.");
			return;
		}
		var rpc = new PhotonServer.Rpc { ViewID = view.viewID, Method = methodName, Target = target, TargetPlayer = targetPlayer, Parameters = parameters, Sender = player };
		PhotonServer.Rpcs.Add(rpc);
		if (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered || target == PhotonTargets.AllBufferedViaServer)
			PhotonServer.BufferedRpcs.Add(rpc);
		bool local = targetPlayer != null ? targetPlayer == player
			: target == PhotonTargets.All || target == PhotonTargets.AllBuffered
			|| (target == PhotonTargets.MasterClient && isMasterClient) || room == null && target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered;
		bool viaServer = target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer;
		if (local) view.ExecuteRpc(methodName, parameters, player);
		else if (viaServer) Enqueue(() => { if (view != null && view.gameObject != null) view.ExecuteRpc(methodName, parameters, rpc.Sender); });
	}

	/// <summary>How often per second the observed views are written (PUN's default).</summary>
	public static int sendRateOnSerialize = 10;
	static float nextViewUpdate;

	/// <summary>PUN's RunViewUpdate: at the send rate, the observed script of each of my synchronized views writes its
	/// stream, which goes to the other players of the room (kept in PhotonServer.SerializedViews).</summary>
	internal static void RunViewUpdate()
	{
		if (room == null || room.playerCount <= 1 || Time.time < nextViewUpdate) return;
		nextViewUpdate = Time.time + 1f / sendRateOnSerialize;
		foreach (var v in views.Values.ToArray())
		{
			if (v == null || v.observed == null || v.synchronization == ViewSynchronization.Off || !v.isMine) continue;
			var stream = new PhotonStream(true, null);
			SerializeView(v, stream, player);
			if (stream.Count > 0) PhotonServer.SerializedViews.Add(new PhotonServer.Serialized { ViewID = v.viewID, Data = stream.ToArray() });
		}
	}

	/// <summary>Another player's view wrote this stream: its copy here reads it.</summary>
	internal static void ReadSerializedView(PhotonPlayer sender, int viewID, object[] data)
	{
		var v = GetView(viewID);
		if (v == null) Debug.LogWarning("Received OnSerialization for view ID " + viewID + ". We have no such PhotonView! Ignored this if you're leaving a room.");
		else if (v.observed != null) SerializeView(v, new PhotonStream(false, data), sender);
	}

	static void SerializeView(PhotonView v, PhotonStream stream, PhotonPlayer sender)
	{
		var method = v.observed.GetType().GetMethod("OnPhotonSerializeView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
		if (method == null) Debug.LogError("The observed monobehaviour (" + v.observed.name + ") of this PhotonView does not implement OnPhotonSerializeView()!");
		else method.Invoke(v.observed, new object[] { stream, new PhotonMessageInfo(sender, time, v) });
	}

	// ---- levels --------------------------------------------------------------------------------------------
	public static void LoadLevel(string levelName)
	{
		networkingPeer.SetLevelInPropsIfSynced(levelName);
		isMessageQueueRunning = false;
		networkingPeer.loadingLevelAndPausedNetwork = true;
		Application.LoadLevel(levelName);
	}

	/// <summary>RageRun's overload: pauses the network while the level loads when asked to.</summary>
	public static AsyncOperation LoadLevelAsync(string levelName, bool pauseNetwork)
	{
		networkingPeer.SetLevelInPropsIfSynced(levelName);
		if (pauseNetwork)
		{
			isMessageQueueRunning = false;
			networkingPeer.loadingLevelAndPausedNetwork = true;
		}
		return Application.LoadLevelAsync(levelName);
	}
}

/// <summary>PUN's hidden per-frame object: dispatches the incoming messages, and resumes them once the level that
/// PhotonNetwork.LoadLevel paused them for is loaded.</summary>
internal class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonServer.Update(); PhotonNetwork.Dispatch(); PhotonNetwork.RunViewUpdate(); }

	void OnLevelWasLoaded(int level)
	{
		if (!PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork) return;
		PhotonNetwork.networkingPeer.loadingLevelAndPausedNetwork = false;
		PhotonNetwork.isMessageQueueRunning = true;
	}
}
