/*
 * Keeps one model of the current game room, which is either a Photon room or an offline local
 * game, and turns Photon callbacks and raised events into C# events for the UI. Players is the
 * shared roster. Join callbacks, the serialized roster in the room property, the AI helpers and
 * the start-game event all add to it or update it. Each add or remove through the internal helpers
 * also appends to Activities and raises PlayerEntered or PlayerLeft. Room settings are read from
 * room custom properties and written only by the master client, and the start-game event ends in
 * PrepareDataForRace, which fills Global's AI data.
 */
using ExitGames.Client.Photon;
using LorvaTo.Client;
using LorvaTo.Client.Chat;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;


/// <summary>
/// Unity component kept alive across scene loads as a singleton; the Photon lifecycle methods
/// further down are picked up by name, so renaming them stops the callbacks.
/// </summary>
public class NetworkRoom : MonoBehaviour
{
    public delegate void NetworkRoomActivityDelegate(RoomActivityInfo info);
    public delegate void NetworkRoomChatMessageDelegate(RoomPlayerInfo player, string message);
    public delegate void NetworkRoomCountDownMessage(string message, int countDownSeconds);
    public delegate void NetworkRoomEventDelegate();
    public delegate void NetworkRoomPlayerChangeDelegate(RoomPlayerInfo player);
    public delegate void NetworkRoomPropertyChangeDelegate(String property, System.Object newValue);

    /// <summary>
    /// Wraps one roster entry around a GamePlayer; most properties read and write through Data, so
    /// replacing Data (as HandleStartGame does) changes everything they return.
    /// </summary>
    public class RoomPlayerInfo
    {
        public GamePlayer Data;
        private bool _IsMaster;

        public RoomPlayerInfo(GamePlayer player) {
            Data = player;
        }

        public RoomPlayerInfo(PhotonPlayer photonPlayer)
        {
            Data = new GamePlayer(photonPlayer.customProperties);
        }

        public RoomPlayerInfo(Dictionary<System.Object, System.Object> properties)
        {
            Data = new GamePlayer(properties);
        }

        public string Name
        {
            get { return Data.Name; }
            set { Data.Name = value; }
        }

        public bool IsMine
        {
            // Compares against the logged-in user, so AI entries and other clients' entries are
            // false; AddPlayerInternal uses this to pick MyPlayer.
            get { return UserId.Equals(MomoClient.Instance.CurrentUser.Id); }
        }

        public bool IsAI
        {
            get { return Data.IsAI; }
            set { Data.IsAI = value; }
        }

        public string UserId
        {
            get { return Data.UserId; }
            set { Data.UserId = value; }
        }

        public string RoleId
        {
            get { return Data.RoleId; }
            set { Data.RoleId = value; }
        }

        public string Icon
        {
            get;
            set;
        }

        public string ClientId
        {
            // Returns the same value as RoleId, so GetPlayerById and chat lookups match on RoleId.
            get { return Data.RoleId; }
        }

        public byte Position
        {
            get { return Data.Position; }
            set { Data.Position = value; }
        }

        public String Character
        {
            get { return Data.Charachter; }
            set { Data.Charachter = value; }
        }

        public bool IsMaster
        {
            // While a Photon master client exists, the stored flag is ignored and the answer comes
            // from the master's "i" property matching this UserId. The setter's value is only seen
            // when there is no master client, as in local games where AddMyPlayer sets it.
            get 
            { 
                if (PhotonNetwork.masterClient != null) {
                    return PhotonNetwork.masterClient.customProperties.ContainsKey("i") && PhotonNetwork.masterClient.customProperties["i"].Equals(UserId);    
                }

                return _IsMaster; 
            }
            internal set { _IsMaster = value; }
        }

        public string Avatar;
        public AIInfo AI;
        public GameObject SceneObject;

        public string EnterRoomEffect
        {
            get
            {
                // Normalizes an empty effect string to null, so callers only have to test for
                // null.
                if (string.IsNullOrEmpty(Data.Effect))
                {
                    return null;
                }
                return Data.Effect;
            }
        }

        public bool IsTorrovel
        {
            get
            {
                return MomoPlayer.CheckIsTorrovel(Data.VIP);
            }
        }

        public int VIPGrade
        {
            get
            {
                return MomoPlayer.CheckVIPGrade(Data.VIP);
            }
        }
    }

    /// <summary>
    /// One line of room history, pairing the player it concerns with display text already formatted
    /// from a GUIMessages template or a chat message.
    /// </summary>
    public class RoomActivityInfo
    {
        public RoomPlayerInfo Player;
        public string FormattedMessage;

        public RoomActivityInfo(RoomPlayerInfo player, string message) {
            Player = player;
            FormattedMessage = message;
        }
    }

    // singleton instance of the room
    private static NetworkRoom _SingletonInstance;

    // event handlers    
    public NetworkRoomActivityDelegate NewActivity;
    /// <summary>
    /// NewActivity and ChatMessageReceived are plain delegate fields rather than events, so outside
    /// code can assign or invoke them directly; OnLevelWasLoaded clears them together with the
    /// events.
    /// </summary>
    public NetworkRoomChatMessageDelegate ChatMessageReceived;

    private Dictionary<String, String> localGameRoomProperties = new Dictionary<string, string>();

    public event NetworkRoomPropertyChangeDelegate PropertyChanged;
    public event NetworkRoomPlayerChangeDelegate PlayerChanged;
    public event NetworkRoomEventDelegate MyPlayerIsKicked;
    public event NetworkRoomEventDelegate SwitchedToAIGame;

    public event NetworkRoomPlayerChangeDelegate PlayerEntered;
    public event NetworkRoomPlayerChangeDelegate PlayerLeft;
    public event NetworkRoomCountDownMessage CountDownMessage;
    public event NetworkRoomEventDelegate CountDownMessageCancelled;

    // only needed for when sending the chat message
    // it is used to reusing the same object for the RaiseEventOptions
    private RaiseEventOptions chatMessageEventOptions;
    /// <summary>
    /// Shared scratch parameter dictionary for the outgoing operations in KickPlayer,
    /// ChangeMyPosition and SetMyReadinessState; each clears it before filling it.
    /// </summary>
    private Dictionary<byte, object> tempDict = new Dictionary<byte, object>();

    // temp event data for reusing it 
    private ExitGames.Client.Photon.Hashtable chatMessageEventData = new ExitGames.Client.Photon.Hashtable();
    /// <summary>
    /// Scratch table reused by UpdateRoomProperty and cleared before each use, so writes must not
    /// overlap.
    /// </summary>
    private ExitGames.Client.Photon.Hashtable tempTable = new ExitGames.Client.Photon.Hashtable();

	public static NetworkRoom Instance
	{
		get { return _SingletonInstance; }
	}

    public string Id
    {
        // Outside a local game this dereferences PhotonNetwork.room, so it assumes the client is
        // in a room.
        get { return (IsLocalGame ? "local" : PhotonNetwork.room.name);  }
    }

    public String No
    {
        get { return GetStringProperties("r"); }
    }

    public string Title
    {
        get { return GetStringProperties("l"); }
        set { UpdateRoomProperty("l", value); }
    }

    public string Password
    {
        get { return GetStringProperties("p"); }
        set { 
            // Writes the password under both "p" and "C1" in one property update. The chat service
            // is told about the new password even when this client is not master and the room
            // update is skipped.
            UpdateRoomProperty("p", value, "C1", value);
            MomoChatService.SendToServerWhenEnterGameRoom(this.Id, value);
        }
    }

    public bool HasPassword
    {
        get { return !String.IsNullOrEmpty(Password); }
    }

    public String Map
    {
        get { return GetStringProperties("m"); }
        set { UpdateRoomProperty("m", value); }
    }
	
	public String MasterName
	{
        get { return GetStringProperties("n"); }
		set { UpdateRoomProperty("n", value); }
	}

    public bool AllowAI
    {
        get
        {
            // True only when the stored value is the string "1"; CreateLocalGame sets it that way
            // for offline games.
            return "1".Equals(GetStringProperties("a"));
        }
    }

    public GameType GameType
    {
        get 
        {
            // Returns the team or individual mode stored as a byte under "t". It falls back to
            // Individual when there is no room, for example in a local game, or when the key is
            // absent.
            if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties != null
                && PhotonNetwork.room.customProperties.ContainsKey("t"))
            {
                return (GameType)(byte)PhotonNetwork.room.customProperties["t"];    
            }

            return GameType.Individual; 
        }
        // Stored as a byte because the getter casts it back through byte; like the other setters
        // it only takes effect on the master client.
        set { UpdateRoomProperty("t", (byte)value); }
    }

    public int PlayerCount
    {
        get { return Players.Count; }
    }

    public byte MyGroup
    {
        get; private set;
    }

    public bool IsNewRoom
    {
        get; private set;
    }

    public bool IsMyPlayerKicked
    {
        get; private set;
    }

    // Used for when the user hits ESC to get back to the room
    // they shouldn't be considered as kicked for the UI logic to proceed properly.
    public void ClearKickedFlag()
    {
        // Only resets the flag; MyPlayerIsKicked subscribers are not notified.
        IsMyPlayerKicked = false;
    }

    public bool IsLocalGame
    {
        get; private set;
    }

    // indicates whether the game is about to start
    public bool IsGameStarting
    {
        get; private set;
    }

    // this is mostly a flag for the client to know that
    // it cannot enter any AI players since this room is used for AI games.
    public bool IsAIPlayerKicked
    {
        get; private set;
    }

    public List<RoomPlayerInfo> Players
    {
        get; private set;
    }

    public List<RoomActivityInfo> Activities
    {
        get; private set;
    }

    public RoomPlayerInfo MyPlayer
    {
        get; private set;
    }

    public string ResultRecordName
    {
        get;
        private set;
    }

    private void Awake()
    {
        // A second instance, for example when a scene that contains this object loads again,
        // destroys itself and keeps the first instance and its roster.
        if (_SingletonInstance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Players = new List<RoomPlayerInfo>();
            Activities = new List<RoomActivityInfo>();
            // Subscribes to raised Photon events only on the surviving instance; OnDestroy
            // unsubscribes, which does nothing for a duplicate that never subscribed.
            PhotonNetwork.OnEventCall += EventCallback;

            _SingletonInstance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void OnDestroy()
    {
        PhotonNetwork.OnEventCall -= EventCallback;

        // Clears the static reference only when the surviving instance is destroyed, so a
        // duplicate being destroyed does not wipe Instance.
        if (System.Object.ReferenceEquals(_SingletonInstance, this))
        {
            _SingletonInstance = null;
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Every scene load ends the starting state set by PrepareDataForRace. Only scene index 2
        // also drops all subscribers, so UI from earlier scenes stops receiving callbacks there.
        IsGameStarting = false;
        if (level == 2)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged = null;
            }

            if (PlayerChanged != null)
            {
                PlayerChanged = null;
            }

            if (MyPlayerIsKicked != null)
            {
                MyPlayerIsKicked = null;
            }

            if (PlayerEntered != null)
            {
                PlayerEntered = null;
            }

            if (PlayerLeft != null)
            {
                PlayerLeft = null;
            }

            if (NewActivity != null)
            {
                NewActivity = null;
            }

            if (ChatMessageReceived != null)
            {
                ChatMessageReceived = null;
            }

            if (SwitchedToAIGame != null)
            {
                SwitchedToAIGame = null;
            }

            if (CountDownMessage != null)
            {
                CountDownMessage = null;
            }

            if (CountDownMessageCancelled != null)
            {
                CountDownMessageCancelled = null;
            }
        }
    }

    /// <summary>
    /// Clears roster, history, local properties and flags, but leaves MyPlayer, IsNewRoom and
    /// ResultRecordName as they are. It also puts back the Global and Photon settings that
    /// CreateLocalGame changes.
    /// </summary>
    public void Reset()
    {
        Players.Clear();
        Activities.Clear();
        localGameRoomProperties.Clear();
        MyGroup = 0;
        IsMyPlayerKicked = false;
        IsGameStarting = false;
        IsAIPlayerKicked = false;
        IsLocalGame = false;

        Global.IsNoobGame = false;
        PhotonNetwork.InstantiateInRoomOnly = true;
    }

    // refresh MyPlayer's information. This is useful for when 
    // the player changes its skill and needs its current skill setting
    // to be updated in the room (GamePlayer object)
    public void RefreshMyPlayerInfo()
    {
        if (PhotonNetwork.player != null && PhotonNetwork.player.customProperties != null && MyPlayer != null)
        {
            // Reloads MyPlayer from this client's own Photon player properties; it does nothing
            // until MyPlayer has been set by AddPlayerInternal.
            MyPlayer.Data.LoadData(PhotonNetwork.player.customProperties);
        }
    }

    // This is one last operation that needs to be done on the room information before
    // the race can start. 
    // This is used for AI rooms that use camel, so we need to generate group assignments
    // for AI players and that we need to generate a list of AIInfo object to be serialized to the race room.
    public void PrepareDataForRace()
    {
        // Collects the AIInfo of every AI entry, in roster order, for Global.AIs at the end.
        List<AIInfo> ais = new List<AIInfo>();

        for (int i = 0; i < Players.Count; i++)
        {
            // The same loop also records this client's group and clears SceneObject on each entry,
            // so objects from the room scene are not carried into the race.
            Debug.LogWarning(string.Format("Player {0} starting position: {1}", Players[i].Data.Name, Players[i].Data.StartingPosition));

            // find local player's group since we are not doing a full RoomData serialization
            // rather, we are just sending aggregated GamePlayer object.
            if (Players[i].UserId.Equals(MomoClient.Instance.CurrentUser.Id))
            {
                MyGroup = Players[i].Data.Group;
            }

            Players[i].SceneObject = null;

            if (Players[i].IsAI)
            {
                ais.Add(Players[i].AI);
            }
        }

        // Individual-mode AIs get their own groups counting up from 5, for example 5, 6 and 7 for
        // three AIs, so none shares a group with another player.
        byte aiGroupCounter = 5;
        // Position threshold that splits AIs between the two teams in team mode. For example, with
        // 8 max players it is 8 / 2 - 1 = 3, so room positions 0-3 join group 1 and 4-7 join group
        // 2.
        int maxQuarter = GameSettings.GetMaxPlayers() / 2 - 1;

        byte aiTeam1Pos = 1;
        if (GameType == GameType.Team)
        {
            // 0 and 2 are taken for main players
            aiTeam1Pos = 2;
        }

        // Team 1 AIs start at 2 and team 2 AIs start at 1, and each step is 2. Two AIs on team 1
        // therefore get starting positions 2 and 4, and two on team 2 get 1 and 3.
        byte aiTeam2Pos = 1;

        if (GameType == GameType.Team)
        {
            // for team, the positioning type for NPCs are a bit different.
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].IsAI)
                {
                    if (Players[i].Position <= maxQuarter)
                    {
                        Players[i].Data.Group = 1;
                        Players[i].Data.StartingPosition = aiTeam1Pos;
                        aiTeam1Pos += 2;
                    }
                    else
                    {
                        Players[i].Data.Group = 2;
                        Players[i].Data.StartingPosition = aiTeam2Pos;
                        aiTeam2Pos += 2;
                    }
                }
            }
        }
        else
        {
            // for individual games, AI players don't get the same group.

            if (ais.Count > 0) // group and position should be shuffled only if there are AI players in the game
            {
                // Shuffles a copy so the Players order stays the same. Starting positions are then
                // the shuffled indices 0 to N-1 for humans and AIs alike, and only AIs get a new
                // group. Without AIs, starting positions stay as they arrived.
                List<RoomPlayerInfo> shuffled = new List<RoomPlayerInfo>();
                shuffled.AddRange(Players);
                MomoUtility.Shuffle(shuffled);
                for (int i = 0; i < shuffled.Count; i++)
                {
                    shuffled[i].Data.StartingPosition = (byte)i;

                    if (shuffled[i].IsAI)
                    {
                        shuffled[i].Data.Group = aiGroupCounter++;
                    }
                }
            }
        }


        // Publishes the AI list and count through Global, then marks the room as starting until
        // the next scene load.
        Global.AIs = ais.ToArray();
        Global.AICount = ais.Count;

        IsGameStarting = true;
    }

    /// <summary>
    /// Returns the group of the first entry with this RoleId, or -1 when none matches.
    /// </summary>
    public int GetGroup(String _role)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i] == null) continue;

            if (Players[i].RoleId.Equals(_role))
            {
                return Players[i].Data.Group;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns an empty string for a null or empty role and for a role that no entry has.
    /// </summary>
    public String GetCharacter(String _role)
    {
        if (string.IsNullOrEmpty(_role))
        {
            return string.Empty;
        }

        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i] == null) continue;

            if (Players[i].RoleId.Equals(_role))
            {
                return Players[i].Data.Charachter;
            }
        }

        return string.Empty;
    }

    public RoomPlayerInfo GetPlayerAtPosition(int position)
    {
        // Locks Players like the other roster lookups. A Monitor lock can be re-entered on the
        // same thread, so nested calls such as AddPlayer calling AddPlayerInternal do not block.
        lock (Players)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].Position == position)
                {
                    return Players[i];
                }
            }

            return null;
        }
    }

    // When the current player creates a game, he/she needs to call 
    // this operation first so that it can be set as the first player with default Group
    public void AddMyPlayer()
    {
        AddMyPlayer(null);
    }

    public void AddMyPlayer(String overrideCharacter)
    {
        // player properties are being copied here and not transported from the server properties
        Dictionary<System.Object, System.Object> properties = new Dictionary<System.Object, System.Object>();
        // Builds the player's properties from the local profile under the same keys the GamePlayer
        // constructor reads. An empty override character falls back to the profile's current
        // character.
        properties["r"] = MomoClient.CurrentPlayer.Id;
        properties["i"] = MomoClient.CurrentPlayer.UserId;
        properties["s"] = MomoClient.CurrentPlayer.ServerId;
        properties["n"] = MomoClient.CurrentPlayer.Name;
        properties["l"] = MomoClient.CurrentPlayer.Level;

        if (String.IsNullOrEmpty(overrideCharacter))
        {
            properties["c"] = MomoClient.CurrentPlayer.GetMyCharacter();
        }
        else
        {
            properties["c"] = overrideCharacter;
        }

        RoomPlayerInfo p = AddPlayer(properties);

        // The player is placed in group 1. Only an offline game marks it as master through the
        // stored flag, because online the master check comes from Photon.
        p.Data.Group = 1;
        if (IsLocalGame)
        {
            p.IsMaster = true;
        }
    }

    public RoomPlayerInfo AddRandomAIPlayer()
    {
        // A null character, a null name and a non-positive level all mean "keep the random AI's
        // values".
        return AddAIPlayer(null, null, -1);
    }

    public RoomPlayerInfo AddAIPlayer(String overrideCharacter, String overrideName, int overrideLevel)
    {
        // Takes a random AI profile and applies the overrides to it. An override character is
        // written to both ai.Character and ai.Data.Character.
        AIInfo ai = AIManager.GetRandomAIPlayer();
        if (!string.IsNullOrEmpty(overrideCharacter))
        {
            ai.Character = overrideCharacter;
            ai.Data.Character = ai.Character;
        }

        if (!string.IsNullOrEmpty(overrideName))
        {
            ai.Name = overrideName;
        }

        if (overrideLevel > 0)
        {
            ai.PlayerLevel = overrideLevel;
        }

        Dictionary<System.Object, System.Object> properties = new Dictionary<System.Object, System.Object>();

        properties["r"] = ai.Id;
        properties["i"] = ai.Id;
        properties["s"] = MomoClient.CurrentPlayer.ServerId;
        properties["n"] = ai.Name;
        // The AI's Id fills both "r" and "i", so its RoleId and UserId are equal; KickPlayer and
        // RemovePlayerByRoleId then find it by that Id.
        string levelString = ai.PlayerLevel.ToString();
        properties["l"] = levelString;
        properties["c"] = ai.Character;

        // Can return null when AIs are blocked or every position is taken.
        return AddAIPlayer(properties, ai);
    }


    public RoomPlayerInfo AddPlayer(PhotonPlayer player)
    {
        lock (Players)
        {
            RoomPlayerInfo p = new RoomPlayerInfo(player);
            AddPlayerInternal(p);
            return p;
        }
    }

    public RoomPlayerInfo AddPlayer(Dictionary<System.Object, System.Object> playerProperties) 
    {
        lock (Players)
        {
            RoomPlayerInfo p = new RoomPlayerInfo(playerProperties);
            AddPlayerInternal(p);
            return p;
        }
    }

    public RoomPlayerInfo AddAIPlayer(Dictionary<System.Object, System.Object> playerProperties, AIInfo info)
    {
        // Once any AI has been kicked, or KickAllAIPlayers has started, no AI can join until
        // HandleSwitchToAIRoom clears the flag.
        if (IsAIPlayerKicked)
        {
            return null;
        }

        lock (Players)
        {
            RoomPlayerInfo p = new RoomPlayerInfo(playerProperties);
            p.Data.IsAI = true;
            p.AI = info;
            p.Data.Effect = info.Effect;

            // need to find the first position available!
            bool found = false;
            // Finds the lowest position from 0 to max players - 1 that no entry holds. For
            // example, with players at 0, 1 and 3 the new AI gets 2.
            for (int i = 0; i < GameSettings.GetMaxPlayers(); i++)
            {
                bool positionFound = false;
                for (int j = 0; j < Players.Count; j++ )
                {
                    if (Players[j].Position == i)
                    {
                        positionFound = true;
                        break;
                    }
                }

                if (!positionFound)
                {
                    p.Position = (byte)i;
                    found = true;
                    break;
                }
            }

            if (found)
            {
                AddPlayerInternal(p);
                // The AI becomes ready and PlayerChanged fires one frame later, after the caller
                // has had the chance to adjust the entry.
                StartCoroutine(TriggerPlayerChangeInNextFrame(p));
                return p;
            }
            else
            {
                return null;
            }
        }
    }

    private void AddPlayerInternal(RoomPlayerInfo player)
    {
        Players.Add(player);

        // MyPlayer is set only through this path. Entries added directly to Players in
        // HandleStartGame never become MyPlayer and raise no events.
        if (player.IsMine)
        {
            MyPlayer = player;
        }

        if (string.IsNullOrEmpty(player.Avatar)) // won't set avatar for AIs here because user might alter the character afterwards
        {
            // Fills the avatar from the character code only when none is set yet.
            player.Avatar = MomoClient.GetImageFromCharacterCode(player.Character);
        }

        // Adding any human while an AI is in the roster starts removing every AI. This covers the
        // local player too, because AddMyPlayer goes through here.
        if (! player.IsAI) // check for leftover AIs
        {
        	bool foundAI = false;
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].IsAI)
                {
                    foundAI = true;
                    break;
                }
            }	

            if (foundAI)
            {
                // use a coroutine to handle this correctly because we will change the Players list on the way which could
                // mess up this existing loop
                StartCoroutine(KickAllAIPlayers());                
            }
        }

        // PlayerEntered fires before the activity entry is queued, so PlayerEntered handlers do
        // not yet see it in Activities.
        OnPlayerEntered(player);
        this.ActivityPlayerEntered(player);        
    }

    public void BackToTheRoom()
    {
        lock (Players)
        {
            IsNewRoom = false;

            // need to ditch all AIs. no restarting of the game with back to the room scenario yet
            for (int i = Players.Count - 1; i >= 0; i--)
            {
                if (Players[i].IsAI)
                {
                    Players.RemoveAt(i);
                }
            }

            if (PhotonNetwork.room != null)
            {
                // Reopens the Photon room and re-registers with chat under the current id and
                // password.
                PhotonNetwork.room.open = true;
                MomoChatService.SendToServerWhenEnterGameRoom(NetworkRoom.Instance.Id, NetworkRoom.Instance.Password);
            }
        }
    }

    public RoomPlayerInfo RemovePlayerByRoleId(String roleId)
    {
        lock (Players)
        {
            if (String.IsNullOrEmpty(roleId))
            {
                return null;
            }

            for (int i = 0; i < Players.Count; i++)
            {
                // Destroys the scene object and removes the entry before raising PlayerLeft, so
                // handlers no longer find the player in Players. Only the first match is removed.
                if (roleId.Equals(Players[i].RoleId))
                {
                    RoomPlayerInfo p = Players[i];
                    if (Players[i].SceneObject != null)
                    {
                        Destroy(Players[i].SceneObject);
                    }

                    Players.RemoveAt(i);

                    OnPlayerLeft(p);
                    this.ActivityPlayerLeft(p);

                    return p;
                }
            }

            return null;
        }
    }

    public RoomPlayerInfo RemovePlayer(PhotonPlayer player)
    {
        // Matches the Photon player by its "r" custom property against RoleId; a player without
        // that property is ignored.
        String roleId = GetPhotonPlayerClientId(player);
        if (!String.IsNullOrEmpty(roleId))
        {
            RemovePlayerByRoleId(roleId);
        }

        return null;
    }

    /// <summary>
    /// Matches against ClientId, which is RoleId; this is the id SendChatMessage sends.
    /// </summary>
    public RoomPlayerInfo GetPlayerById(String clientId)
    {
        lock (Players)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].ClientId.Equals(clientId))
                {
                    return Players[i];
                }
            }

            return null;
        }
    }

    public RoomPlayerInfo GetPlayerByRoleId(string roleId)
    {
        lock (Players) {
			for (int i = 0; i < Players.Count; i++)
			{
				if (Players[i].RoleId.Equals(roleId))
				{
					return Players[i];
				}
			}
			
			return null;	
		}
    }

    public RoomPlayerInfo GetPlayerByUserId(String userId)
    {
        lock (Players)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].UserId.Equals(userId))
                {
                    return Players[i];
                }
            }

            return null;
        }
    }

    public void KickPlayer(String roleId)
    {
        // Only the master client can kick. A missing role or a non-master caller does nothing.
        if (PhotonNetwork.isMasterClient)
        {
            RoomPlayerInfo info = GetPlayerByRoleId(roleId);
            if (info == null)
            {
                return;
            }

            if (info.IsAI)
            {
                // Kicking one AI removes it at once, blocks further AIs and starts removing the
                // rest.
                IsAIPlayerKicked = true;
                RemovePlayerByRoleId(roleId); // remove from master's cliend
                StartCoroutine(KickAllAIPlayers()); // all other AI players are to be removed as well
            }
            else
            {
                tempDict.Clear();
                // Human kicks are sent to the server by UserId, with no local removal; the kicked
                // client gets event 35 and the roster shrinks when its disconnect callback
                // arrives.
                tempDict.Add((byte)0, info.UserId); // role id could be the parameter, or UserId for more precision

                UINetworkHelper.SendReliableOperation(MomoClientOperations.UIKickPlayer, tempDict);
            }
        }
    }

    public void SwitchToAIRoom()
    {
        UINetworkHelper.SendReliableOperation(MomoClientOperations.SwitchToAIRoom, null);
    }

    public void ChangeMyPosition(byte newPosition)
    {
        tempDict.Clear();
        tempDict.Add((byte)0, newPosition);

        UINetworkHelper.SendReliableOperation(MomoClientOperations.UIUpdatePosition, tempDict);
    }

    public void UpdateMyInfo()
    {
        UINetworkHelper.SendReliableOperation(MomoClientOperations.PlayerInScene, null);
    }

    public void SetMyReadinessState(bool isReady) {
        // The master client never sends a readiness change; readiness updates come back through
        // event 20.
        if (!PhotonNetwork.isMasterClient)
        {
            tempDict.Clear();
            tempDict.Add((byte)0, isReady);

            UINetworkHelper.SendReliableOperation(MomoClientOperations.UIChangeReadiness, tempDict);
        }
    }

    public void SendChatMessage(string message) {
        if (MyPlayer != null)
        {
            // set up chat message event options object if not initailized
            if (chatMessageEventOptions == null)
            {
                chatMessageEventOptions = new RaiseEventOptions();
                chatMessageEventOptions.CachingOption = ExitGames.Client.Photon.Lite.EventCaching.DoNotCache;
                chatMessageEventOptions.Receivers = ExitGames.Client.Photon.Lite.ReceiverGroup.All;
            }

            // The message is keyed by this client's ClientId (its RoleId). Every client, the
            // sender too, receives event 22 in HandlePlayerChat, which looks the sender up by that
            // id.
            chatMessageEventData[(byte)0] = MyPlayer.ClientId;
            chatMessageEventData[(byte)1] = message;
            PhotonNetwork.RaiseEvent(22, chatMessageEventData, true, chatMessageEventOptions);
        }
    }

    public void CreateLocalGame()
    {
        // Reset runs first, because it would undo the flags and properties set below.
        Reset();

        PhotonNetwork.InstantiateInRoomOnly = false;
        Global.IsNetworkGame = false;

        this.localGameRoomProperties["a"] = "1"; // always true for local games
        this.localGameRoomProperties["n"] = MomoClient.CurrentPlayer.Name;
        this.localGameRoomProperties["m"] = Global.CurrentMap;
        // These values are what the Master name, Map, AllowAI and No getters return offline,
        // because no Photon room exists then.
        this.localGameRoomProperties["r"] = "001";
        
        IsLocalGame = true;
    }

    /// <summary>
    /// Dispatches raised Photon events by code; codes without a case are ignored. Each handler
    /// swallows its own exceptions, except HandleStartRace, which only sets a flag.
    /// </summary>
    private void EventCallback(byte eventCode, System.Object content, int senderId) 
    {
        switch (eventCode)
        {
            case 21:
                this.HandlePlayerPositionChange(content, senderId);
                break;
            case 20:
                this.HandlePlayerReadinessChange(content, senderId);
                break;
            case 11:
                this.HandleStartGame(content, senderId);
                break;
            case 35:
                this.HandlePlayerKicked(content, senderId);
                break;
            case 13:
                this.HandleStartRace(content, senderId);
                break;
            case 22:
                this.HandlePlayerChat(content, senderId);

                break;
		    case 23:
				this.HandlePlayerInfoUpdate(content, senderId);
 		        break;
            case 24:
                this.HandleSwitchToAIRoom(content, senderId);
                break;
            case 16:
                this.HandleCountDownMessage(content, senderId);
                break;
            case 17:
                this.HandleCountDownMessageCancelled(content, senderId);
                break;
        }
    }

    private void HandleCountDownMessage(System.Object content, int senderId)
    {
        try
        {
            Hashtable table = content as Hashtable;
            // The seconds are read from key 102 and the text from key 103. A missing key or a
            // wrong type throws and the message is dropped without notice.
            int countDown = (int)table[(byte)102];
            string message = (string)table[(byte)103];
            this.OnCountDownMessage(message, countDown);
        }
        catch (Exception)
        {
        }
    }

    private void HandleCountDownMessageCancelled(System.Object content, int senderId)
    {
        try
        {
            // The try block only guards against exceptions thrown by a subscriber.
            this.OnCountDownMessageCancelled();
            
        }
        catch (Exception)
        {
        }
    }

    private void HandlePlayerInfoUpdate(System.Object content, int senderId)
    {
        try
        {
            Hashtable table = content as Hashtable;
            // Key 101 holds one protobuf-serialized GamePlayer. Every roster entry that IsSameId
            // matches is updated in place and raises PlayerChanged, because the loop does not stop
            // at the first match.
            byte[] data = (byte[])table[(byte)101];
            GamePlayer player = null;
            using (MemoryStream stream = new MemoryStream(data))
            {
                player = Serializer.Deserialize<GamePlayer>(stream);
            }

            // Get player by userId
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].Data.IsSameId(player))
                {
                    Players[i].Data.CopyFrom(player);
                    this.OnPlayerChange(Players[i]);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    private void HandleSwitchToAIRoom(System.Object content, int senderId)
    {
        try
        {
            // Clearing the flag lets AddAIPlayer add AIs again before subscribers are told.
            IsAIPlayerKicked = false;
            this.OnSwitchedToAIRoom();
        }
        catch (Exception)
        {
        }
    }

    private void HandlePlayerChat(System.Object content, int senderId)
    {
        try
        {
            ExitGames.Client.Photon.Hashtable table = content as ExitGames.Client.Photon.Hashtable;
            // A message whose sender id matches no roster entry is dropped, so chat from players
            // not yet added never reaches listeners.
            string clientId = table[(byte)0].ToString();
            RoomPlayerInfo player = GetPlayerById(clientId);
            if (player != null)
            {
                string message = table[(byte)1].ToString();
                this.OnChatMessageReceived(player, message);
            }
            
        }
        catch (Exception)
        {
        }
    }

    private void HandleStartRace(System.Object content, int senderId) 
    {
        // Suppresses Photon instantiation events from this point on; Reset does not clear it.
        PhotonNetwork.isSurpressingInstantiationEvents = true; // only being done specifically for race room here
    }

    private void HandlePlayerKicked(System.Object content, int senderId)
    {
        try
        {
            // The flag is set before subscribers run, so they can read IsMyPlayerKicked;
            // ClearKickedFlag resets it.
            IsMyPlayerKicked = true;
            this.OnMyPlayerIsKicked();
        }
        catch (Exception)
        {
        }
    }

    private void HandlePlayerReadinessChange(System.Object content, int senderId) {
        try
        {
            Hashtable table = content as Hashtable;
            // Key 1 carries the ready flag and key 0 the user id; an unknown user is ignored.
            bool isReady = (bool)table[(byte)1];
            string userId = table[(byte)0].ToString();

            // Get player by userId
            RoomPlayerInfo player = GetPlayerByUserId(userId);
            if (player != null)
            {
                player.Data.IsReady = isReady;
                OnPlayerChange(player);
            }
        }
        catch (Exception)
        {
        }
    }

    private void HandlePlayerPositionChange(System.Object content, int senderId)
    {
        try
        {
            Hashtable table = content as Hashtable;
            // Key 1 carries the new position as a byte and key 0 the user id. Only the matching
            // entry changes, and nothing checks whether another entry already holds that position.
            byte newPosition = (byte)table[(byte)1];
            string userId = table[(byte)0].ToString();

            // Get player by userId
            RoomPlayerInfo player = GetPlayerByUserId(userId);
            if (player != null)
            {
                player.Position = newPosition;
                OnPlayerChange(player);
            }
        }
        catch (Exception)
        {
        }
    }

    private void HandleStartGame(System.Object content, int senderId) 
    {
        try
        {
            Hashtable table = content as Hashtable;
            // Key 2 is the protobuf roster, key 3 the optional game type, key 0 the optional map
            // and key 4 the result record name. If key 4 is missing, ToString throws before the
            // roster is read and the whole start is dropped.
            byte[] data = (byte[])table[(byte)2];
            GamePlayer[] players = null;
            GameType gameType;
            if (table.ContainsKey((byte)3)) {
                gameType = (GameType)(byte)table[(byte)3];
                // Writes the game type straight into the local copy of the room properties, so the
                // GameType getter reports it without a property-change round trip.
                PhotonNetwork.room.customProperties["t"] = (byte)gameType;
            }

            String map = null;
            if (table.ContainsKey((byte)0))
            {
                map = table[(byte)0].ToString();
                Global.CurrentMap = map;
            }

            String resultRecordName = null;
            resultRecordName = table[(byte)4].ToString();
            this.ResultRecordName = resultRecordName;          
            
            using (MemoryStream stream = new MemoryStream(data))
            {
                players = Serializer.Deserialize<GamePlayer[]>(stream);
            }

            if (players != null)
            {
                for (int i = 0; i < players.Length; i++)
                {
                    // Matching users get their GamePlayer replaced wholesale. Unknown users are
                    // appended directly without AddPlayerInternal, so they raise no entered events
                    // and get no avatar.
                    RoomPlayerInfo p = GetPlayerByUserId(players[i].UserId);
                    if (p != null)
                    {
                        p.Data = players[i];
                    }
                    else
                    {
                        Players.Add(new RoomPlayerInfo(players[i]));
                    }
                }
            }

            // Runs after the roster merge so group and position assignment sees the final player
            // set.
            PrepareDataForRace();

            MomoChatService.SendToServerWhenStartGame();          
        }
        catch (Exception)
        {
        }        
    }

    // This where we update our room if needed
    private void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable properties)
    {
        // check for property change on known types, otherwise ignore changes
        CheckPropertyChange(properties, "t");
        // Only type, map, title and password changes are passed on as PropertyChanged; changes to
        // other keys are not reported.
        CheckPropertyChange(properties, "m");
        CheckPropertyChange(properties, "l");
        CheckPropertyChange(properties, "p");
    }

    // called when the user has joined the room
    // we don't have a chance to fetch our own player. 
    // We need to add that here after the player's properties have a chance to be set
    private void OnJoinedRoom() {
        // IsNewRoom is set before Reset, which does not touch it, and stays true until
        // BackToTheRoom or OnLeftRoom.
        IsNewRoom = true;
        Global.IsNetworkGame = true;
        IsLocalGame = false;

        Reset();

        // we are using the room property because if we use player properties,
        // we will always receive the player setting update which would need some
        // extra logic.
        if (PhotonNetwork.room.customProperties.ContainsKey("s"))
        {
            // Under "s" the room property holds the protobuf roster, which is added entry by entry
            // through AddPlayerInternal. Without it only this client's own Photon player is added,
            // for example in a fresh room.
            byte[] data = (byte[])PhotonNetwork.room.customProperties["s"];

            using (MemoryStream stream = new MemoryStream(data))
            {
                GamePlayer[] gamePlayers = Serializer.Deserialize<GamePlayer[]>(stream);
                for (int i = 0; i < gamePlayers.Length; i++)
                {
                    RoomPlayerInfo p = new RoomPlayerInfo(gamePlayers[i]);
                    AddPlayerInternal(p);
                }
            }
        }
        else
        {
            AddPlayer(PhotonNetwork.player);    
        }

        // Registers with the chat service only after the roster is in place.
        MomoChatService.SendToServerWhenEnterGameRoom(Id, Password);
    }

    private void OnLeftRoom()
    {
        IsNewRoom = false;

        // Unsubscribed listeners keep their subscriptions; only roster and flags are cleared on
        // leaving.
        Reset();

        MomoChatService.SendToServerWhenLeftGameRoom();
    }

    // Use parameters to compare the reference from the array
    private void OnPhotonPlayerPropertiesChanged(object[] parameters) 
    {
        try
        {
            // PUN passes the player and the changed properties as a two-element array.
            PhotonPlayer photonPlayer = (PhotonPlayer)parameters[0];
            Hashtable properties = (ExitGames.Client.Photon.Hashtable)parameters[1];

            String clientId = null;
            String photonPlayerId = null;

            // An entry is updated only when the changed properties include both "r" and "s" and
            // both match its RoleId and ServerId. A partial update leaves an id null and matches
            // no entry.
            if (properties.ContainsKey("r")) {
                clientId = properties["r"].ToString();
            }

            if (properties.ContainsKey("s")) {
                photonPlayerId = properties["s"].ToString();
            }

            lock (Players)
            {
                for (int i = 0; i < Players.Count; i++)
                {
                    RoomPlayerInfo p = Players[i];
                    if (p.RoleId.Equals(clientId) && p.Data.ServerId.Equals(photonPlayerId))
                    {
                        p.Data.LoadData(properties);
                        OnPlayerChange(p);
                        break;
                    }
                }
            }
        }
        catch (Exception)
        {
            // ignore
        }
    }

    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // New Photon players are added at once from their current custom properties.
        AddPlayer(player);
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        RemovePlayer(player);
    }

    private void OnMasterClientSwitched(PhotonPlayer master)
    {
        // When this client becomes master it rewrites the room's master name; UpdateRoomProperty
        // now passes its master check.
        if (master.isLocal)
        {
            MasterName = MomoClient.CurrentPlayer.Name;
        }

        // Looks the new master up by its "r" property. The activity entry is added only if that
        // player is in the roster.
        String clientId = GetPhotonPlayerClientId(master);
        RoomPlayerInfo p = GetPlayerById(clientId);

        if (p != null)
        {
            ActivityMasterSwitched(p);
        }
    }

    // use ExitGames.Client.Photon.Hashtable
    private void UpdateRoomProperty(String property, System.Object value)
    {
        UpdateRoomProperty(property, value, null, null);
    }

    private void UpdateRoomProperty(String property, System.Object value, String property1, System.Object value1)
    {
        // Non-master clients return silently, so the room property setters do nothing for them. A
        // master sends one SetCustomProperties call with one or two keys.
        if (PhotonNetwork.isMasterClient)
        {
            tempTable.Clear();
            tempTable.Add(property, value);
            if (property1 != null)
            {
                tempTable.Add(property1, value1);
            }

            PhotonNetwork.room.SetCustomProperties(tempTable);
        }
    }

    private IEnumerator KickAllAIPlayers()
    {
        IsAIPlayerKicked = true;
        // The random delay of 0 to 1 second spreads the removals out between clients running this
        // at the same time.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1f)); // to make sure other players would coordinate their actions

        RoomPlayerInfo ai = null;
        // Each pass marks the AI not ready and notifies, waits half a second, then removes it by
        // RoleId with PlayerLeft. FindAIPlayer is called again each time, so AIs added or removed
        // meanwhile are handled.
        while ((ai = FindAIPlayer()) != null)
        {
            ai.Data.IsReady = false; // left over AIs have checkmarks
            OnPlayerChange(ai);
            yield return new WaitForSeconds(0.5f);

            RemovePlayerByRoleId(ai.RoleId);
        }

        // When only one player is left, the server is asked to reopen the room and the Photon room
        // is opened locally.
        if (Players.Count == 1)
        {
            UINetworkHelper.SendReliableOperation(MomoClientOperations.OpenRoom, null);
            PhotonNetwork.room.open = true;
        }
    }

    private RoomPlayerInfo FindAIPlayer()
    {
        lock (Players)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].IsAI)
                {
                    return Players[i];
                }
            }

            return null;
        }
    }

    private void CheckPropertyChange(ExitGames.Client.Photon.Hashtable properties, String property) 
    {
        if (properties.ContainsKey(property))
        {
            OnPropertyChanged(property, properties[property]);
        }
    }

    private void OnPropertyChanged(String property, System.Object newValue) 
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(property, newValue);
        }
    }

    // Indirectly called from AddAIPlayer. Give it a frame to allow other logic to set IsMaster for AIInfo.
    private IEnumerator TriggerPlayerChangeInNextFrame(RoomPlayerInfo player)
    {
        // Yielding null resumes on the next frame.
        yield return null;

        player.Data.IsReady = true; // AI by default is ready
        OnPlayerChange(player);
    }

    
    private void ActivityPlayerEntered(RoomPlayerInfo player)
    {
		// Entry and leave texts come from GUIMessages formats with the player's name as argument
		// {0}.
		this.QueueActivity(new RoomActivityInfo(player, String.Format(GUIMessages.NetworkRoomPlayerEnteredFormat, player.Name)));
    }

    private void ActivityPlayerLeft(RoomPlayerInfo player)
    {
		this.QueueActivity(new RoomActivityInfo(player, String.Format(GUIMessages.NetworkRoomPlayerLeftFormat, player.Name)));
    }

    private void ActivityMasterSwitched(RoomPlayerInfo player)
    {
        this.QueueActivity(new RoomActivityInfo(player, String.Format(GUIMessages.NetworkRoomMasterChangedFormat, player.Name)));
    }

    /// <summary>
    /// Chat text is stored as given, without a format; nothing in this file calls it.
    /// </summary>
    private void ActivityPlayerChatMessage(RoomPlayerInfo player, string message)
    {
        this.QueueActivity(new RoomActivityInfo(player, message));
    }

    /// <summary>
    /// Every activity is kept in Activities until Reset clears it, and subscribers are notified
    /// after it is appended.
    /// </summary>
    private void QueueActivity(RoomActivityInfo activity)
    {
        Activities.Add(activity);
        this.OnNewActivity(activity);
    }

    private void OnPlayerChange(RoomPlayerInfo player)
    {
        if (PlayerChanged != null)
        {
            PlayerChanged(player);
        }
    }

    private void OnPlayerEntered(RoomPlayerInfo player)
    {
        if (PlayerEntered != null)
        {
            PlayerEntered(player);
        }
    }

    private void OnPlayerLeft(RoomPlayerInfo player)
    {
        if (PlayerLeft != null)
        {
            PlayerLeft(player);
        }
    }

    private void OnMyPlayerIsKicked()
    {
        if (MyPlayerIsKicked != null)
        {
            MyPlayerIsKicked();
        }
    }

    private void OnSwitchedToAIRoom()
    {
        if (SwitchedToAIGame != null)
        {
            SwitchedToAIGame();
        }
    }

    private void OnNewActivity(RoomActivityInfo info)
    {
        if (NewActivity != null)
        {
            NewActivity(info);
        }
    }

    private void OnChatMessageReceived(RoomPlayerInfo player, string message)
    {
        if (ChatMessageReceived != null)
        {
            ChatMessageReceived(player, message);
        }
    }

    private void OnCountDownMessage(string message, int countDownSeconds)
    {
        if (CountDownMessage != null)
        {
            CountDownMessage(message, countDownSeconds);
        }
    }

    private void OnCountDownMessageCancelled()
    {
        if (CountDownMessageCancelled != null)
        {
            CountDownMessageCancelled();
        }
    }

    private String GetStringProperties(String property)
    {
        // When a Photon room exists only its properties are searched, even for a local game. The
        // local dictionary is used only when there is no room. A missing key returns null.
        if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties != null)
        {
            if (PhotonNetwork.room.customProperties.ContainsKey(property))
            {
                return PhotonNetwork.room.customProperties[property].ToString();
            }
        }
        else if (IsLocalGame && localGameRoomProperties.ContainsKey(property))
        {
            return localGameRoomProperties[property];
        }

        return null;
    }

    private String GetPhotonPlayerClientId(PhotonPlayer player)
    {
        // Returns the "r" custom property as a string, or null when the player has none.
        if (player.customProperties.ContainsKey("r"))
        {
            return player.customProperties["r"].ToString();
        }

        return null;
    }
}
