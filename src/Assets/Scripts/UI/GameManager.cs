/*
 * Runs one race scene. It builds rank records from the current room and waits until the expected
 * number of player objects have awoken and are ready. It then starts the race: directly when
 * offline, or on a server event when online. While the race runs it updates ranks and the visible
 * area each frame, then finishes the race, fetches results and changes scene. The single live
 * instance is reachable through a static property that Awake sets and OnDestroy clears. Players
 * and PlayerRanks are shared by the frame update, the Photon event handler and several coroutines.
 * The server result fetch runs through a small retry state machine keyed by a communication code.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;
using LorvaTo;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using Momo.Net;
using Momo.Net.Util;
using ExitGames.Client.Photon;
using boomlagoon.JSON;
using PathologicalGames;
using LorvaTo.Kit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GameManager : FrameRateMonoBehaviour
{
    private const string LOG_PLAYER_DISCONNECTED = "Player {0} has left the game, and game object destroyed";
        
    /// <summary>
    /// Codes chosen by doCommunication. CommunicationCode holds whichever one the current retry
    /// cycle repeats.
    /// </summary>
    private const byte CommGetGameResult = 1;
    private const byte CommRefreshUser = 2;

    /// <summary>
    /// Silent retries allowed for the game-result fetch before the user is asked. With 3, a failure
    /// at counter 0, 1 or 2 retries and a failure at counter 3 opens the retry dialog, so up to
    /// four requests are made.
    /// </summary>
    private const int RES_GET_GAME_RESULT_AUTO_RETRIES = 3;
    
    public ComponentsCache ComponentsCache;
    
	[HideInInspector] private PathologicalGames.SpawnPool propsPool;
    
    public bool IsNewbie=false;

    /// <summary>
    /// Set in StartRaceOnAllPlayers. Until then it is 0, so TimeSinceStartRace equals Time.time.
    /// </summary>
    private float startRaceTime;
    /// <summary>
    /// Counts PlayerObjectAwaken calls that found cached data. It is only ever incremented, so it
    /// counts awakenings rather than players still present, and it is compared against
    /// GetCurrentPlayerCount to gate readiness.
    /// </summary>
    private int numberOfPlayersAwaken = 0;
    /// <summary>
    /// Cleared by FinishRace so that DoUpdate stops polling players and recomputing ranks once the
    /// race is over.
    /// </summary>
    private bool Update = true;
    private bool ApplicationPaused = false;

	public List<Vector3> PlayerStandPositions = new List<Vector3>();

	/// <summary>
	/// World width of the main camera, computed at the end of Start. The sound-range checks use it
	/// as their unit.
	/// </summary>
	private float SceneCameraWidth;

    private bool IsStartingRace;
    /// <summary>
    /// Stops the offline countdown from starting twice. Online games ignore it so that every server
    /// countdown event restarts the counter.
    /// </summary>
    private bool countDownStarted;
    /// <summary>
    /// Set by the race counter's finish handler. It decides whether AI players can be given finish
    /// events at once or only after waiting.
    /// </summary>
    private bool countDownCompleted;
    /// <summary>
    /// Set only when my own player's finish event carries the end-game flag 1. ShowPlayerFinishRace
    /// uses it to pick success or failure text.
    /// </summary>
    private bool isFinishedRace;
    /// <summary>
    /// Latched once a rank-1 finisher belongs to my group, so every later finisher from my group is
    /// also marked as winning.
    /// </summary>
    private bool isMyGroupWin;
    /// <summary>
    /// These two flags coordinate the ShowPlayerFinishRace coroutines: other finishers wait while
    /// my player's ranks are still being revealed.
    /// </summary>
    private bool finishRaceDisplayStarted;
    private bool isDisplayingRank;
    private RaceSettlementManager RaceSettleManager;
    private int autoRetryTimes;
    private int retryCounter;

    private static GameManager _CurrentInstance = null;

	// contains player Info
	private static Dictionary<string, MomoPlayerInfo> Cache = new Dictionary<string, MomoPlayerInfo>();

    /// <summary>
    /// One wait object shared by every rank-reveal step, so no new one is created for each step.
    /// </summary>
    private static WaitForSeconds RankDisplayInterval = new WaitForSeconds(1f);

	/// <summary>
	/// The lists are created here so that LoadPlayers, called from Awake, can fill PlayerRanks.
	/// </summary>
	public GameManager()
    {
        Players = new List<PlayerController>();
        PlayerRanks = new List<Player>();
        IsInitialized = false;
    }

    /// <summary>
    /// Players holds the live controllers found by tag. PlayerRanks holds the Player records, which
    /// are still used after the game objects are released.
    /// </summary>
    [HideInInspector] public List<PlayerController> Players { get; private set; }
    [HideInInspector] public List<Player> PlayerRanks { get; private set; }
    [HideInInspector] public PlayerController MyPlayer { get; private set; }
    [HideInInspector] public Transform EndRacePosition { get; private set; }
    public Transform StartRacePosition { get; private set; }
    [HideInInspector] public ResultManager Results { get; private set; }

    public SkillUIManager skillUIManager { get; private set; }

    [HideInInspector]
    public Transform MainCameraPosition
    {
        get
        {
            // Stays null until FindMainCamera runs in Start, and becomes null again after
            // ReleaseGameObjects.
            if (MainCameraObject != null)
            {
                return MainCameraObject.transform;
            }
            return null;
        }
    }

    /// <summary>
    /// Camera target resolution expressed in world meters. It is set in GetInitialPositions.
    /// </summary>
    [HideInInspector] public Vector2 MainCameraDimension { get; private set; }

    [HideInInspector] public Vector3 InitialMainCameraPosition { get; private set; }
    [HideInInspector] public float InitialMainCameraDistanceToEndRace { get; private set; }
    [HideInInspector] public float PixelsPerMeter { get; private set; }
    [HideInInspector] public bool IsInitialized { get; private set; }
    [HideInInspector] public bool IsGameStarted { get; private set; }

    public SpawnPool PropsPool {
        get {
            // Looked up from the pool manager on first use and cached after that.
            if (propsPool == null) {
                propsPool = PoolManager.Pools["PropsPool"];
            }
            return propsPool;
        }
    }

	public int NumberOfPlayersForGame
	{
		get
		{
			// Uses the room's human player count while in a room, otherwise the configured
			// maximum. Unlike GetCurrentPlayerCount, it does not add AI players.
			if (PhotonNetwork.connected && PhotonNetwork.room != null)
			{
				return PhotonNetwork.room.playerCount;
			}

			return GameSettings.GetMaxPlayers();
		}
	}

    public float TimeSinceStartRace
    {
		get { return Time.time - startRaceTime; }
    }

    public bool NeedPlayerGuide
    {
        get
        {
            return Global.IsNoobGame;
        }
    }

    public static bool IsNetworkGame
    {
        get { return PhotonNetwork.connected && PhotonNetwork.room != null; }
    }

    public bool IsFinishingRace { get; private set; }

    public tk2dCamera MainCamera { get; set; }

    private GameObject MainCameraObject { get; set; }

    public delegate void FinishRaceEventArgs(GameManager sender);
    public event FinishRaceEventArgs RaceFinished;

    public delegate void StartRaceAfterCountDown();
    public event StartRaceAfterCountDown StartRaceAfterCountDownEvent;

    public static GameManager Instance { get { return _CurrentInstance; } }

    /// <summary>
    /// Inserts or replaces the entry for an id and mirrors the character into
    /// Global.RoleCharacters. Asset bundles are preloaded only when the id is new; replacing an
    /// existing entry does not load them again.
    /// </summary>
    public static void SetCache(string id, MomoPlayerInfo data)
	{
        if (Cache.ContainsKey(id))
        {
            Cache[id] = data;
        }
        else
        {
            Cache.Add(id, data);
            PreloadAssetBundles(data.Character);
        }

        if (Global.RoleCharacters.ContainsKey(id))
        {
            Global.RoleCharacters[id] = data.Character;
        }
        else
        {
            Global.RoleCharacters.Add(id, data.Character);
        }
	}

    private static void PreloadAssetBundles(string playerName)
    {
        ResourceLoader.LoadBody(playerName);
        ResourceLoader.LoadCollider(playerName);
    }

	/// <summary>
	/// Returns null for an unknown id. PlayerObjectAwaken treats that as a fatal error.
	/// </summary>
	public static MomoPlayerInfo GetCache(string id)
	{
		if (Cache.ContainsKey(id))
		{
			return Cache[id];
		}

		return null;
	}
	
	public static void ClearCache()
	{
		Cache.Clear();
	}

    public void OnRaceStart()
    {
        if (StartRaceAfterCountDownEvent != null)
        {
            StartRaceAfterCountDownEvent();
        }
    }

    /// <summary>
    /// Order matters here. The instance is published first, old network message handlers are
    /// cleared before this object registers, and LoadPlayers reads Global.CurrentRoom, which is
    /// also used further down for the PlayerLeft subscription.
    /// </summary>
    void Awake() {
        if (Debug.isDebugBuild) {
            GameObject pingManagerForDebug = new GameObject("PingManagerForDebug");
            pingManagerForDebug.AddComponent<PingManager>();
        }
        
        _CurrentInstance = this;

		NetworkUtils.ClearNetworkMessageHandlers();

		LoadPlayers();

        if (IsNetworkGame)
        {
            // Adds this object to Photon's message targets so that MonoBehaviour callbacks such as
            // OnDisconnectedFromPhoton and OnConnectionFail reach it.
            GameManager.RegisterNetworkMessage(this);
        	// Turns on dispatch of queued incoming Photon messages, so room events reach the
        	// handler that Start registers.
        	PhotonNetwork.isMessageQueueDispatching = true;
        	// Number of times Photon resends reliable commands before it treats the connection as
        	// lost.
        	PhotonNetwork.networkingPeer.SentCountAllowance = 10;

            if (Debug.isDebugBuild)
            {
                PhotonStatsGui photonStatsGui = GetComponent<PhotonStatsGui>();
                if (photonStatsGui != null)
                {
                    photonStatsGui.enabled = false;
                }
                PhotonNetwork.networkingPeer.TrafficStatsEnabled = true;
            }
        }

        if (Debug.isDebugBuild)
        {
            gameObject.AddComponent<CollocationController>();
        }
        
        Application.targetFrameRate = 50;
        
        // Listen to the event invoked by NetworkRoom, to check if some player left the game, so we can take next step
        Global.CurrentRoom.PlayerLeft += OnPlayerLeft;

        // Player guide instantiation, only one per game
        if (Global.IsNoobGame) {
            Instantiate(ResourceLoader.LoadPrefab("PlayerGuide", "Guidemanager"));
        }
    }

    /// <summary>
    /// Check if player is in sound range
    /// </summary>
    /// <param name="soundVolume">output of sound volume</param>
    public bool isPlayerInSoundRange(PlayerController player, out float soundVolume)
    {
        // The volume stays 1 when the method returns false, so callers must check the return
        // value. With camera x 100 and width 15: x from 85 to 115 gives volume 1, x from 70 to 85
        // or 115 to 130 gives 0.6, and anything further away returns false.
        soundVolume = 1;            //Default full sound

        float playerX = player.transform.position.x;
        float camOuterLeft = MainCameraPosition.position.x - SceneCameraWidth * 2;
        float camInnerLeft = MainCameraPosition.position.x - SceneCameraWidth;
        float camInnerRight = MainCameraPosition.position.x + SceneCameraWidth;
        float camOuterRight = MainCameraPosition.position.x + SceneCameraWidth * 2;
        
        if (playerX >= camOuterLeft && playerX <= camOuterRight) {

            if (playerX >= camInnerLeft && playerX <= camInnerRight) {
                soundVolume = 1;
            } else {
                soundVolume = 0.6f;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Check if Abs item is in sound range
    /// </summary>
    public bool isAbsItemInSoundRange(Vector3 itemPos)
    {
        // The accepted band is half a camera width on each side. With camera x 100 and width 15,
        // only x from 92.5 to 107.5 returns true.
        if (itemPos.x >= MainCameraPosition.position.x - SceneCameraWidth * 0.5f) {

            if (itemPos.x <= MainCameraPosition.position.x + SceneCameraWidth * 0.5f) {
                return true;
            }
        }
        return false;
    }

	void OnApplicationPause(bool pauseStatus)
	{
		// Only the moment of pausing is handled; resuming does nothing here. In a network game the
		// pause is reported to the server first, and the player leaves the game if Photon stops
		// its background thread while paused.
		if (pauseStatus) {
			ApplicationPaused = pauseStatus;
            GameAnalytics.PublishEvent("n_pause");
            if (IsNetworkGame) {
                PlayerPaused();
            }
            if (IsNetworkGame && PhotonNetwork.StopBackgroundThreadWhenApplicationPause) {
                LeaveCurrentGame();
            }
        }
    }
    
    public float MainCameraProgressTowardsEndRace
    {
        get
        {
            // Example: starting distance 200 and current distance 50 give 1 - 0.25 = 0.75. The
            // value is 0 at the start and 1 at the finish line, and it goes above 1 past the line.
            float result = EndRacePosition.position.x - MainCamera.transform.position.x;
            return 1f - (result / InitialMainCameraDistanceToEndRace);
        }
    }

    public static GameManager FindGameManager()
    {
        return FindObjectOfType<GameManager>();
    }

    public static GameObject FindCurrentPlayerGameObject()
    {
        // Relies on player objects being named "_player_" followed by the user id.
        return GameObject.Find("_player_" + GetCurrentPlayerId());
    }

    public static T FindComponentOfTheObject<T> (string ObjNameWhoHasComponent) where T:Component
    {
        // The named object must exist; otherwise GetComponent is called on null.
        T t = GameObject.Find(ObjNameWhoHasComponent).GetComponent<T>();
        return t;
    }

    /// <summary>
    /// This getter and the ones below read from the logged-in user. When no one is logged in, they
    /// return null or a fixed GUIMessages placeholder.
    /// </summary>
    public static string GetCurrentPlayerCharacter()
    {
        if (MomoClient.Instance.IsLoggedIn)
        {
            return MomoClient.Instance.CurrentUser.PlayerInfo.GetMyCharacter();
        }

        return null;
    }

    public static string GetCurrentPlayerLevel()
    {
        if (MomoClient.Instance.IsLoggedIn)
        {
            return MomoClient.Instance.CurrentUser.PlayerInfo.Level.ToString();
        }
        
        return null;
    }

    public static string GetCurrentPlayerCharacterImage()
    {
        if (MomoClient.Instance.IsLoggedIn)
        {
            return MomoClient.Instance.CurrentUser.PlayerInfo.GetMyCharacterImage();
        }

        return null;
    }

    public static string GetCurrentPlayerName()
    {
        if (MomoClient.Instance.IsLoggedIn)
        {
            return MomoClient.Instance.CurrentUser.PlayerName;
        }
        
        return GUIMessages.OtherPlayerNameDebug;
    }

    public static string GetCurrentPlayerId()
    {
        if (MomoClient.Instance.IsLoggedIn)
        {
            return MomoClient.Instance.CurrentUser.Id;
        }

        return GUIMessages.OtherPlayerIdAnonymous;
    }

    public static string GetCurrentPlayerRoleId()
	{
		if (MomoClient.Instance.IsLoggedIn)
		{
			return MomoClient.Instance.CurrentUser.PlayerInfo.Id;
		}
		
		return GUIMessages.OtherPlayerIdAnonymous;
	}

    /// <summary>
    /// Show player skill near player info
    /// </summary>
    public static void ShowPlayerSkill(PlayerController sourcePlayer)
    {
		if (Instance != null) {
			// Looks up the skill UI by object name the first time and keeps it on the instance.
			// The Unity bool check also catches a destroyed component.
			if (!Instance.skillUIManager) {
				Instance.skillUIManager = FindComponentOfTheObject<SkillUIManager>("SkillUIManager");
			}
			Instance.skillUIManager.ShowPlayerSkill(sourcePlayer);
		}
    }

	public static void ShowResult(Player player1, PropsType type, Player player2)
	{
	}

	public static void ShowResult(Player player1, PropsType propsType)
	{
	}


#region UI
    /// <summary>
    /// Play a wow animation on transform
    /// </summary>
    public void ShowWow(GameObject go)
    {
            WowCameraController.Instance.ShowWOW(go);   
    }

	public static void BindUIButtons(GameObject player)
	{
		GameObject buttonJump = GameObject.Find("ButtonJump");
		tk2dUIItem jumpButton = buttonJump.GetComponent<tk2dUIItem>();
		// Each call adds another DoJump subscription, so binding the same player twice makes one
		// press jump twice.
		jumpButton.OnDown += player.GetComponent<PlayerController>().DoJump;
	}
#endregion

    public static void RegisterNetworkMessage(MonoBehaviour component)
    {
        // Creates the target set if needed. Registering the same object again leaves a single
        // entry.
        if (PhotonNetwork.SendMonoMessageTargets == null)
        {
            PhotonNetwork.SendMonoMessageTargets = new HashSet<GameObject>();
        }
        if (!PhotonNetwork.SendMonoMessageTargets.Contains(component.gameObject))
        {
            PhotonNetwork.SendMonoMessageTargets.Add(component.gameObject);
        }
    }

    public static void UnregisterNetworkMessage(MonoBehaviour component)
    {
        if (PhotonNetwork.SendMonoMessageTargets != null && PhotonNetwork.SendMonoMessageTargets.Contains(component.gameObject))
        {
            PhotonNetwork.SendMonoMessageTargets.Remove(component.gameObject);
        }
    }

    private void OnSpeedHackDetected()
    {
        // Passed to the speed-hack detector in Start as its detection callback.
        OnFatalError(GameError.SpeedHackDetected);
    }

    public void PlayerObjectAwaken(PlayerController player)
    {
        // Player data must have been cached under the player's role id before the object awakes;
        // missing data aborts the match.
        MomoPlayerInfo data = GetCache(player.RoleId);
        if (data != null) {
            player.SetData(data);
        } else {
            Debug.LogError("Data for player unavailable: " + player.Id);
            OnFatalError(GameError.InternalError);
            return;
        }

        // The count goes up before the readiness check, so the last expected awakening is the one
        // that marks my player ready.
        numberOfPlayersAwaken++;
        CheckMyPlayerReadiness();
        CalculatePlayerRanks();
    }

    /// <summary>
    /// Runs when the room reports a departure. It refreshes the player list and, before the start,
    /// re-checks readiness.
    /// </summary>
    private void OnPlayerLeft(NetworkRoom.RoomPlayerInfo player)
    {
        FindPlayers();

        if (!IsGameStarted)
        {
            CheckMyPlayerReadiness();
        }

        Player playerRank = GetPlayerRankById(player.UserId);
        if (playerRank != null)
        {
            // Marks only unfinished players as having left, so DoFinishRaceCheck stops waiting for
            // them while finished players keep their result.
            if (!playerRank.IsFinished)
            {
                playerRank.HasLeftGame = true;
            }
            playerRank.ReleaseGameObject();
        }

        CalculatePlayerRanks();
    }

	public PlayerController GetPlayer(string name)
	{
		lock(Players)
		{
			for (int i = 0; i < Players.Count; i++) {
				// Matches on display name, so the first of two players with the same name wins.
				if (Players[i].PlayerName.Equals(name)) {
					return Players[i];
				}
			}

            return null;
		}
    }

    public PlayerController GetPlayerByRank(int rank)
    {
        lock (Players)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                // Rank values come from CalculatePlayerRanks. Rank 0 matches no one until ranks
                // have been computed.
                if (Players[i].Player.Rank == rank)
                {
                    return Players[i];
                }
            }

            return null;
        }
    }

    public PlayerController GetPlayerById(string id)
    {
        lock (Players) {
            for (int i = 0; i < Players.Count; i++) {
				// Calls Equals on the argument, so id must not be null.
				if (id.Equals(Players[i].Id)) {
                    return Players[i];
                }
            }

            return null;
        }
    }

    public Player GetPlayerRankById(string id)
    {
        lock (PlayerRanks)
        {
            for (int i = 0; i < PlayerRanks.Count; i++)
            {
                if (id.Equals(PlayerRanks[i].Id))
                {
                    return PlayerRanks[i];
                }
            }

            return null;
        }
    }

    public Player GetPlayerRankByRoleId(string id)
	{
		lock (PlayerRanks)
		{
			for (int i = 0; i < PlayerRanks.Count; i++)
			{
				if (id.Equals(PlayerRanks[i].RoleId))
				{
					return PlayerRanks[i];
				}
			}
			
			return null;
		}
	}

    public void SetMyPlayer(PlayerController player)
    {
        MyPlayer = player;
        CheckMyPlayerReadiness();
    }

    public void FindPlayers()
    {
        // The list is rebuilt only when its size differs from the expected count. For example, 3
        // room players plus 2 AI expect 5 tagged objects; if 5 are already listed, no scene search
        // happens.
        int currentPlayerCount = GetCurrentPlayerCount();

        lock (Players) {
            if (Players.Count != currentPlayerCount) {
                Players.Clear();
                GameObject[] playerGameObjects = GameObject.FindGameObjectsWithTag("Player");
                for (int i = 0; i < playerGameObjects.Length; i++) {
                    if (playerGameObjects[i] == null) {
                        continue;
                    }
                    PlayerController player = FindPlayerComponent(playerGameObjects[i]);
                    if (player != null) {
                        Players.Add(player);
                        // Adds a rank record for any controller whose Player is not already in the
                        // list, and picks out the locally owned controller as MyPlayer.
                        if (!PlayerRanks.Contains(player.Player)) {
                            PlayerRanks.Add(player.Player);
                        }
                        if (player.IsMine) {
                            MyPlayer = player;
                        }
                    } else {
                        Debug.LogError("Unable to find Player for " + playerGameObjects[i].name);
                    }
                }
            }
        }
    }

    private PlayerController FindPlayerComponent(GameObject go)
    {
        PlayerController player = go.GetComponent<PlayerController>();
        return player;
    }

	/// <summary>
	/// Room player count online, 1 offline, plus the AI count when it is set. For example, offline
	/// with 3 AI gives 4.
	/// </summary>
	public int GetCurrentPlayerCount()
	{
		int count = 0;
        if (IsNetworkGame) {
            count = PhotonNetwork.room.playerCount;
        } else {
            count = 1;
        }

        if (Global.IsAICountSet) {
            count += Global.AICount;
        }
		
		return count;
	}

    /// <summary>
    /// Sorts the records with Player.Sort and then assigns ranks from list position, 1-based, so
    /// the first record gets rank 1. This runs every frame once the game has started.
    /// </summary>
    public void CalculatePlayerRanks()
    {
        lock (PlayerRanks) {
            Player.Sort(PlayerRanks);
            for (int i = 0; i < PlayerRanks.Count; i++) {
                PlayerRanks[i].Rank = i + 1;
                PlayerRanks[i].LogFinalPosition();
            }
        }
    }

    public void StartRace()
    {
        // IsStartingRace is set only after the StartRace object was found, so a failed lookup lets
        // later calls try again.
        if (!IsStartingRace)
        {
            GameObject go = GameObject.Find("StartRace");
            if (go != null)
            {
                StartRace startRaceComponent = go.GetComponent<StartRace>();
                // Marks the game as started before the master start, so the 30-second timeout
                // check sees the flag.
                GameStarting();
                startRaceComponent.MasterStartRace(Global.IsNetworkGame);

                if (Global.IsNetworkGame) {
                    GameAnalytics.PublishEvent("n_start_race");
                }

                IsStartingRace = true;
            }
            else
            {
                Debug.LogWarning("StartRace already destroied!");
            }
        }
    }

	public void GameStarting() {
		IsGameStarted = true;
		StopCoroutine("LeaveGameIn30Seconds");
	}

    public void PreStartRaceOnAllPlayers()
    {

		lock(Players) {
            foreach (PlayerController player in Players) {
				player.PreStartRace();
			}
        }
    }

	/// <summary>
	/// Order: raise the start event, record the start time, mark the game as started, then start
	/// each player.
	/// </summary>
	public void StartRaceOnAllPlayers()
    {
		
		OnRaceStart ();
		lock (Players) {
			startRaceTime = Time.time;

			GameStarting ();

			foreach (PlayerController player in Players) {
				player.StartRace();
            }
		}
    }

    /// <summary>
    /// Two coroutines race each other. The first to call FinishRace wins, and the IsFinishingRace
    /// guard turns the second call into a no-op.
    /// </summary>
    public void StartFinishRace() {
        StartCoroutine(DoFinishRaceCheck());
        StartCoroutine(DoDelayedFinishRace());
    }

    /// <summary>
    /// After an initial wait, polls once a second. Online, the race is over when every player has
    /// finished or left; offline, it is over when my player has finished.
    /// </summary>
    private IEnumerator DoFinishRaceCheck()
    {
        
        if (MyPlayer.Player.Rank == 1) {
            yield return new WaitForSeconds(8);
            
        } else {
            yield return new WaitForSeconds(8);
        }
        
        
        while (true) {
            bool raceFinished = false;
            if (IsNetworkGame) {
                lock (Players) {
                    raceFinished = true;
                    foreach (PlayerController player in Players) {
                        if (!player.Player.IsFinished && !player.Player.HasLeftGame) {
                            raceFinished = false;
                        }
                    }
                }
            } else {
                if (MyPlayer.Player.IsFinished) {
                    raceFinished = true;
                }
            }
            if (raceFinished) {
                StopCoroutine("DoDelayedFinishRace");
                FinishRace();
                yield break;
            }
            
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Upper bound: FinishRace runs 15 seconds after StartFinishRace even if some players are still
    /// racing.
    /// </summary>
    private IEnumerator DoDelayedFinishRace()
    {
        yield return new WaitForSeconds(15);
        StopCoroutine("DoFinishRaceCheck");
        FinishRace();
    }

    /// <summary>
    /// Runs once per scene. It halts the frame update, fixes the final ranks, hands the rank
    /// records to Global.Ranks in rank order, raises RaceFinished and stops speed-hack detection.
    /// Then it either fetches results from the server or, offline, goes straight to the rank scene.
    /// </summary>
    private void FinishRace()
    {
        if (IsFinishingRace) {
            return;
        }
        IsFinishingRace = true;

        if (IsNetworkGame)
        {
            GameAnalytics.PublishEvent("n_finish");
        }

        Update = false;

        // Guide games skip ranking and results and return to the start scene.
        if (Global.IsNoobGame) {
            Global.Clear();
            SceneManager.GotoStart();
            return;
        }

        CalculatePlayerRanks();
        lock (PlayerRanks) {
            foreach (Player player in PlayerRanks) {
                player.ReleaseGameObject();
                Global.Ranks.Add(player);
            }
        }
        
        OnRaceFinished();

        if (SpeedHackDetector.Instance != null) {
            SpeedHackDetector.StopDetection();
        }

        if (IsNetworkGame) {
            startNetworkCommunicationWithRetry(CommGetGameResult, RES_GET_GAME_RESULT_AUTO_RETRIES);
		} else {
			ReleaseGameObjects();
			SceneManager.Rank();
		}
    }

	/// <summary>
	/// FindRaceEnd and FindMainCamera must run before GetInitialPositions, which reads
	/// EndRacePosition and MainCamera. SceneCameraWidth is computed last because it needs the
	/// PixelsPerMeter value set there.
	/// </summary>
	void Start()
	{
		FindRaceEnd();
		FindRaceStartPosition();
        FindMainCamera();
        GetInitialPositions();
        
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);

		if (IsNetworkGame)
		{
			PhotonNetwork.OnEventCall += this.NetworkEventHandler;
		}
		
		IsInitialized = true;
		// Aborts the match if nothing marks the game as started within 30 seconds.
		StartCoroutine(LeaveGameIn30Seconds());

        // Example: orthographic size 320, aspect 1.5 and 64 pixels per meter give 320 * 2 * 1.5 /
        // 64 = 15.
        SceneCameraWidth = Camera.main.orthographicSize * 2 * Camera.main.aspect / GameManager.Instance.PixelsPerMeter;
	}

	private IEnumerator LeaveGameIn30Seconds()
	{
		yield return new WaitForSeconds(30);
		if (!IsGameStarted) {
			OnFatalError(GameError.GameNotStartedIn30Seconds);
		}
	}

    /// <summary>
    /// Before the start, it finds players and checks readiness every frame. After the start, it
    /// re-ranks and tells the static objects manager which x range to keep active.
    /// </summary>
    protected override void DoUpdate()
    { 
        if (Update)
        {
            if (IsGameStarted) {
                CalculatePlayerRanks();
                
                // -1 marks "not set yet". For players at x 10, 40 and 25, min is 10 and max is 40.
                float maxX = -1.0f;
                float minX = -1.0f;

                float x = 0.0f;
                for (int i = 0; i < Players.Count; i++) {
                    x = Players[i].transform.position.x;
                    if (minX < 0) {
                        minX = x;
                    } else if (x < minX) {
                        minX = x;
                    }
                    if (maxX < 0) {
                        maxX = x;
                    } else if (x > maxX) {
                        maxX = x;
                    }
                }

                // Margin added on both sides. With min 10 and max 40, the area runs from -90 to
                // 140.
                const float midOffset = 100.0f;
                float left = minX - midOffset;
                float right = maxX + midOffset;

                StaticObjectsManager.Instance.UpdateInterestingArea(left, right);
            } else {
                FindPlayers();
                CheckPlayerReadiness();
            }
        }
    }

    void OnDestroy()
    {
        // Clears the static instance and cache and unhooks from the room, so a later scene does
        // not reach this destroyed object.
        _CurrentInstance = null;

        if (Global.CurrentRoom != null)
        {
            Global.CurrentRoom.PlayerLeft -= OnPlayerLeft;
        }
        
        Cache.Clear();
        ReleaseGameObjects();
    }

	private void OnConnectionFail(DisconnectCause cause) {
		if (UnityEngine.Debug.isDebugBuild) {
			// Only debug builds react. They show the cause and freeze time, and dismissing the
			// alert leaves the game through Callback.
			BZMaskUIManager.Instance.ShowAlertView(GUIMessages.FailNetworkDebug, cause.ToString(), false, Callback);
			GamePause();
		}
	}

	public void ShowDebugInfo(string text)
	{
		DebugGUI debugGUI = GetComponent<DebugGUI>();
		if (debugGUI != null) {
			debugGUI.Text = text;
			debugGUI.enabled = true;
		}
	}

#region Photon Events
    private string disconnectionNetworkSummary;

    void OnDisconnectedFromPhoton()
    {
        // Collects Photon queue and loss statistics into one text for the log and the debug
        // display.
        disconnectionNetworkSummary = string.Format(
            "QueuedIncoming: {0}\nQueuedOutgoing: {1}\n" +
            "\nSentCountAllowence:{2}\n" +
            "Crc Loss:{3}\n{4}",
        PhotonNetwork.networkingPeer.QueuedIncomingCommands,
        PhotonNetwork.networkingPeer.QueuedOutgoingCommands,
        PhotonNetwork.networkingPeer.SentCountAllowance,
        PhotonNetwork.PacketLossByCrcCheck,
        PhotonNetwork.networkingPeer.VitalStatsToString(true));
        
        GameObject pingManagerForDebug = GameObject.Find("PingManagerForDebug");
        if (pingManagerForDebug != null) {
            PingManager pingManager = pingManagerForDebug.GetComponent<PingManager>();
            if (pingManager != null) {
                // The ping summary exists only in debug builds, where Awake creates the
                // PingManagerForDebug object.
                disconnectionNetworkSummary = pingManager.GetSummary() + disconnectionNetworkSummary;
            }
        }
        
        Debug.LogError("Disconnection network summary: " + disconnectionNetworkSummary);

        GameAnalytics.PublishEvent("n_disconnect");
        if (UnityEngine.Debug.isDebugBuild) {
            gameObject.GetComponent<PhotonStatsGui>().enabled = true;
            ShowDebugInfo(disconnectionNetworkSummary);
        } else {
        	// Release builds raise the fatal error one frame later through PauseInNextFrame.
        	StartCoroutine(PauseInNextFrame());
        }
    }
	
	private IEnumerator PauseInNextFrame()
	{
		yield return null;	// Wait for next frame
		OnFatalError(GameError.DisconnectedWithServer);
	}

	/// <summary>
	/// Maps the error to a message, sends an analytics event for cheating, server and internal
	/// errors, and shows an alert whose callback leaves the game. Errors not listed fall to the
	/// internal-error text.
	/// </summary>
	public void OnFatalError(GameError error)
	{
        Debug.LogError("Fatal error happened! " + error);
		string errorContent;
		switch (error) {
        case GameError.FailedToFinishGameOnServer:
            errorContent = GUIMessages.FailToFinishGameOnServer;
            break;
        case GameError.FailedToStartGameOnServer:
            errorContent = GUIMessages.FailToStartGameOnServer;
            break;
        case GameError.NoMapSelected:
			errorContent = GUIMessages.FailNoMapSelected;
			break;
		case GameError.NoEnoughPlayers:
			errorContent = GUIMessages.FailNoEnoughPlayerToGame;
			break;
		case GameError.SpeedHackDetected:
			errorContent = GUIMessages.FailSpeedHackDetected;
			GameAnalytics.PublishEvent("n_cheating");
			break;
		case GameError.GameNotStartedIn30Seconds:
			errorContent = GUIMessages.FailGameNotStartedIn30Seconds;
			break;
		case GameError.DisconnectedWithServer:
			errorContent = GUIMessages.NetworkDisconnectedWithServer;
			break;
		case GameError.GameServerError:
            errorContent = GUIMessages.FailSeriousGameServerError;
            GameAnalytics.PublishEvent("n_server_error");
			break;
		default:
			errorContent = GUIMessages.FailSeriousInternalError;
			GameAnalytics.PublishEvent("n_internal_error");
			break;
		}
		
		BZMaskUIManager.Instance.ShowAlertView(GUIMessages.FailInterruptedMatch, errorContent, false, Callback);
	}
	
	/// <summary>
	/// Callback leaves the game for the main UI. Callback2 returns to the room instead.
	/// </summary>
	private void Callback(int dialogResult)
	{
		LeaveCurrentGame();
	}
	
	private void Callback2(int dialogResult)
	{
		BackToRoom();
	}

	// Callback for network error when communicating with server
	private void Callback3(int dialogResult)
	{
		if (dialogResult == 0) {      // Button index 0
			BackToRoom();
		} else {    // Button index 1
			startNetworkCommunicationWithRetry(CommGetGameResult, RES_GET_GAME_RESULT_AUTO_RETRIES);
		}
	}

	/// <summary>
	/// Network clean-up comes first, then references and global state are dropped before the UI
	/// scene loads.
	/// </summary>
	public void LeaveCurrentGame()
	{
		CleanUpNetwork();
		ReleaseGameObjects();
        Global.Clear();
        SceneManager.GotoUI();
	}

	/// <summary>
	/// Keeps the network room and only resets the scene state before going back to it.
	/// </summary>
	public void BackToRoom()
	{
		ReleaseGameObjects();
		Global.Clear();
		Global.CurrentRoom.BackToTheRoom();
		SceneManager.BackToRoom();
	}
	
	/// <summary>
	/// Creates one rank record for each room player, AI included, before any player object exists.
	/// </summary>
	private void LoadPlayers()
	{
		PlayerRanks.Clear();
		for (int i = 0; i < Global.CurrentRoom.Players.Count; i++) {
			NetworkRoom.RoomPlayerInfo info = Global.CurrentRoom.Players[i];
			Player player = new Player();
			player.Id = info.UserId;
			player.RoleId = info.RoleId;
			player.SetCharacter(info.Character);
            player.IsAI = info.IsAI;
			player.PlayerName = info.Data.Name;
            player.Group = info.Data.Group;
			
			PlayerRanks.Add(player);
		}
	}

    /// <summary>
    /// Does nothing until the expected number of players have awoken. It can run several times, and
    /// each run calls Ready on my player again.
    /// </summary>
    private void CheckMyPlayerReadiness()
    {
        
        if (numberOfPlayersAwaken >= GetCurrentPlayerCount())
        {
            if (MyPlayer != null)
            {
                MyPlayer.Ready();
            }
            else
            {
                GameObject myPlayerGO = FindCurrentPlayerGameObject();
                if (myPlayerGO != null)
                {
                    // Falls back to finding my player by its "_player_" name when SetMyPlayer and
                    // FindPlayers have not yet set it.
                    MyPlayer = myPlayerGO.GetComponent<PlayerController>();
                    MyPlayer.Ready();
                }
                else
                {
                    Debug.LogError("MyPlayer is null!");
                }
            }
        }
    }

    private void CheckPlayerReadiness()
    {
        if (numberOfPlayersAwaken < GetCurrentPlayerCount())
        {
            return;
        }

        lock (Players)
        {
            bool allPlayersReady = true;
            for (int i = 0; i < Players.Count; i++)
            {
                if (!Players[i].IsReady)
                {
                    allPlayersReady = false;
                    break;
                }
            }

            // Only offline games start themselves here. Online games wait for the server's start
            // event, code 13.
            if (allPlayersReady && !IsNetworkGame)
            {
                StartRace();
            }
        }
    }

    private void CleanUpNetwork()
    {
        if (IsNetworkGame)
        {
			UINetworkHelper.LeaveGameStatic();
        }
    }

	/// <summary>
	/// Dispatches Photon events by code; any other code is ignored.
	/// </summary>
	private void NetworkEventHandler(byte eventCode, System.Object content, int senderId)
	{
		switch(eventCode) {
		case 1:					// Player finished race		-from Server 
			HandlePlayerFinishRaceEvent(content, senderId);
			break;
		case 2:					// Server error		-from Server 
			HandleFatalServerErrorEvent(content, senderId);
			break;
		case 3:						// Cheating				-from Server
			HandlePlayerCheatingEvent(content, senderId);
			break;
		case 13:				// Start race
			HandleStartRaceEvent(content, senderId);
			break;
		case 14:				// Race count down
			HandleRaceCountDownEvent(content, senderId);
			break;
		case 15:				// End game
            HandleEndGameEvent(content, senderId);
			break;
		default:
		{
			break;
		}
        
		}
	}

    private void HandleStartRaceEvent(System.Object content, int senderId)
    {
        StartRace();
    }

    public void StartCountDown()
    {
        StartCountDown(10);
    }

    /// <summary>
    /// Seconds of 0 or less, or a player who has already finished, start nothing. Each call that
    /// does start adds another finish handler to the race counter.
    /// </summary>
    public void StartCountDown(int countDownSeconds)
    {
        //if client already load race counter, then ignore other count down calling
        if (countDownStarted && !IsNetworkGame) {
            return;
        }

        if (countDownSeconds > 0 && !MyPlayer.IsFinished) {
            if (Debug.isDebugBuild) {
                PingManager.Instance.ShowPingInfo();
            }
			ComponentsCache.TheRaceCounter.StartCount(countDownSeconds);
            ComponentsCache.TheBGMLoader.BGMSpeedUp();
            ComponentsCache.TheRaceCounter.OnCountFinishedEvent += () => { ComponentsCache.TheRaceCounter.gameObject.SetActive(false); countDownCompleted = true;};
				
			countDownStarted = true;
        }
	}

    /// <summary>
    /// Sends the AI result to the server as a reliable custom operation: key 0 is the id and key 1
    /// the time as text.
    /// </summary>
    public void AIPlayerFinishRace(string id, string raceTime)
    {
        Dictionary<byte, System.Object> customEvent = new Dictionary<byte, System.Object>();
        customEvent.Add(0, id);            // Player id
        customEvent.Add(1, raceTime);      // Score
        
        PhotonNetwork.networkingPeer.OpCustom(102, customEvent, true);
    }

    public void PlayerPaused()
    {
        // A reliable custom operation with no parameters.
        PhotonNetwork.networkingPeer.OpCustom(119, null, true);
    }

	private void HandleRaceCountDownEvent(System.Object content, int senderId)
	{
		Hashtable props = content as Hashtable;
		// The payload must hold a boxed int under byte key 0.
		int countDownSeconds = (int)props[(byte)0];     // Seconds

		StartCountDown(countDownSeconds);
	}

    private void HandleEndGameEvent(System.Object content, int senderId)
    {
		// Calls FinishRace by name after 5 seconds. Its guard makes repeated end-game events
		// harmless.
		Invoke("FinishRace", 5);    // 5 sec to complete the player state
    }

    /// <summary>
    /// Payload keys: 0 is the player id, 1 the race time as text, 2 the rank as a byte, and 3 an
    /// optional byte end-game flag. Unknown or already-ranked players are ignored, so a repeated
    /// event has no effect.
    /// </summary>
    private void HandlePlayerFinishRaceEvent(System.Object content, int senderId)
    {
        Hashtable props = content as Hashtable;
        string playerId = props[(byte)0].ToString();      // Player id
        string raceTime = props[(byte)1].ToString();      // Race time
        // Unboxing requires a byte under key 2; any other boxed type throws.
        short rank = (byte)props[(byte)2];                // Rank
        
        int isEndGame = 0;

        if (props.ContainsKey((byte)3)) isEndGame = (byte)props[(byte)3];     // Is end game
        PlayerController player = GetPlayerById(playerId);
        if (player != null && !player.Player.IsRanked)
        {
            float raceTimeF = System.Convert.ToSingle(raceTime);
            player.OnMomoFinishedGameWithRank(raceTimeF, rank);

			if (isEndGame == 1 && player.IsMine)
			{
				isFinishedRace = true;
			}

            if (rank == 1)
            {
                player.IsMyGroupWin = true;
            }

            // If I win, my partner will also win.
			if (rank == 1 && player.IsMyGroup)
			{
				isMyGroupWin = true;
			}
			
			if (isMyGroupWin && player.IsMyGroup)
			{
				player.IsMyGroupWin = true;
			}
            
            // Behavior is stopped only when the event is not the end-game one, but input is
            // stopped in both cases.
            if (isEndGame == 0)
            {
                player.StopPlayerBehavior();
            }
            player.CharacterInput.StopInput();

            StartCoroutine(ShowPlayerFinishRace(player));
            
            // Not sure if it's time to trigger AI to finish race or not, so wait for count down
            if (IsNetworkGame && player.IsMine && Global.HasAI) {
                if (countDownCompleted) {
                    TriggerAIFinishRace();
                } else {
                    StartCoroutine(TriggerAIWhenCountDownCompleted());
                }
            }
        }
    }
    
    /// <summary>
    /// Checks each frame until the race counter has finished, then finishes the AI players.
    /// </summary>
    private IEnumerator TriggerAIWhenCountDownCompleted()
    {
        while (!countDownCompleted) {
            yield return null;
        }
        TriggerAIFinishRace();
    }
    
    /// <summary>
    /// Builds a finish event for each AI record that is not yet ranked or finished, with race time
    /// "60" and its current rank, and runs it through the normal handler. The events carry no key
    /// 3, so each AI's behavior is stopped.
    /// </summary>
    private void TriggerAIFinishRace()
    {
        lock (PlayerRanks)
        {
            for (int i = 0; i < PlayerRanks.Count; i++)
            {
                if (PlayerRanks[i].IsAI && !PlayerRanks[i].IsRanked && !PlayerRanks[i].IsFinished)
                {
                    Hashtable ht = new Hashtable();
                    
                    ht.Add((byte)0, PlayerRanks[i].Id);
                    ht.Add((byte)1, "60");
                    ht.Add((byte)2, (byte)PlayerRanks[i].Rank);
                    
                    HandlePlayerFinishRaceEvent(ht, 0);
                }
            }
        }
    }

    private void HandleFatalServerErrorEvent(System.Object content, int senderId)
    {
            OnFatalError(GameError.GameServerError);
    }

    private void HandlePlayerCheatingEvent(System.Object content, int senderId)
    {
        // Only a cheating event whose sender is the local player ends this game.
        if (senderId == PhotonNetwork.player.ID) {
            OnFatalError(GameError.SpeedHackDetected);
        }
    }

	/// <summary>
	/// For my player, it shows the settlement panel, hides the controls and reveals ranks one per
	/// second. For a rank of 3, that is three DisplayRank calls over three seconds. Other players'
	/// displays wait for that reveal, and they show nothing if my player has not finished.
	/// </summary>
	private IEnumerator ShowPlayerFinishRace(PlayerController controller)
	{
		if (controller.IsMine) {
			finishRaceDisplayStarted = true;
			isDisplayingRank = true;
			GameObject settlement = ComponentsCache.Settlement;
			settlement.SetActive(true);
			RaceSettleManager = settlement.GetComponent<RaceSettlementManager>();
			if (isFinishedRace) {
				RaceSettleManager.ShowPlayerSuccText();
			} else {
				RaceSettleManager.ShowPlayerFailText();
			}

			ComponentsCache.PowerButtons.gameObject.SetActive(false);
			ComponentsCache.PowerButtons.Play();
            ComponentsCache.SkillButton.SetActive(false);

			int rank = 1;
			while (rank <= controller.Player.Rank) {
				DisplayRank(rank);
				rank++;
				yield return RankDisplayInterval;
			}
			isDisplayingRank = false;
		} else {
			if (finishRaceDisplayStarted) {
				while (isDisplayingRank) {		// Wait until display for ahead players is finished
					yield return null;
				}
				DisplayRank(controller.Player.Rank);
			}
		}
	}

    private void DisplayRank(int rank)
    {
        // Redraws every rank record into slot Rank-1, so rank 2 goes to slot 1. It draws nothing
        // until my player's finish has set RaceSettleManager.
        for (int i = 0; i < PlayerRanks.Count; i++) {
			if(RaceSettleManager)
            	RaceSettleManager.ShowSettlement(PlayerRanks[i].Rank - 1, PlayerRanks[i]);
        }
    }

    /// <summary>
    /// Drops scene references, clears Players and the static cache, releases the two static
    /// managers and removes network handlers. PlayerRanks is not cleared, since FinishRace hands
    /// its records to Global.Ranks.
    /// </summary>
    private void ReleaseGameObjects()
    {
        MainCamera = null;
        MainCameraObject = null;
        EndRacePosition = null;
        StartRacePosition = null;
		Players.Clear();
		PassivePropsManager.ReleaseInstance();
		StaticObjectsManager.ReleaseInstance();
		Cache.Clear();
		NetworkUtils.ClearNetworkMessageHandlers();
		PhotonNetwork.OnEventCall -= this.NetworkEventHandler;
    }

    private void GetInitialPositions()
    {
		InitialMainCameraPosition = MainCamera.transform.position;
        // Example: a target resolution of 1280 by 720 at 64 pixels per meter gives a camera size
        // of 20 by 11.25 meters.
        InitialMainCameraDistanceToEndRace = EndRacePosition.position.x - InitialMainCameraPosition.x;
        PixelsPerMeter = MainCamera.CameraSettings.orthographicPixelsPerMeter;
        var xWidth = MainCamera.TargetResolution.x / PixelsPerMeter;
        var yWith = MainCamera.TargetResolution.y / PixelsPerMeter;
        MainCameraDimension = new Vector2(xWidth, yWith);
    }

    private void FindRaceEnd()
    {
		// The stand positions are cleared on every call, even when the early return below skips
		// refilling them.
		PlayerStandPositions.Clear();

        if (EndRacePosition != null)
        {
            return;
        }

        GameObject endRace = GameObject.Find("FinishRace");
        if (endRace != null)
        {
            EndRacePosition = endRace.transform;
			// The finish object must have children named "1" to "4"; FindChild returns null for a
			// missing one.
			PlayerStandPositions.Add(endRace.transform.FindChild("1").position);
			PlayerStandPositions.Add(endRace.transform.FindChild("2").position);
			PlayerStandPositions.Add(endRace.transform.FindChild("3").position);
			PlayerStandPositions.Add(endRace.transform.FindChild("4").position);
        }
    }

    private void FindRaceStartPosition()
    {
        if (StartRacePosition != null)
        {
            return;
        }

		GameObject racePosition = GameObject.Find("StartPositions");
		if (racePosition != null)
		{
			StartRacePosition = racePosition.transform;
		}
    }

    private void FindMainCamera()
    {
        if (MainCameraObject == null)
        {
            MainCameraObject = GameObject.FindGameObjectWithTag("MainCamera");
            // Requires an object tagged MainCamera that has a tk2dCamera component.
            MainCamera = MainCameraObject.GetComponent<tk2dCamera>();
        }
    }

	public void GamePause()
	{
		// A time scale of 0 also stalls WaitForSeconds coroutines, such as the 30-second timeout,
		// until GameReset sets it back to 1.
		Time.timeScale = 0;
	}


	public void GameReset()
	{
		Time.timeScale = 1;
	}


	public void DisableGameObject(GameObject obj)
	{
		obj.SetActive(false);
	}

	public void DisableGameObject(GameObject obj, float delayTime)
	{
		// Deactivates the object after delayTime seconds of scaled time.
		StartCoroutine(DisableDelay(obj, delayTime));
	}

	IEnumerator DisableDelay(GameObject obj, float time)
	{
		yield return new WaitForSeconds(time);
		obj.SetActive(false);
	}

	private void OnRaceFinished()
    {
        if (RaceFinished != null)
        {
            RaceFinished(this);
        }
    }
#endregion

#region Communicate with Server / Momo

    // Current communication using retries (server or Momo SDK)
    protected byte CommunicationCode { get; private set; }
	
	// Retry communication with server or Momo SDK
	protected void startNetworkCommunicationWithRetry(byte communicationCode) {
		// With zero automatic retries, the first retryable failure goes straight to the user
		// dialog.
		startNetworkCommunicationWithRetry(communicationCode, 0);
	}

	// Retry communication with server or Momo SDK, autoRetries is retry times without asking user
	protected void startNetworkCommunicationWithRetry(byte communicationCode, int autoRetries) {
		// Resets the counter so that every new communication gets its full set of automatic
		// retries.
		CommunicationCode = communicationCode;
        autoRetryTimes = autoRetries;
        retryCounter = 0;
		doCommunication();
	}

	/// If you want to do other communication with the server, overwrite this function
	protected virtual void doCommunication() {
        // With AI present, the result request also sends my rank and the total player count. For
        // example, 3 AI give 4, and my rank defaults to 1 if no record is mine.
        switch (CommunicationCode) {
        case CommGetGameResult:
			if (Global.HasAI) {
				int rank = 1;
				for (int i = 0; i < PlayerRanks.Count; i++) {
					if (PlayerRanks[i].IsMine) {
						rank = PlayerRanks[i].Rank;
					}
				}
                StartCoroutine(MomoClient.Instance.GetGameResult(this, Global.CurrentRoom.ResultRecordName, rank, Global.AICount + 1));
            } else {
                StartCoroutine(MomoClient.Instance.GetGameResult(this, Global.CurrentRoom.ResultRecordName));
			}
            break;
            
        case CommRefreshUser:
            StartCoroutine(MomoClient.Instance.GetUserDetails(this, MomoClient.Instance.CurrentUser.Id));
            break;
        }
	}

    protected void PerformNetworkCommunicationRetry(MomoRequestResult result, string waitingMessage) {
		// Retries quietly while the counter is below the limit. After that, the dialog hands the
		// choice to Callback3, where button 0 returns to the room and button 1 starts a fresh
		// cycle.
		if (retryCounter < autoRetryTimes) {
            StartCoroutine(NetworkCommunicationRetry());
		} else {
			BZMaskUIManager.Instance.ShowAlertView(string.Empty, GUIMessages.FailGetGameResultRetry, true, Callback3);
		}
	}
	
    private static readonly WaitForSeconds NetworkRetryInterval = new WaitForSeconds(0.5f);
    
	/// <summary>
	/// Waits half a second, then increments the counter before retrying, so the limit check sees
	/// each attempt.
	/// </summary>
	private IEnumerator NetworkCommunicationRetry() {
		yield return NetworkRetryInterval;
		++retryCounter;
		doCommunication();
	}

	/// <summary>
	/// Repeats the request without resetting the retry counter.
	/// </summary>
	protected void OnNetworkCommunicationRetry(DialogWindow.ButtonType buttonType) {
		doCommunication();
	}

#endregion

#region Momo SDK Callbacks

	/// <summary>
	/// Stores the results globally and draws each one at slot Rank-1. Display errors are logged and
	/// swallowed, so the rank scene still loads 3 seconds later.
	/// </summary>
	private void OnMomoGotGameResult(List<MomoPlayerGameResult> results)
	{
		Global.Results = results;
		try {
			for (int i = 0; i < results.Count; i++) {
				RaceSettleManager.ShowResult(results[i].Rank - 1, results[i]);
			}
		} catch (System.Exception ex) {
			Debug.LogError("Error happened when displaying player race result...");
			Debug.LogException(ex);
		}
        Invoke("GotoRank", 3);
	}

    /// <summary>
    /// Called by name through Invoke. It releases scene references before loading the rank scene.
    /// </summary>
    void GotoRank()
    {
        ReleaseGameObjects();
        SceneManager.Rank();
    }

	private void OnMomoGotGameResultFailed(MomoRequestResult result)
	{
		// Retryable failures go through the retry logic. Others are logged and offer only a return
		// to the room.
		if (result.CanRetry) {
			PerformNetworkCommunicationRetry(result, GUIMessages.WaitingGettingGameResult);
		} else {
			Debug.LogError("Unable to get game result: " + result.ServerResponse);
            BZMaskUIManager.Instance.ShowAlertView(string.Empty, GUIMessages.FailGetGameResult, false, Callback2);
		}
	}
#endregion
}
