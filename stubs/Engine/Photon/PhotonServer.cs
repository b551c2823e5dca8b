// Stand-in for RageRun's Photon game server, in-process: the custom authentication against the game's web server,
// rooms in SQL lobbies, seats, readiness and the race, and the game's custom operations, each answered from the room
// state with the event layout the client's handlers read (room data as protobuf GameRoom/GamePlayer messages). Other
// players are added through AddRoom/AddRemotePlayer and act through the ...As methods; what this client sends to them
// is kept in Rpcs, RaisedEvents and SerializedViews.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonServer
{
	// Operation codes of RageRun's server (the client's MomoClientOperations).
	public const byte OpRefreshRoomList = 10, OpGetRoomPage = 11, OpMasterSetMap = 12, OpMasterStartGame = 13,
		OpPlayerReadyForStartGame = 14, OpKickPlayer = 15, OpSwitchToAIRoom = 16, OpUpdatePosition = 17,
		OpPlayerInRoomScene = 18, OpChangeReadiness = 19, OpOpenRoom = 20,
		OpPositionReport = 101, OpAIFinishRace = 102, OpReadyForStartRace = 114, OpFireProps = 115, OpPassiveProps = 116,
		OpPickupProps = 117, OpEffect = 118, OpPause = 119, OpInRaceScene = 120;

	// Event codes the client handles.
	public const byte EvPlayerFinishRace = 1, EvFatalError = 2, EvStartGame = 11, EvMapSelected = 12, EvStartRace = 13,
		EvRaceCountDown = 14, EvEndGame = 15, EvReadiness = 20, EvPosition = 21, EvPlayerInfo = 23, EvSwitchToAI = 24,
		EvRoomListPage = 30, EvKicked = 35;

	public const int RoomsPerPage = 8;
	/// <summary>The count-down to the end of the race (event 14) that the first finish starts for the others.</summary>
	public const int RaceCountDownSeconds = 10;

	public class Rpc { public int ViewID; public string Method; public PhotonTargets Target; public PhotonPlayer TargetPlayer; public object[] Parameters; public PhotonPlayer Sender; }
	public class RaisedEvent { public byte Code; public object Content; public PhotonPlayer Sender; public RaiseEventOptions Options; }
	public class Operation { public PhotonPlayer Sender; public byte Code; public Dictionary<byte, object> Parameters; public bool Reliable; }
	public class Serialized { public int ViewID; public object[] Data; }
	public class Finish { public string PlayerId; public string RaceTime; public byte Rank; }

	/// <summary>Server side of a room: seats, readiness, map and race.</summary>
	public class RoomState
	{
		public readonly Dictionary<int, byte> Seats = new Dictionary<int, byte>();
		public readonly HashSet<int> Ready = new HashSet<int>();
		public readonly HashSet<int> InRoomScene = new HashSet<int>();
		public readonly HashSet<int> ReadyForRace = new HashSet<int>();
		public readonly List<Finish> Finishes = new List<Finish>();
		public readonly Dictionary<int, float> LastReportedX = new Dictionary<int, float>();
		public string Map;
		/// <summary>The map of the race: the room's, or one of the game's map table for a room on "random".</summary>
		public string RaceMap;
		public bool InRace;
		public bool IsAIRoom;
		public double RaceStartTime;
		/// <summary>When the count-down that the first finish started ends (0: no finish yet).</summary>
		public double RaceEndTime;
		public int Games;
		public DateTime Created = DateTime.Now;
	}

	/// <summary>False makes connecting fail, as an unreachable server does.</summary>
	public static bool Online = true;

	public static readonly List<Room> Rooms = new List<Room>();
	public static readonly List<Rpc> Rpcs = new List<Rpc>();
	public static readonly List<Rpc> BufferedRpcs = new List<Rpc>();
	public static readonly List<RaisedEvent> RaisedEvents = new List<RaisedEvent>();
	public static readonly List<Operation> Operations = new List<Operation>();
	/// <summary>What this client's observed views wrote for the other players.</summary>
	public static readonly List<Serialized> SerializedViews = new List<Serialized>();
	/// <summary>Events the server sent to players of other machines (kicks...).</summary>
	public static readonly List<KeyValuePair<PhotonPlayer, byte>> SentToOthers = new List<KeyValuePair<PhotonPlayer, byte>>();
	static int roomCounter;

	/// <summary>A fresh server and a fresh client.</summary>
	public static void Reset()
	{
		Rooms.Clear(); Rpcs.Clear(); BufferedRpcs.Clear(); RaisedEvents.Clear(); Operations.Clear(); SentToOthers.Clear(); SerializedViews.Clear();
		Online = true; roomCounter = 0;
		PhotonNetwork.ResetClient();
	}

	/// <summary>The custom authentication: the access token of "token,device,user" is checked against the game's web
	/// server (its /v1/role/info); a refused one answers the web server's error, which the client gets as PUN's
	/// OnCustomAuthenticationFailed before it is disconnected.</summary>
	internal static string Authenticate(AuthenticationValues values)
	{
		PhotonNetwork.player.authParameters = values == null ? null : values.AuthParameters;
		var answer = WebServer("/v1/role/info", new Dictionary<string, string> { { "access_token", Token(PhotonNetwork.player) } });
		return answer != null && answer["status"].AsInt == 200 ? null : answer == null ? "Authentication failed: the game server can't be reached" : answer["error"].Value;
	}

	// ---- other clients ---------------------------------------------------------------------------------------
	/// <summary>A room that another client created (in the lobby named, or the default one).</summary>
	public static Room AddRoom(string name, Hashtable properties, int maxPlayers, TypedLobby lobby = null)
	{
		var r = NewRoom(name, new RoomOptions { maxPlayers = maxPlayers, customRoomProperties = properties }, lobby ?? PhotonNetwork.lobby);
		Rooms.Add(r);
		return r;
	}

	/// <summary>Another client joins the room with these player properties (and the authentication he connected with).</summary>
	public static PhotonPlayer AddRemotePlayer(Room room, Hashtable properties, string authParameters = null)
	{
		var p = new PhotonPlayer(false, ++room.lastActor, properties != null && properties["n"] != null ? properties["n"].ToString() : "") { authParameters = authParameters };
		if (properties != null) foreach (var kv in properties) p.customProperties[kv.Key] = kv.Value;
		Seat(room, p);
		if (PhotonNetwork.room == room) PhotonNetwork.PlayerEntered(p);
		return p;
	}

	/// <summary>Another client leaves the room.</summary>
	public static void RemoveRemotePlayer(PhotonPlayer p) { if (p.room != null) Leave(p.room, p); }

	/// <summary>Another client sends an operation (a remote player gets ready, reports a position...).</summary>
	public static void SendOperationAs(PhotonPlayer remote, byte code, Dictionary<byte, object> parameters, bool reliable = true)
	{
		PhotonNetwork.Enqueue(() => OnOperation(remote, code, parameters ?? new Dictionary<byte, object>(), reliable));
	}

	/// <summary>Another client's observed view writes its stream: this machine's copy of the view reads it.</summary>
	public static void SerializeAs(PhotonPlayer remote, int viewID, params object[] stream)
	{
		PhotonNetwork.Enqueue(() => PhotonNetwork.ReadSerializedView(remote, viewID, stream));
	}

	/// <summary>Another client instantiates a networked object: this machine gets its copy.</summary>
	public static void InstantiateAs(PhotonPlayer remote, string prefabName, Vector3 position, Quaternion rotation, object[] data)
	{
		PhotonNetwork.Enqueue(() => PhotonNetwork.InstantiateRemote(remote, prefabName, position, rotation, data));
	}

	/// <summary>Another client calls an RPC on its copy of a view: it runs on this machine's copy.</summary>
	public static void SendRpcAs(PhotonPlayer remote, int viewID, string method, params object[] parameters)
	{
		PhotonNetwork.Enqueue(() =>
		{
			var view = PhotonNetwork.GetView(viewID);
			if (view == null) Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewID + " but this PhotonView does not exist!");
			else view.ExecuteRpc(method, parameters, remote);
		});
	}

	/// <summary>Another client raises an event.</summary>
	public static void RaiseEventAs(PhotonPlayer remote, byte code, object content) { PhotonNetwork.DeliverEvent(code, content, remote.ID); }

	// ---- matchmaking -----------------------------------------------------------------------------------------
	static Room NewRoom(string name, RoomOptions options, TypedLobby lobby)
	{
		var r = new Room(name) { maxPlayers = options.maxPlayers, open = options.isOpen, visible = options.isVisible, lobby = lobby };
		if (options.customRoomProperties != null) foreach (var kv in options.customRoomProperties) r.customProperties[kv.Key] = kv.Value;
		if (r.customProperties["r"] == null) r.customProperties["r"] = (++roomCounter).ToString("000");
		if (r.customProperties["m"] == null) r.customProperties["m"] = "random"; // a new room races on a random map until its master picks one
		// a room whose creator is at most at the system's AI level lets AI players in
		if (r.customProperties["a"] == null) r.customProperties["a"] = Level(r) <= SystemSetting("AIEnterLevel") ? "1" : "0";
		return r;
	}

	internal static Room CreateRoom(string name, RoomOptions options, TypedLobby lobby, PhotonPlayer player, out short code, out string message)
	{
		code = 0; message = null;
		if (string.IsNullOrEmpty(name)) name = Guid.NewGuid().ToString();
		if (Rooms.Any(r => r.name == name)) { code = 32766; message = "A game with the specified id already exist."; return null; }
		var room = NewRoom(name, options, lobby);
		Rooms.Add(room);
		Join(room, player);
		return room;
	}

	internal static Room JoinRoom(string name, PhotonPlayer player, out short code, out string message)
	{
		code = 0; message = null;
		var room = Rooms.FirstOrDefault(r => r.name == name);
		if (room == null) { code = 32758; message = "Game does not exist"; return null; }
		if (!room.open) { code = 32764; message = "Game closed"; return null; }
		if (room.maxPlayers > 0 && room.playerCount >= room.maxPlayers) { code = 32765; message = "Game full"; return null; }
		Join(room, player);
		return room;
	}

	internal static Room JoinRandomRoom(Hashtable expected, byte maxPlayers, MatchmakingMode mode, TypedLobby lobby, string sql, PhotonPlayer player, out short code, out string message)
	{
		code = 0; message = null;
		var candidates = Rooms.Where(r => r.open && r.visible && (r.maxPlayers == 0 || r.playerCount < r.maxPlayers)
			&& SameLobby(r.lobby, lobby) && (maxPlayers == 0 || r.maxPlayers == maxPlayers)
			&& (expected == null || expected.All(kv => ExpectedMatches(r, kv.Key, kv.Value)))
			&& (string.IsNullOrEmpty(sql) || SqlFilter.Matches(sql, r))).ToList();
		if (candidates.Count == 0) { code = 32760; message = "No match found"; return null; }
		// Every mode but RandomMatching takes the first open room, which is the oldest one. That
		// matches FillRoom, but Photon's SerialMatching hands rooms out in turn instead.
		var room = mode == MatchmakingMode.RandomMatching ? candidates[UnityEngine.Random.Range(0, candidates.Count)] : candidates[0];
		Join(room, player);
		return room;
	}

	/// <summary>RageRun's server reads the expected property "101" as the room the player just left, to skip it;
	/// every other expected property must equal the room's.</summary>
	static bool ExpectedMatches(Room r, object key, object value)
	{
		if ("101".Equals(key)) return !Equals(r.name, value);
		return Equals(r.customProperties[key], value);
	}

	static bool SameLobby(TypedLobby a, TypedLobby b)
	{
		return (a == null ? "" : a.Name ?? "") == (b == null ? "" : b.Name ?? "") && (a == null ? LobbyType.Default : a.Type) == (b == null ? LobbyType.Default : b.Type);
	}

	static void Join(Room room, PhotonPlayer player)
	{
		player.ID = ++room.lastActor;
		Seat(room, player);
	}

	static void Seat(Room room, PhotonPlayer player)
	{
		room.players.Add(player);
		player.room = room;
		int max = room.maxPlayers > 0 ? room.maxPlayers : 255;
		byte seat = 0;
		while (seat < max && room.state.Seats.ContainsValue(seat)) seat++;
		room.state.Seats[player.ID] = seat;
		player.customProperties["p"] = seat;
		UpdatePlayerList(room);
	}

	/// <summary>Room property "s": the players of the room (GamePlayer[]), which a joining client reads.</summary>
	static void UpdatePlayerList(Room room)
	{
		var ms = new MemoryStream();
		foreach (var x in room.players.OrderBy(y => room.state.Seats[y.ID])) WriteGamePlayer(ms, x, room);
		room.customProperties["s"] = ms.ToArray();
	}

	internal static void Leave(Room room, PhotonPlayer player)
	{
		bool wasMaster = room.MasterClient == player;
		room.players.Remove(player);
		room.state.Seats.Remove(player.ID);
		room.state.Ready.Remove(player.ID);
		player.room = null;
		BufferedRpcs.RemoveAll(r => r.Sender == player);
		if (room.playerCount == 0) { Rooms.Remove(room); return; }
		UpdatePlayerList(room);
		if (PhotonNetwork.room == room && !player.isLocal) PhotonNetwork.PlayerLeft(player, wasMaster);
	}

	// ---- custom operations -----------------------------------------------------------------------------------
	internal static void OnOperation(PhotonPlayer sender, byte code, Dictionary<byte, object> p, bool reliable)
	{
		Operations.Add(new Operation { Sender = sender, Code = code, Parameters = p, Reliable = reliable });
		var room = sender.room;
		switch (code)
		{
			case OpRefreshRoomList:
				SendRoomPage(sender, (byte)p[0], 0);
				return;
			case OpGetRoomPage:
				SendRoomPage(sender, (byte)p[0], (byte)p[1]);
				return;
		}
		if (room == null) return;
		var state = room.state;
		switch (code)
		{
			case OpMasterSetMap:
				if (room.MasterClient != sender) return;
				state.Map = p[1].ToString();
				ToRoom(room, EvMapSelected, new Hashtable { { (byte)1, state.Map } }, sender);
				break;
			case OpChangeReadiness:
				if ((bool)p[0]) state.Ready.Add(sender.ID); else state.Ready.Remove(sender.ID);
				UpdatePlayerList(room);
				ToRoom(room, EvReadiness, new Hashtable { { (byte)0, UserId(sender) }, { (byte)1, (bool)p[0] } }, sender);
				break;
			case OpPlayerReadyForStartGame:
				state.InRoomScene.Add(sender.ID);
				break;
			case OpUpdatePosition:
				{
					byte seat = (byte)p[0];
					if (room.maxPlayers > 0 && seat >= room.maxPlayers) return;
					if (state.Seats.Any(kv => kv.Value == seat && kv.Key != sender.ID)) return;
					state.Seats[sender.ID] = seat;
					sender.customProperties["p"] = seat;
					UpdatePlayerList(room);
					ToRoom(room, EvPosition, new Hashtable { { (byte)0, UserId(sender) }, { (byte)1, seat } }, sender);
				}
				break;
			case OpKickPlayer:
				{
					if (room.MasterClient != sender) return;
					var target = room.players.FirstOrDefault(x => x != sender && UserId(x) == p[0].ToString());
					if (target == null) return;
					if (target.isLocal) { PhotonNetwork.DeliverEvent(EvKicked, new Hashtable(), sender.ID); PhotonNetwork.Enqueue(() => { if (PhotonNetwork.room == room) PhotonNetwork.LeftRoom(); }); }
					else { SentToOthers.Add(new KeyValuePair<PhotonPlayer, byte>(target, EvKicked)); Leave(room, target); }
				}
				break;
			case OpSwitchToAIRoom:
				room.open = false;
				state.IsAIRoom = true;
				ToRoom(room, EvSwitchToAI, new Hashtable(), sender);
				break;
			case OpOpenRoom:
				room.open = true;
				state.IsAIRoom = false;
				break;
			case OpPlayerInRoomScene:
				{
					var ms = new MemoryStream();
					WriteGamePlayer(ms, sender, room);
					ToRoom(room, EvPlayerInfo, new Hashtable { { (byte)101, ms.ToArray() } }, sender);
				}
				break;
			case OpMasterStartGame:
				StartGame(room, sender);
				break;
			case OpReadyForStartRace:
				// once per client: the master also reports for the AI players it runs
				if (!state.InRace || !state.ReadyForRace.Add(sender.ID)) return;
				if (room.players.All(x => state.ReadyForRace.Contains(x.ID)))
				{
					state.RaceStartTime = PhotonNetwork.time;
					ToRoom(room, EvStartRace, new Hashtable(), sender);
				}
				break;
			case OpPositionReport:
				state.LastReportedX[sender.ID] = Convert.ToSingle(p[0]);
				// the client reports reliably once its player has passed the finishing line
				if (reliable && state.InRace) Ranked(room, sender, UserId(sender), RaceTime(state), sender.ID);
				break;
			case OpAIFinishRace:
				if (state.InRace) Ranked(room, sender, p[0].ToString(), p[1].ToString(), 0);
				break;
		}
	}

	static string UserId(PhotonPlayer p) { return Convert.ToString(p.customProperties["i"]); }
	static string PlayerId(PhotonPlayer p) { return Convert.ToString(p.customProperties["r"]); }
	static string RaceTime(RoomState state) { return Math.Max(0d, PhotonNetwork.time - state.RaceStartTime).ToString("0.00", CultureInfo.InvariantCulture); }

	static void ToRoom(Room room, byte code, Hashtable content, PhotonPlayer sender)
	{
		if (PhotonNetwork.room == room) PhotonNetwork.DeliverEvent(code, content, sender.ID);
	}

	static void SendRoomPage(PhotonPlayer to, byte type, byte page)
	{
		var rooms = Rooms.Where(r => r.visible && SameLobby(r.lobby, PhotonNetwork.lobby) && Listed(r, type))
			.OrderBy(r => r.state.Created).ToList();
		var ms = new MemoryStream();
		foreach (var r in rooms.Skip(page * RoomsPerPage).Take(RoomsPerPage))
		{
			var m = new ProtoWriter();
			m.String(1, r.name); m.String(2, Str(r.customProperties["r"])); m.Int(3, r.playerCount); m.Int(4, r.maxPlayers);
			m.String(5, Str(r.customProperties["m"])); m.String(6, Str(r.customProperties["l"])); m.String(7, Str(r.customProperties["n"]));
			m.Int(8, TypeOf(r)); m.String(9, Str(r.customProperties["p"])); m.Int(10, r.state.InRace ? 1 : 0);
			m.Int(11, r.customProperties["C0"] == null ? 0 : Convert.ToInt64(r.customProperties["C0"]));
			m.WriteTo(ms, 1);
		}
		PhotonNetwork.DeliverEvent(EvRoomListPage, new Hashtable
		{
			{ (byte)0, type }, { (byte)1, page }, { (byte)2, rooms.Count }, { (byte)3, type }, { (byte)4, ms.ToArray() }
		}, 0);
	}

	static string Str(object o) { return o == null ? null : o.ToString(); }

	/// <summary>The lists of the game's types: every room is mixed (1), senior (2) and junior (3) rooms by their
	/// level (C0, the master's) against the system's junior level, team rooms (4) and the others (0) by "t".</summary>
	static bool Listed(Room r, byte type)
	{
		switch (type)
		{
			case 1: return true;
			case 2: return Level(r) > SystemSetting("JuniorLevel");
			case 3: return Level(r) <= SystemSetting("JuniorLevel");
			default: return (TypeOf(r) == TeamGameType) == (type == TeamGameType);
		}
	}

	static byte TypeOf(Room r) { return r.customProperties["t"] is byte ? (byte)r.customProperties["t"] : (byte)0; }
	static int Level(Room r) { return Convert.ToInt32(r.customProperties["C0"] ?? r.customProperties["c"] ?? 0); }

	/// <summary>A number of the game's system table (_Config/MomoSystemData), which this server shares with the client.</summary>
	static int SystemSetting(string key)
	{
		var table = Resources.Load("_Config/MomoSystemData", typeof(TextAsset)) as TextAsset;
		var line = table == null ? null : table.text.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(key + "="));
		return line == null ? 0 : int.Parse(line.Substring(key.Length + 1), CultureInfo.InvariantCulture);
	}

	static void StartGame(Room room, PhotonPlayer master)
	{
		var state = room.state;
		if (room.MasterClient != master || state.InRace) return;
		var players = room.players.OrderBy(x => state.Seats[x.ID]).ToList();
		if (players.Any(x => x != master && !state.Ready.Contains(x.ID)))
		{
			Debug.LogWarning("Start game refused: not every player is ready.");
			return;
		}
		room.open = false;
		state.InRace = true;
		state.Games++;
		state.Finishes.Clear();
		state.ReadyForRace.Clear();
		state.RaceEndTime = 0;
		state.RaceMap = state.Map ?? Str(room.customProperties["m"]) ?? "random";
		if (state.RaceMap.ToLower() == "random") state.RaceMap = RandomMap();
		var ms = new MemoryStream();
		foreach (var x in players) WriteGamePlayer(ms, x, room);
		byte type = TypeOf(room);
		ToRoom(room, EvStartGame, new Hashtable
		{
			{ (byte)0, state.RaceMap },
			{ (byte)1, string.Join(",", players.Select(PlayerId).ToArray()) },
			{ (byte)2, ms.ToArray() },
			{ (byte)3, type },
			{ (byte)4, RecordName(room) },
		}, master);
	}

	static void WriteGamePlayer(MemoryStream to, PhotonPlayer x, Room room)
	{
		var state = room.state;
		var seats = room.players.OrderBy(y => state.Seats[y.ID]).ToList();
		byte seat = state.Seats[x.ID];
		bool team = room.customProperties["t"] is byte && (byte)room.customProperties["t"] == TeamGameType;
		int half = Math.Max(1, (room.maxPlayers > 0 ? room.maxPlayers : 4) / 2);
		var m = new ProtoWriter();
		m.String(1, Str(x.customProperties["i"])); m.String(2, Str(x.customProperties["r"])); m.String(3, Str(x.customProperties["s"]));
		m.String(4, Str(x.customProperties["n"])); m.String(5, Str(x.customProperties["l"])); m.Int(7, seat);
		m.Int(8, state.Ready.Contains(x.ID) || room.MasterClient == x ? 1 : 0);
		m.Int(9, team ? (seat < half ? 1 : 2) : seats.IndexOf(x) + 1);
		m.Int(10, seats.IndexOf(x));
		m.String(11, Str(x.customProperties["c"])); m.String(12, Str(x.customProperties["e"]));
		m.Int(13, x.customProperties["v"] == null ? 0 : Convert.ToInt64(x.customProperties["v"]));
		m.WriteTo(to, 1);
	}

	/// <summary>The byte of GameType.Team in room property "t".</summary>
	public static byte TeamGameType = 4;

	/// <summary>A map of the game's map table (_Config/MomoMapData), which this server shares with the client.</summary>
	static string RandomMap()
	{
		var table = Resources.Load("_Config/MomoMapData", typeof(TextAsset)) as TextAsset;
		var maps = System.Text.RegularExpressions.Regex.Matches(table.text, "\"ID\"\\s*:\\s*\"([^\"]+)\"").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
		return maps[UnityEngine.Random.Range(0, maps.Count)];
	}

	/// <summary>The server's clock, each frame: a race whose count-down is over finishes each human still racing with
	/// the next rank, as stopped (byte 3 of event 1 is 0), and so ends.</summary>
	internal static void Update()
	{
		foreach (var room in Rooms.Where(r => r.state.InRace && r.state.RaceEndTime > 0 && PhotonNetwork.time >= r.state.RaceEndTime).ToList())
			foreach (var x in room.players.Where(x => room.state.Finishes.All(f => f.PlayerId != UserId(x))).ToList())
				Ranked(room, x, UserId(x), RaceTime(room.state), x.ID, 0);
	}

	static void Ranked(Room room, PhotonPlayer sender, string playerId, string raceTime, int senderId, byte reached = 1)
	{
		var state = room.state;
		if (string.IsNullOrEmpty(playerId) || state.Finishes.Any(f => f.PlayerId == playerId)) return;
		var finish = new Finish { PlayerId = playerId, RaceTime = raceTime, Rank = (byte)(state.Finishes.Count + 1) };
		state.Finishes.Add(finish);
		if (senderId != 0) ReportFinish(room, sender, raceTime);
		if (finish.Rank == 1)
		{
			state.RaceEndTime = PhotonNetwork.time + RaceCountDownSeconds;
			ToRoom(room, EvRaceCountDown, new Hashtable { { (byte)0, RaceCountDownSeconds } }, sender);
		}
		PhotonNetwork.DeliverEvent(EvPlayerFinishRace, new Hashtable
		{
			{ (byte)0, finish.PlayerId }, { (byte)1, finish.RaceTime }, { (byte)2, finish.Rank }, { (byte)3, reached }
		}, senderId);
		if (room.players.All(x => state.Finishes.Any(f => f.PlayerId == UserId(x))))
		{
			state.InRace = false;
			PhotonNetwork.DeliverEvent(EvEndGame, new Hashtable(), 0);
		}
	}

	static string RecordName(Room room) { return room.name + "_" + room.state.Games; }

	/// <summary>RageRun's game server reports a player's finish to the game's web server (its /v1/role/end, the host the
	/// server list names for the game) with the access token the player authenticated with: the race record there.</summary>
	static void ReportFinish(Room room, PhotonPlayer player, string raceTime)
	{
		string token = Token(player);
		if (string.IsNullOrEmpty(token)) return;
		var form = new Dictionary<string, string> { { "access_token", token }, { "room_id", RecordName(room) }, { "map_id", room.state.RaceMap },
			{ "rtime", (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0).ToString("F3", CultureInfo.InvariantCulture) }, { "consuming_time", raceTime } };
		WebServer("/v1/role/end", form);
	}

	static string Token(PhotonPlayer player) { return player.authParameters == null ? "" : player.authParameters.Split(',')[0]; }

	/// <summary>A call to the game's web server: its JSON answer, or null when it can't be reached.</summary>
	static SimpleJSON.JSONNode WebServer(string path, Dictionary<string, string> form)
	{
		try
		{
			using (var http = new System.Net.Http.HttpClient())
				return SimpleJSON.JSONNode.Parse(http.PostAsync("http://" + PhotonNetwork.PhotonServerSettings.ServerAddress + path, new System.Net.Http.FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
		}
		catch (Exception e) { Debug.LogWarning("The game server did not answer " + path + ": " + e.Message); return null; }
	}

	/// <summary>Protocol Buffers writer for the room data messages (strings, integers; defaults left out).</summary>
	class ProtoWriter
	{
		readonly MemoryStream body = new MemoryStream();
		void Varint(ulong v) { while (v >= 0x80) { body.WriteByte((byte)(v | 0x80)); v >>= 7; } body.WriteByte((byte)v); }
		public void Int(int field, long value) { if (value == 0) return; Varint((ulong)(field << 3)); Varint((ulong)value); }
		public void String(int field, string value)
		{
			if (value == null) return;
			var bytes = Encoding.UTF8.GetBytes(value);
			Varint((ulong)((field << 3) | 2)); Varint((ulong)bytes.Length); body.Write(bytes, 0, bytes.Length);
		}
		/// <summary>Writes this message as a length-delimited item of the field (a repeated root list uses field 1).</summary>
		public void WriteTo(MemoryStream to, int field)
		{
			var outer = new ProtoWriter();
			outer.Varint((ulong)((field << 3) | 2)); outer.Varint((ulong)body.Length);
			outer.body.WriteTo(to);
			body.WriteTo(to);
		}
	}

	/// <summary>The SQL lobby's filter: comparisons of room properties (Id is the room name) joined by AND/OR.</summary>
	static class SqlFilter
	{
		/// <summary>
		/// Conditions are split on OR and then on AND, with no parentheses, and a column may be any
		/// room property (Id is the room name). Photon's SQL lobby takes parentheses and filters
		/// only on the C0 to C9 properties.
		/// </summary>
		public static bool Matches(string sql, Room room)
		{
			var ors = Split(sql, " or ");
			return ors.Any(o => Split(o, " and ").All(c => Condition(c.Trim(), room)));
		}

		static List<string> Split(string s, string sep)
		{
			var parts = new List<string>();
			int start = 0; bool quoted = false;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\'') quoted = !quoted;
				else if (!quoted && string.Compare(s, i, sep, 0, sep.Length, StringComparison.OrdinalIgnoreCase) == 0)
				{
					parts.Add(s.Substring(start, i - start)); start = i + sep.Length; i = start - 1;
				}
			}
			parts.Add(s.Substring(start));
			return parts;
		}

		static readonly string[] Ops = { "<>", "!=", "<=", ">=", "=", "<", ">" };

		static bool Condition(string c, Room room)
		{
			foreach (var op in Ops)
			{
				int i = c.IndexOf(op, StringComparison.Ordinal);
				if (i <= 0) continue;
				string column = c.Substring(0, i).Trim();
				string literal = c.Substring(i + op.Length).Trim();
				object actual = column == "Id" ? room.name : room.customProperties[column];
				if (actual == null) return false;
				int cmp;
				if (literal.StartsWith("'")) cmp = string.CompareOrdinal(actual.ToString(), literal.Substring(1, literal.Length - 2).Replace("''", "'"));
				else
				{
					double a, b;
					if (!double.TryParse(actual.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out a)) return false;
					b = double.Parse(literal, CultureInfo.InvariantCulture);
					cmp = a.CompareTo(b);
				}
				switch (op)
				{
					case "<>": case "!=": return cmp != 0;
					case "<=": return cmp <= 0;
					case ">=": return cmp >= 0;
					case "=": return cmp == 0;
					case "<": return cmp < 0;
					default: return cmp > 0;
				}
			}
			Debug.LogWarning("SQL lobby filter: can't read condition '" + c + "'");
			return false;
		}
	}
}
