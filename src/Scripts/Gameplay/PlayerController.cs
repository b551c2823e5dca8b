/*
 * Controls one racer in a two-dimensional running race. It connects the Unity components on the
 * player object to the shared Player record and exposes the player's actions: jumping, firing
 * props from two slots, and the special skill. Awake resolves components, the player id and
 * physics, then fetches the Player record by that id; Start registers with GameManager; StartRace
 * and FinishRace mark the two ends of the race. Effects arrive from props through
 * AddEffectByProps, applied only when controlled locally, or from the server through
 * ApplyEffectDirectly, and both end in the prop's HitAnimation. Update watches rank, effect expiry
 * and speed level every frame, and public events announce each step to subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Ragerun.AI;
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Random = UnityEngine.Random;


/// <summary>
/// Implements IComparable by handing the comparison to Player.CompareTo, so sorting a list of
/// controllers orders them the same way their Player records compare.
/// </summary>
public class PlayerController : MonoBehaviour, IComparable<PlayerController>
{
	public const int RANK_FIRST_PLACE = 1;

	private const int MaxV = 80;

	#region Delegates

    public delegate void PlayerBeforePropsEffectDelegate(IPlayerEffect effect, PropsType propsType, PlayerController sourcePlayer);

    public delegate void PlayerEffectActionDelegate(PlayerEffectType type, PropsType props, float effectTime, PlayerController sourcePlayer);

    public delegate void PlayerEffectDelegate(PlayerEffectType type, float effectiveTime);

    public delegate void PlayerEventDelegate(PlayerEventType eventType);

    public delegate void PlayerFinishRaceDelegate(float raceTime);

    public delegate void PlayerPassivePropsDelegate(PropsType type, int platformId);

    public delegate void PlayerPickUpPropsDelegate(PropsType propstype);

    public delegate void PlayerReleasePropsActionDelegate(PropsType type, Vector3 position);

    public delegate void PlayerReleasePropsDelegate(PropsType type, Vector3 position, PlayerController target);

    /// <summary>
    /// Carries the jump points and the two speeds that OnPlayerTriggerTraps receives, passed on
    /// unchanged.
    /// </summary>
    public delegate void PlayerTriggeredOnItem(global::JumpPoint[] jumpPoints,float normalSpeed,float miniSpeed);

    public delegate void PlayerUseSpecialSkillDelegate();

    public delegate void RankChanagedHandler(PlayerController playercontroller);

	#endregion

	#region Events/Delegates
	/// <summary>
	/// Raised through OnPlayerEvent at InScene, Ready, PickupProps, BeforeFireProps, BeforeJump and
	/// SpeedUp points.
	/// </summary>
	public event PlayerEventDelegate PlayerEvent;

    /// <summary>
    /// Raised by ReleasePropsAt before the prop object is loaded, so handlers run even when loading
    /// fails; the target may be null.
    /// </summary>
    public event PlayerReleasePropsDelegate PlayerReleaseProps;

    /// <summary>
    /// Raised for each effect that passes the zero-time and thunder-immunity checks in
    /// AddEffectByProps, on every client, before the local-control check.
    /// </summary>
    public event PlayerBeforePropsEffectDelegate PlayerBeforePropsEffect;

    public event PlayerFinishRaceDelegate PlayerFinishRace;

    /// <summary>
    /// Raised before the platform lookup in ApplyPassiveProps, so it fires even for an unknown
    /// platform id.
    /// </summary>
    public event PlayerPassivePropsDelegate PlayerPassiveProps;

    /// <summary>
    /// Raised on each DoSpecialSkill that passes the cooldown and input checks, before the
    /// local-control and guide checks decide whether the skill is actually built.
    /// </summary>
    public event PlayerUseSpecialSkillDelegate PlayerUseSpecialSkill;

    /// <summary>
    /// Raised whenever FireSlot1 or FireSlot2 reports success, including the hidden fires used by
    /// RemoveTargetPlayerProps, because FireProps returns true for those.
    /// </summary>
    public event PlayerUseSpecialSkillDelegate PlayerUsedProps;

    /// <summary>
    /// Raised as the last step of Pickup, and only when a free slot took the prop.
    /// </summary>
    public event PlayerPickUpPropsDelegate PlayerPickUpProps;

    /// <summary>
    /// Raised from FireProps after props.Load succeeds, with the player's current position.
    /// </summary>
    public event PlayerReleasePropsActionDelegate ReleasePropsAction;

    /// <summary>
    /// Raised only when Effects.ApplyEffect accepts a prop effect.
    /// </summary>
    public event PlayerEffectActionDelegate EffectAction;

    /// <summary>
    /// Raised when a prop effect is blocked. This player is passed as the source argument.
    /// </summary>
    public event PlayerEffectActionDelegate OnPropsBlockedAction;

	/// <summary>
	/// Raised from Update when Player.Rank differs from the rank seen on the previous frame.
	/// </summary>
	public event RankChanagedHandler OnRankChanged;

	/// <summary>
	/// Invoked without a null check, so at least one handler must be attached before
	/// OnPlayerTriggerTraps runs.
	/// </summary>
	public event PlayerTriggeredOnItem OnPlayerTriggeredOnItemEvent;
	#endregion
	
	private void OnTheRankChanged()
	{
		if (OnRankChanged != null)
		{
			OnRankChanged(this);
		}
	}

    #region Properties
    public bool IsBuffApplied = false;
	public CharacterPlayerInput CharacterInput; //移动 -> 箭头
	public RaycastCharacterController2D CharacterController; //移动 -> 人
	public PlayerMovementMotor MovementMotor;//移动 -> 网络/显示移动轨迹
	
	 public CurrentCharacterSprite Character; //角色->人
	 public PlayerAnimatorBase Animator; //角色 -> 影子

	 public AudioController Audio;  //声音
	 public EmojiController Emoji;  //动画

    public PlayerPosition PlayerPosition; //网络部份 -> 位置
 
	/// <summary>
	/// Activated only for the local player and for AI players, in SetMyPlayer and SetAIPlayer.
	/// </summary>
	public GameObject PropsChecker;

	/// <summary>
	/// Its text and colours are set in BindingPlayerName.
	/// </summary>
	[SerializeField] public EasyFontTextMesh MyName;
	/// <summary>
	/// While this is false after finishing, Update calls SetPlayerStandPositionWhenFinish on every
	/// frame.
	/// </summary>
	private bool isReachStandPosition = false;

    public SkeletonAnimationHelper propsBoxAnimation;	//道具位置

    /// <summary>
    /// Set in the shown code only by an offline finish with rank 1.
    /// </summary>
    public bool IsMyGroupWin = false;
    
    /// <summary>
    /// 播放角色技能动画。
    /// </summary>
    public PlayerEffectDelegate PlayerEffect;

    /// <summary>
    /// Must be above zero for a blocked prop effect to raise OnPropsBlockedAction.
    /// </summary>
    public int HasBuffOneTimeProtectionCount = 0;

    /// <summary>
    /// Set in StartRace when PlayerData.Buff is positive. It makes RemoveTargetPlayerProps discard
    /// two props instead of one when the target holds both.
    /// </summary>
    private bool  IsPlayerHasBuff = false;


    /// <summary>
    /// The second gate for OnPropsBlockedAction, next to the handler being attached and the
    /// protection count being positive.
    /// </summary>
    public bool RegisterPropsBlockEvent = false;


    /// <summary>
    /// The special-skill cooldown. DoSpecialSkill checks isCanBeUsed and calls Reset; StartRace
    /// configures it; DelayFade runs when the skill is used or the race starts locally.
    /// </summary>
    public CDEffect PlayerSpecialSkillCDEffect;
    
	
	/// <summary>
	/// Copied from MomoPlayerInfo in SetData. ObscuredFloat keeps the in-memory value encoded and
	/// converts implicitly to and from float.
	/// </summary>
	public ObscuredFloat SpecialSkillCDTime;
	public float[] SpecialSkill_Data;
    /// <summary>
    /// A plain string copy of the obscured skill field, refreshed in SetData.
    /// </summary>
    public string StrSkill;
    /// <summary>
    /// BindingPlayerName uses the blue pair for group 1 in team games and for the player's own
    /// group otherwise, and the red pair for the other team's names.
    /// </summary>
    private Color Cblue = new Color(0, 0.87058824f, 1, 1);
    private Color CblueOutLineColor = new Color(0, 0.078431375f, 0.84313726f, 1);
    private Color CRed = new Color(1, 0.19215687f, 0, 1);
    private Color CRedOutLineColor = new Color(0.5686275f, 0.082352936f, 0.082352936f, 1);

    /// <summary>
    /// Unity Time.time at StartRace. The race time built from it is used by the offline finish
    /// path.
    /// </summary>
    private float StartGameTime;
    /// <summary>
    /// Unix milliseconds at StartRace. raceTime2, built from it, is reported for AI players in
    /// network games.
    /// </summary>
    private long StartGameTime2;

    public Transform PlayerTopPoint;
    public Transform PlayerBottomPoint;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerController"/> class.
    /// </summary>
    public PlayerController()
    {
        // Created in the constructor, so Effects exists before Awake and before any effect call
        // reaches this component.
        Effects = new PlayerEffectManagerClient(this);
    }

	#endregion

	#region Properties

	/// <summary>
	/// Assigned in Awake from GameManager.FindGameManager.
	/// </summary>
	public GameManager GameManager { get; private set; }

    /// <summary>
    /// Fetched in Awake by TempId and set to null in OnDestroy. Id, RoleId, PlayerName and the
    /// other pass-through properties dereference it, so they throw once it is null.
    /// </summary>
    public Player Player { get; private set; }

    public string Id
    {
        get { return Player.Id; }
    }

    public string RoleId
    {
        get { return Player.RoleId; }
    }

    public string PlayerName
    {
        get { return Player.PlayerName; }
    }

    public bool IsInGame
    {
        get { return Player.IsInGame; }
        set { Player.IsInGame = value; }
    }

    /// <summary>
    /// True only between StartRace and the moment the Player record reports finished.
    /// </summary>
    public bool IsUpdating
    {
        get { return IsStarted && !IsFinished; }
    }

    /// <summary>
    /// Set only in StartRace. Rank-change emojis in Update wait for it.
    /// </summary>
    public bool IsStarted { get; private set; }

    public bool IsFinished
    {
        get { return Player.IsFinished; }
    }

    private PlayerEffectManagerClient Effects { get; set; }

    /// <summary>
    /// Returns the larger of the attribute speed and the controller's current runSpeed. For
    /// example, with an attribute of 10 and FinishRace halving runSpeed to 5, it still returns 10.
    /// </summary>
    public float MaxRunSpeed
    {
        get { return Math.Max(Attributes.MovementRunSpeed, CharacterController.movement.runSpeed); }
    }

    /// <summary>
    /// Rebuilt each time InitializePhysics runs, which happens in Awake and again in SetData.
    /// </summary>
    private PlayerAttributes Attributes { get; set; }
    ///
    /// <summary>
    /// 道具运送时伴随的 BUFF 创建。
    /// </summary>
    /// <param name="buff"></param>
    public void AddBuffEffect(PlayerEffectBuffer buff)
    {
        // Passes the buff to the effect manager as an initial buffer effect.
        this.Effects.AddInitialBufferEffect(buff);
    }

    public void ApplyEffectBuff(IPlayerEffect effect)
    {
        this.Effects.ProcessEffect(effect);
    }

    public void ResetPlayerEffect(PlayerEffectType type, PropsType props) {
        Effects.ResetCurrentEffect(type, props);
    }

    public bool IsGrounded {
        get
        {
            return this.CharacterController.IsGrounded(0.5f, true);
        }
    }

    /// <summary>
    /// Write-only; it forwards the flag to the input component.
    /// </summary>
    public bool PlayerCanJump {
        set
        {
            this.CharacterInput.IsPlayerCanJump = value;
        }
    }

    /// <summary>
    /// Sets surpressEffectTrigger so the next OnPlayerEffect call is swallowed. It then applies a
    /// Speed effect attributed to the acceleration strip through the server path, with no source
    /// player, lasting PlayerInitAccEffectiveTime seconds.
    /// </summary>
    public void ApplySpeedUpEffect() {
        IPlayerEffect speedEffect = PlayerEffectFactory.Instance.BuildSpeedUpEffect(PlayerInitAccEffectiveTime);
        speedEffect.Data = 0.8f;
        surpressEffectTrigger = true;
        ApplyEffectDirectly(PlayerEffectType.Speed, PlayerInitAccEffectiveTime, PropsType.AceelerationStrip, null);
    }

    /// <summary>
    /// Landing from a fall before input has started turns the controller off and unsubscribes this
    /// handler, so the pre-race landing is handled once; after isStart is set, the handler stays
    /// attached and does nothing.
    /// </summary>
    private void PlayerGrounded(CharacterState state, CharacterState previousState)
    {
        if (state == CharacterState.GROUNDED && previousState == CharacterState.FALLING && !this.CharacterInput.isStart)
        {
            this.CharacterController.controllerActive = false;
            this.CharacterController.CharacterAnimationEvent -= PlayerGrounded;
        }
    }

    /// <summary>
    /// Uses the rank number as the sprite name; for example, rank 2 selects sprite "2".
    /// </summary>
    private void SetPlayerHUDRank()
    {
        RankSprite.SetSprite(Player.Rank.ToString());
    }

    private void EnablePlayerHUDRank()
    {
        // Activates the parent of RankSprite, so the rank sprite and its siblings appear together.
        RankSprite.transform.parent.gameObject.SetActive(true);
    }


    public bool IsMine
    {
        get { return Player.IsMine; }
        private set { Player.IsMine = value; }
    }

    /// <summary>
    /// Applying effects, building special skills and stripping props all run on this client only
    /// when this is true.
    /// </summary>
    public bool IsControlledLocally
    {
        get { return
            IsMine || IsAI; }
    }

    /// <summary>
    /// A Super effect counts as a shield as well.
    /// </summary>
    public bool IsShielded
    {
        get { return Effects.HasEffect(PlayerEffectType.Shield) || Effects.HasEffect(PlayerEffectType.Super); }
    }

    /// <summary>
    /// 判断是否按钮松开。<value>如果正在破坏，则返回<c>真</c>.</value>
    /// </summary>
    public bool IsMentalDisturbed
    {
        get
        {
            return Effects.HasEffect(PlayerEffectType.ButtonSwitch);
        }
    }

    public bool IsInSupperPotion
    {
        get
        {
            return Effects.HasEffect(PlayerEffectType.Super);
        }
    }

    public bool IsBlinded
    {
        get { return Effects.HasEffect(PlayerEffectType.Blind); }
    }

    public bool IsReady { get; private set; }

    public bool IsAI
    {
        get { return Player.IsAI; }
        set { Player.IsAI = value; }
    }

    /// <summary>
    /// The downward offset FallingDown applies.
    /// </summary>
    public float FallDownDistance { get; set; }

    //get other player group
    public int TeamRank
    {
        get
        {
            IList<PlayerController> player = GameManager.Instance.Players;
            for (int i = 0; i < player.Count; i++)
            {
                if (player[i].Player.Group == Player.Group)
                {
                    if (player[i].Player.Rank == 1)
                    {
                        return Player.Rank - 1;
                    }
                }
                else
                {
                    if (player[i].Player.Rank != 1)
                    {
                        return Player.Rank + 2;
                    }
                }
            }
            return 0;
        }
    }


    public PropsType CurrentProps { get; private set; }

    /// <summary>
    /// The props behind the latest applied effect. AddEffectByPropsInternal restores the previous
    /// value when an effect is blocked.
    /// </summary>
    public PropsType EffectiveProps { get; private set; }

    /// <summary>
    /// Used as the source player when props objects are built for hit animations.
    /// ApplyEffectDirectly keeps the old value when no source player is found.
    /// </summary>
    public PlayerController CurrentEffectSourcePlayer { get; private set; }


    public bool HasProps
    {
        get { return HasPropsInSlot1 || HasPropsInSlot2; }
    }

    /// <summary>
    /// In the shown code slot 2 is filled only while slot 1 is full, and slot 1 is emptied only
    /// when slot 2 is already empty.
    /// </summary>
    public bool HasPropsInSlot1 { get; private set; }

    public bool HasPropsInSlot2 { get; private set; }

    public PropsType PropsInSlot1 { get; private set; }

    public PropsType PropsInSlot2 { get; private set; }

    /// <summary>
    /// Blocks DoJump while true. FinishRace sets it; StartRace and StopPlayerBehavior clear it.
    /// </summary>
    public bool HasPassedFinishingLine { get; private set; }

    public bool HasDisableBehaviour { get; private set; }

    /// <summary>
    /// Slow lowers RunSpeedBase below the attribute speed and SpeedUp raises it above, so these two
    /// properties read the current modifier.
    /// </summary>
    public bool IsInSlowEffect
    {
        get { return CharacterController.movement.RunSpeedBase < Attributes.MovementRunSpeed; }
    }

    public bool IsInSpeedEffect
    {
        get { return CharacterController.movement.RunSpeedBase > Attributes.MovementRunSpeed; }
    }

    public bool IsStunned
    {
        get { return CharacterController.IsStunned; }
    }

    public Vector2 Velocity
    {
        get { return CharacterController.Velocity; }
        set { CharacterController.Velocity = value; }
    }

    private ObscuredBool _IsThunder = false;

    /// <summary>
    /// While true, AddEffectByProps ignores effects whose source props is Thunder.
    /// </summary>
    public bool IsThunder {
        get { return _IsThunder; }
        set { _IsThunder = value; }
    }

    /// <summary>
    /// Set in SetData. StartRace reads its Buff only when it is not null.
    /// </summary>
    public MomoPlayerInfo PlayerData { get; private set; }
    
    /// <summary>
    /// FindComponents must run first because InitializePhysics writes into CharacterController.
    /// Player is still null when SetPlayerId runs in the two initialisers, so only TempId and the
    /// object name change, and a network id overrides the spawning id. The Player record is then
    /// fetched with that id.
    /// </summary>
    private void Awake()
    {
        this.FindComponents();

        this.InitializeSingleGameComponents();
        this.InitializeNetworkComponents();
	
        this.InitializePhysics();

        this.GameManager = GameManager.FindGameManager();

        this.Player = this.GameManager.GetPlayerRankById(this.TempId);
        this.Player.SetGameObject(this.gameObject);


	 }

	/// <summary>
	/// Registers with GameManager before anything else. Jump sounds and the HUD rank are wired only
	/// for the player's own controller.
	/// </summary>
	private void Start()
	{
        this.GameManager.PlayerObjectAwaken(this);

        this.CharacterController.CharacterAnimationEvent += this.PlayerGrounded;
        if (this.IsMine)
        {
            this.CharacterController.CharacterJumpEvent += this.OnPlayerJump;
        }

        this.LoadPlayerInfo();

        if (this.IsMine)
        {
            this.EnablePlayerHUDRank();
            this.SetPlayerHUDRank();
        }
	
        this.BindingPlayerName();

        this.IsInGame = true;
    }

    /// <summary>
    /// Chooses the double-jump or normal jump sound from the controller's jump event.
    /// </summary>
    private void OnPlayerJump(float x, float y, Vector2 velocity, bool doubleJump)
    {
        if (doubleJump)
        {
            this.Audio.DoubleJump();
        }
        else
        {
            this.Audio.Jump();
        }
    }
    
    /// <summary>
    /// Holds the id before the Player record exists, and is used for its lookup in Awake.
    /// </summary>
    private string TempId;

    /// <summary>
    /// The value -1 means no rank has been seen yet, so the first Update only records the rank
    /// without raising a change.
    /// </summary>
    private int tempPlayerRank = -1;
    
    /// <summary>
    /// A one-shot flag. The next OnPlayerEffect call clears it instead of invoking PlayerEffect.
    /// </summary>
    private bool surpressEffectTrigger = false;
    
	[HideInInspector]
	public float PlayerInitAccEffectiveTime = 1.0f;//1.0f表示不加速，1.1表示加速10%

	/// <summary>
	/// One-shot callbacks. Whichever of DoJump, DoFireSlot1, DoFireSlot2 or DoSpecialSkill invokes
	/// its own callback clears all three.
	/// </summary>
	public NoobButton cbJump;


	public NoobButton cbItem;

	public NoobButton cbSkill;

	private Vector3 previousDirection = Vector3.zero;

	/// <summary>
	/// Facing is stored as the Animator's localScale. The scale is written only when the new
	/// direction differs from the current one.
	/// </summary>
	public void CheckDirection (Vector3 currentDirection)
	{
		previousDirection = Animator.transform.localScale;
		if(!previousDirection.Equals(currentDirection))
		{
			Animator.transform.localScale = currentDirection;
			previousDirection = currentDirection;
		}
	}

	public bool IsMyGroup { get; private set; }
    
    long  finishGameTime = 0;

    private ObscuredFloat raceTime;
    private ObscuredLong raceTime2;

	private void LoadPlayerInfo()
	{
		// Compares the player's group with the room's group for the local player.
		IsMyGroup = Player.Group == Global.CurrentRoom.MyGroup;
	}

    /// <summary>
    /// Any Id, RoleId or PlayerName still empty is filled from GameManager's current player. In
    /// auto-test mode the player's own character is also switched to AI control.
    /// </summary>
    public void SetMyPlayer()
    {
        IsMine = true;
        GameManager.Instance.SetMyPlayer(this);

        if (String.IsNullOrEmpty(Id))
        {
            UpdatePlayerId(GameManager.GetCurrentPlayerId());
        }

        if (String.IsNullOrEmpty(RoleId))
        {
            Player.RoleId = GameManager.GetCurrentPlayerRoleId();
        }

        if (String.IsNullOrEmpty(PlayerName))
        {
            Player.PlayerName = GameManager.GetCurrentPlayerName();
        }

        this.PropsChecker.SetActive(true);

        OnPlayerEvent(PlayerEventType.InScene);

        if (Global.IsAutoTestMode)
        {
            SetAIPlayer();
        }
    }

    /// <summary>
    /// Switches the controller to local AI control. For a player not owned here, the Network child
    /// is destroyed so remote updates stop driving it. PropsAI and ObstaclesAI are added, the
    /// Sensor child is enabled, and the player is marked ready.
    /// </summary>
    public void SetAIPlayer()
    {
	    IsAI = true; 
        CharacterInput.AIEnabled(true);
        PropsChecker.SetActive(true);

        if (!IsMine)
        {
            GameObject networkObject = this.transform.FindChild("Network").gameObject;
            if (networkObject != null)
            {
                DestroyImmediate(networkObject);
            }
        }

        this.gameObject.AddComponent<PropsAI>();
        this.gameObject.AddComponent<ObstaclesAI>();
        this.transform.FindChild("Sensor").gameObject.SetActive(true);
        Ready();
    }

    /// <summary>
    /// Moves the player straight down and flattens z to 0; for example, y 12 with FallDownDistance
    /// 3 becomes y 9.
    /// </summary>
    public void FallingDown ()
    {
        var x = this.transform.position.x;
        var y = this.transform.position.y - FallDownDistance;
        var z = 0.0f;
        this.transform.position = new Vector3(x, y, z);
    }

	/// <summary>
	/// In team games every name is coloured by group. In other modes only the player's own group
	/// turns blue, and other names keep the mesh's existing colours.
	/// </summary>
	private void BindingPlayerName()
	{
	    if (Global.CurrentRoom.GameType == GameType.Team)
	    {
	        if (Player.Group == 1)
	        {
				MyName.FontColorTop = Cblue;
				MyName.FontColorBottom = Cblue;
				MyName.OutlineColor = CblueOutLineColor;
	        }
	        else
	        {
	            MyName.FontColorTop = CRed;
				MyName.FontColorBottom = CRed;
				MyName.OutlineColor = CRedOutLineColor;
	        }
	    }
	    else
	    {
	        if (IsMyGroup)
	        {
				MyName.FontColorTop = Cblue;
				MyName.FontColorBottom = Cblue;
				MyName.OutlineColor = CblueOutLineColor;
	        }
	    }
        
        MyName.Text = this.Player.PlayerName;
    }

	#endregion

	#region Methods

    public void UpdatePlayerId(string id)
    {
        SetPlayerId(id);
    }

    /// <summary>
    /// Marks the player ready and announces it through PlayerEvent.
    /// </summary>
    public void Ready()
    {
        IsReady = true;
        OnPlayerEvent(PlayerEventType.Ready);
    }

	public IList<PlayerController> GetAllPlayers()
	{
		return GameManager.Players;
	}

	#endregion

	#region Animation

	public TK2DAnimatorController AnimatorController;

	public tk2dSprite RankSprite;

    public void PlayMagicBoxEffect()
    {
        AnimatorController.PlayAnim();
    }

    /// <summary>
    /// The last speed level committed by Update while running.
    /// </summary>
    public int CurrentSpeedLevel { get; private set; }

    /// <summary>
    /// Divides horizontal velocity by 35. For example, 35 gives 1.0 and level 1, 45 gives about
    /// 1.29 and level 2, and 60 gives about 1.71 and level 3. Zero or negative velocity gives level
    /// 1.
    /// </summary>
    private int GetCurrentSpeedLevel()
    {
        float speedRatio = Velocity.x / 35f;
        if (speedRatio < 1.05)
        {
            return 1;
        }

        if (speedRatio < 1.5)
        {
            return 2;
        }

        return 3;
    }

    /// <summary>
    /// Compares against the rank from the previous frame. A lower number is a better place, so 3
    /// becoming 2 plays RankUp. A new speed level is committed only while RUNNING, so a change in
    /// the air is picked up after landing, and Animator.Run is replayed so the animation changes
    /// with it.
    /// </summary>
    private void Update()
    {
        if (this.tempPlayerRank != this.Player.Rank && this.tempPlayerRank != -1)
        {
            this.OnTheRankChanged();
            if (this.IsMine)
            {
                SetPlayerHUDRank();
            }

            if (this.IsStarted)
            {
                if (this.tempPlayerRank > this.Player.Rank)
                {
                    this.Emoji.RankUp();
                }
                else
                {
                    this.Emoji.RankDown();
                }
            }
        }

        this.tempPlayerRank = this.Player.Rank;

        Effects.CheckCurrentEffect();

        int level = this.GetCurrentSpeedLevel();
        if (level != this.CurrentSpeedLevel && this.CharacterController.State == CharacterState.RUNNING)
        {
            this.CurrentSpeedLevel = level;
            this.Animator.Run();
        }

        if (this.IsFinished && !isReachStandPosition)
        {
            this.SetPlayerStandPositionWhenFinish();
        }
    }
    #endregion


    #region Triggers

    /// <summary>
    /// Indexes the stand positions by rank minus one, so rank 1 uses entry 0 and the rank must stay
    /// within the list. Once the player reaches that x, horizontal velocity is zeroed and vertical
    /// velocity is kept.
    /// </summary>
    private void SetPlayerStandPositionWhenFinish()
    {
        float posX;
        Vector3 standPosition = this.GameManager.PlayerStandPositions[this.Player.Rank - 1];
        posX = standPosition.x;

        if (this.transform.position.x >= posX)
        {
            this.Velocity = new Vector2(0, this.Velocity.y);
        }
    }

    public void OnPlayerTriggerTraps(JumpPoint[] jps,float normalSpeed,float miniSpeed)
    {
        this.OnPlayerTriggeredOnItemEvent(jps, normalSpeed, miniSpeed);
    }
        
    #endregion

	#region Effect/Action Events

    /// <summary>
    /// The On... raisers below each check for a null handler before invoking, so raising an event
    /// with no subscribers does nothing.
    /// </summary>
    protected virtual void OnPlayerFirePropsAction(PropsType type)
    {
        if (ReleasePropsAction != null)
        {
                ReleasePropsAction(type, transform.position);
        }
    }

    protected virtual void OnPlayerEffectAction(PlayerEffectType type, PropsType props, float effectTime, PlayerController sourcePlayer)
    {
        if (EffectAction != null)
        {
            EffectAction(type, props, effectTime, sourcePlayer);
        }
    }

    protected virtual void OnPlayerEvent(PlayerEventType eventType)
    {
        if (PlayerEvent != null)
        {
            PlayerEvent(eventType);
        }
    }

    protected virtual void OnPlayerReleaseProps(PropsType type, Vector3 position, PlayerController target)
    {
        if (PlayerReleaseProps != null)
        {
            PlayerReleaseProps(type, position, target);
        }
    }

    protected virtual void OnPlayerPassiveProps(PropsType type, int platformid)
    {
        if (PlayerPassiveProps != null)
        {
            PlayerPassiveProps(type, platformid);
        }
    }

    public virtual void OnPlayerUseSpeciallSkill()
    {
        if (PlayerUseSpecialSkill != null)
        {
            PlayerUseSpecialSkill();
        }
    }
    #endregion

    #region Player API

    /// <summary>
    ///     Pickup a props prop type.
    /// </summary>
    /// <param name="props">The props.</param>
    public void Pickup(PropsType props)
    {
        this.propsBoxAnimation.PlaySpineAnimationOnce("get");
        if (this.IsMine)
        {
            this.Audio.PropsPickup();
        }

        lock (this)
        {
            if (!HasPropsInSlot1)
            {
                PropsInSlot1 = props;
                HasPropsInSlot1 = true;
            }
            else if (!HasPropsInSlot2)
            {
                PropsInSlot2 = props;
                HasPropsInSlot2 = true;
            }
            else
            {
                return;
            }

            Emoji.PickupProps();

            propsBoxAnimation.PlaySpineAnimationOnce("get");
            Audio.PropsPickup();
            OnPlayerEvent(PlayerEventType.PickupProps);

            // Only the player's own controller refreshes the on-screen prop buttons.
            if (IsMine)
            {
                ButtonsManager.Instance.RefreshDisplay(this);
            }

		    if (PlayerPickUpProps != null)
            {
                PlayerPickUpProps(props);
            }
        }
    }

    /// <summary>
    /// Invokes and clears the pending button callbacks, then fires slot 1 visibly.
    /// </summary>
    public void DoFireSlot1()
    {
        if (cbItem != null)
        {
            cbItem();
		    cbJump = null;
		    cbItem = null;
		    cbSkill = null;
        }

        FireSlot1(true);
    }

	/// <summary>
	/// After a successful fire, slot 2 shifts down. For example, slots [Rocket, Magnet] become
	/// [Magnet, empty]; a lone prop empties slot 1. The button anchors follow the new layout for
	/// the player's own controller.
	/// </summary>
	private void FireSlot1(bool isVisible)
	{
		lock (this)
		{
			if (HasProps && FireProps(PropsInSlot1, isVisible))
			{
				if (PlayerUsedProps != null)
				{
					PlayerUsedProps();
				}

				if (HasPropsInSlot2)
				{
					PropsInSlot1 = PropsInSlot2;
					HasPropsInSlot2 = false;
                    if (IsMine)
                    {
                        ButtonsManager.Instance.isAnchored1 = true;
                        ButtonsManager.Instance.isAnchored2 = false;
                    }
				}
				else
				{
					HasPropsInSlot1 = false;
                    if (IsMine)
                    {
                        ButtonsManager.Instance.isAnchored1 = false;
                        ButtonsManager.Instance.isAnchored2 = false;
                    }
				}
			}
		}
	}

    public void DoFireSlot2()
    {
        if (cbItem != null)
        {
            cbItem();
		    cbJump = null;
		    cbItem = null;
		    cbSkill = null;
        }

        FireSlot2(true);
    }

	/// <summary>
	/// Clears slot 2 after a successful fire. When slot 2 is empty, it only resets the second
	/// button anchor for the player's own controller.
	/// </summary>
	private void FireSlot2(bool isVisible)
	{
		lock (this)
		{
			if (HasPropsInSlot2)
			{
				if (FireProps(PropsInSlot2, isVisible))
				{
					if (PlayerUsedProps != null)
					{
						PlayerUsedProps();
					}

					HasPropsInSlot2 = false;
                    if (IsMine)
                    {
                        ButtonsManager.Instance.isAnchored1 = true;
                        ButtonsManager.Instance.isAnchored2 = false;
                    }
				}
			}
	        else
	        {
	            if (IsMine)
	            {
	                ButtonsManager.Instance.isAnchored2 = false;
	            }
	        }
		}
	}

    /// <summary>
    /// The cooldown resets and PlayerUseSpecialSkill fires before the local-control and
    /// player-guide checks. The cooldown is therefore spent even when those checks keep the skill
    /// from being built on this client.
    /// </summary>
    public void DoSpecialSkill()
	{
	    if (this.PlayerSpecialSkillCDEffect.isCanBeUsed && this.CharacterInput.enabled)
	    {
            this.PlayerSpecialSkillCDEffect.Reset();

	        if (this.cbSkill != null)
	        {
	            this.cbSkill();
	            this.cbJump = null;
	            this.cbItem = null;
	            this.cbSkill = null;
	        }

	        OnPlayerUseSpeciallSkill();

	        lock (this)
	        {
	            if (IsControlledLocally)
	            {
	                if (!GameManager.Instance.NeedPlayerGuide)
	                {
                        DoSpecialSkillIntenal();
	                }
	            }
	        }
	    }
	}

    /// <summary>
    /// Does nothing until SetData has supplied a non-empty skill, and nothing after finishing.
    /// Otherwise it plays the skill sound and builds the skill from its name with 0 as the last
    /// argument. DelayFade then runs again for locally controlled players.
    /// </summary>
    public void DoSpecialSkillIntenal()
    {
        if (!string.IsNullOrEmpty(skill) && !IsFinished)
        {
            Audio.PlayPersonalSound(Player.Character, "audio_specialskill", 1);

            PlayerSpecialSkill.BuildPlayerSpecialSkill(this, skill.ToString(),0);

            if (IsControlledLocally)
            {
                PlayerSpecialSkillCDEffect.DelayFade();
            }
        }
    }

    public void SetVelocityBuff(Vector2 velocityToAdd)
    {
        CharacterController.VelocityToAdd = velocityToAdd;
    }

    /// <summary>
    /// Fires a prop outside the slot system, visibly and with the usual input and stun checks.
    /// </summary>
    public void DirectlyFire(PropsType type)
    {
        FireProps(type, true);
    }

    /// <summary>
    /// While true, AddEffectByPropsInternal sends incoming prop effects to a random player instead
    /// of applying them here.
    /// </summary>
    public bool TransferPropsEffectToOthers = false;

	public bool TransferTorroVelFlyWheel = false;

    /// <summary>
    /// Sets the transfer flag, then fires two TorroVelFlywheel props in a row when controlled
    /// locally.
    /// </summary>
    public void Release2TorroVelFlyWheel()
    {
        TransferTorroVelFlyWheel = true;

        if (IsControlledLocally)
        {
            DirectlyFire(PropsType.TorroVelFlywheel);
            DirectlyFire(PropsType.TorroVelFlywheel);
        }
    }
    
    // remove target player props 
    public void RemoveProps()
	{
	    for (int i = 0; i < GameManager.Players.Count; i++)
	    {
	        if (!ReferenceEquals(GameManager.Players[i], this))
	        {
	            if (Player.Group != GameManager.Players[i].Player.Group)
	            {
					RemoveTargetPlayerProps(GameManager.Players[i]);
	            }
	        }
	    }
	}

	// remove target player props 
	public void RemoveTargetPlayerProps(PlayerController target)
	{
		if (target != null && target.IsControlledLocally && !target.IsAI)
		{
		    if (target.IsMine && target.HasProps)
		    {
		        var sphere=ResourceLoader.LoadSpecialSkill(SpecialSkillType.SpecialSkill07.ToString());

			    sphere.GetComponent<DeadTimeOnFinal>().Dead(0.6f);

			    sphere.transform.parent = ButtonsManager.Instance.PowerButton1._UItem.transform.parent;
                sphere.localPosition = Vector3.zero;
		    }

			if (target.HasPropsInSlot1 && target.HasPropsInSlot2)
			{
			    if (this.IsPlayerHasBuff)
			    {//有增益buff的会双倍掠夺
                    target.FireSlot1(false);
                    target.FireSlot1(false);
			    }
			    else
			    {
			        target.FireSlot1(false);
			    }
			}
			else if (target.HasPropsInSlot1)
			{
				target.FireSlot1(false);
			}
			else if (target.HasPropsInSlot2)
			{
				target.FireSlot2(false);
			}

			ButtonsManager.Instance.RefreshDisplay(target);
		}
	}
    
    // Visible: Right side's + and item button is visible
    //          Interaction between players's props
    private bool FireProps(PropsType type, bool isVisible)
    {
        if (isVisible)
        {
            if (!CharacterInput.enabled || IsStunned)
            {
                switch (type)
                {
                    case PropsType.Refine:
                    case PropsType.GroupRefine:
                        break;
                    default:
                        return false;
                }
            }

            IProps props = PropsFactory.Instance.BuildProps(type);
            if (props.Load(this))
            {
				OnPlayerFirePropsAction(type);
                OnPlayerEvent(PlayerEventType.BeforeFireProps);

                props.Release();
            }
            else
            {
                if (IsMine)
                {
                    Audio.ReleasePropsFailed();
                    PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.NoTarget_Txt);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Ignored while stunned or past the finish line. A pending jump callback runs before the
    /// BeforeJump event and the jump input.
    /// </summary>
    public void DoJump()
    {
        if (CharacterController.IsStunned || HasPassedFinishingLine)
        {
            return;
        }

        if (cbJump != null)
        {
            cbJump();
            cbJump = null;
            cbItem = null;
            cbSkill = null;
        }

        OnPlayerEvent(PlayerEventType.BeforeJump);
        CharacterInput.JumpButtonDown();
    }

    public void ReleaseProps(PropsType type, Vector3 position, IProps source)
    {
        ReleasePropsAt(type, position, source, null);
    }

    /// <summary>
    /// When the platform attaches to the player, target must not be null. With a source prop its
    /// settings are copied; without one, the type is set and TriggerEffect is turned off.
    /// SourcePlayer is set before Launch.
    /// </summary>
    public Transform ReleasePropsAt(PropsType type, Vector3 position, IProps source, PlayerController target)
    {
        OnPlayerReleaseProps(type, position, target);

        Transform props = ResourceLoader.LoadProps(type, position, this, target);
        if(props == null)
        	return null;

        PropsPlatform p = props.GetComponent<PropsPlatform>();
        if (p.AttachToPlayer)
        {
            props.transform.parent = target.transform;
            props.transform.localPosition = Vector3.zero;
        }

        if (source != null)
        {
            p.SetProps(source);
        }
        else
        {
            p.PropsType = type;
            p.TriggerEffect = false;
        }

        p.SourcePlayer = this;
        p.Launch(target);

        Emoji.ReleasedProps();

        return props;
    }

    #endregion Player API

    #region Player effect

    /// <summary>
    /// Resets input before toggling it, then replays the run animation after two frames if the
    /// player is still running.
    /// </summary>
    public void SetInputEnabled(bool enabled)
    {
        CharacterInput.Reset();
        CharacterInput.enabled = enabled;
        StartCoroutine(this.RefreshAnimation());
    }

    public void DelayedEnableInput(bool enabled, float seconds)
    {
        StartCoroutine(SetInpuEnabledCoroutine(enabled, seconds));
    }

    /// <summary>
    /// Like SetInputEnabled after a delay, but without refreshing the animation.
    /// </summary>
    private IEnumerator SetInpuEnabledCoroutine(bool enabled, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        CharacterInput.Reset();
        CharacterInput.enabled = enabled;
    }

    /// <summary>
    /// Stops input and horizontal movement for stunTime, then clears pending input.
    /// </summary>
    public void Stun(float stunTime)
    {
        CharacterController.stun = StunType.STOP_INPUT_AND_X_MOVEMENT;
        CharacterController.Stun(stunTime);
        CharacterInput.Reset();
    }

    

    /// <summary>
    /// A non-zero time freezes all movement. Zero falls back to the horizontal-only stun with a
    /// duration of 0.
    /// </summary>
    public void PositionLock(float locktime)
    {
        if (locktime != 0)
        {
            CharacterController.stun = StunType.STOP_INPUT_AND_ALL_MOVEMENT;
        }
        else
        {
            CharacterController.stun = StunType.STOP_INPUT_AND_X_MOVEMENT;
        }
        CharacterController.Stun(locktime);
    }

    /// <summary>
    /// The percentage is a fraction and compounds on the current base. For example, 10 with 0.2
    /// becomes 8, and another 0.2 makes 6.4. Zero or a negative value restores the attribute speed.
    /// </summary>
    public void Slow(float percentage)
    {
        if (percentage > 0)
        {
            CharacterController.movement.runSpeedBase -= CharacterController.movement.runSpeedBase * percentage;
        }
        else
        {
            CharacterController.movement.runSpeedBase = Attributes.MovementRunSpeed;
        }
        StartCoroutine(RefreshAnimation());
    }

    /// <summary>
    /// Scales from the attribute speed, so calls do not compound; for example, 0.5 sets run speed
    /// to 1.5 times the attribute. Walk speed becomes 0.9 times the run speed, and a ratio of 0
    /// restores both. The SpeedUp event fires only for ratios above 1.
    /// </summary>
    public void SpeedUp(float speedRatio)
    {
        CharacterController.movement.runSpeedBase = Attributes.MovementRunSpeed * (1 + speedRatio);

        if (speedRatio == 0)
        {
            CharacterController.movement.walkSpeedBase = Attributes.MovementWalkSpeed;
        }
        else
        {
			CharacterController.movement.walkSpeedBase = CharacterController.movement.runSpeedBase * 0.9f;
        }

        if(speedRatio > 1)
        {
            OnPlayerEvent(PlayerEventType.SpeedUp);	
        }
        
        StartCoroutine(RefreshAnimation());
    }

    /// <summary>
    /// Caps the fall speed at -10 and keeps the player floating at run speed until DisableGliding
    /// restores the attribute values.
    /// </summary>
    public void DoGliding()
    {
        CharacterController.movement.terminalVelocity = -10.0f;
        CharacterController.movement.floatAtRunSpeed = true;
    }

    public void DisableGliding(float effectiveTime)
    {
        StartCoroutine(DelayTimeToDoAction(effectiveTime,
            () =>
            {
                CharacterController.movement.terminalVelocity = Attributes.TerminalVelocity;
                CharacterController.movement.floatAtRunSpeed = false;
            }
            ));
    }

    public void DisableDoubleJump()
    {
        CanDoubleJump(false);
    }

    public void EnableDoubleJump()
    {
        CanDoubleJump(true);
    }
    
    /// <summary>
    /// Enables double jump after effectiveTime seconds instead of immediately.
    /// </summary>
    public void EnableDoubleJump(float effectiveTime)
    {
        DelayEnableDoubleJump(effectiveTime, () =>
        {
            CanDoubleJump(true);
        });
    }

    private void CanDoubleJump(bool flag)
    {
        CharacterController.jump.canDoubleJump = flag;
    }

    private void DelayEnableDoubleJump(float effectinveTime, Action nextMethod)
    {
        StartCoroutine(DelayTimeToDoAction(effectinveTime, nextMethod));
    }

    public void DelayTimeDoAction(float delayTime, Action nextAction)
    {
        StartCoroutine(DelayTimeToDoAction(delayTime, nextAction));
    }

    /// <summary>
    /// Waits delayTime seconds, then runs the action if it is not null. This coroutine belongs to
    /// this component, so it stops if the component is destroyed.
    /// </summary>
    private IEnumerator DelayTimeToDoAction(float delayTime,Action nextMethod)
    {
        yield return new WaitForSeconds(delayTime);
        if (nextMethod != null)
        {
            nextMethod();
        }
    }

    /// <summary>
    /// Waits for the end of two frames before checking the state, and replays Run only while
    /// RUNNING.
    /// </summary>
    private IEnumerator RefreshAnimation()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (CharacterController.State == CharacterState.RUNNING)
        {
            Animator.Run();
        }
    }

    #endregion

    #region effect event

    // for client
    public void AddEffectByProps(IPlayerEffect effect, PropsType sourceProps, PlayerController sourcePlayer)
    {
        AddEffectByProps(effect, sourceProps, sourcePlayer, null);
    }

    /// <summary>
    /// Effects with no remaining time and Thunder effects on an immune player are dropped. The
    /// before-effect event runs on every client, but only a locally controlled player applies the
    /// effect. A non-null flag overwrites the effect's multiplayer setting.
    /// </summary>
    public void AddEffectByProps(IPlayerEffect effect, PropsType sourceProps, PlayerController sourcePlayer, bool? isMultiplayerEffect)
    {
        if (effect.FinalEffectiveTime <= 0)
        {
            return;
        }

        // 雷电效果免疫
        if (IsThunder && sourceProps == PropsType.Thunder)
        {
            return;
        }

        OnPlayerBeforePropsEffect(effect, sourceProps, sourcePlayer);

        if (IsControlledLocally)
        {
            if (isMultiplayerEffect != null)
            {
                effect.IsMultiplayerEffect = (bool)isMultiplayerEffect;
            }

            AddEffectByPropsInternal(effect, sourceProps, sourcePlayer);
        }
    }

    /// <summary>
    /// Raises the passive-props event, then plays the hit animation of the platform with that id.
    /// </summary>
    public void ApplyPassiveProps(PropsType sourceProps, int platformid)
    {
        OnPlayerPassiveProps(sourceProps, platformid);
        ApplyPassivePropsInternal(sourceProps, platformid);
    }

    /// <summary>
    /// An unknown platform id is ignored. A matching platform plays its hit animation on this
    /// player with zero effective time.
    /// </summary>
    public void ApplyPassivePropsInternal(PropsType sourceProps, int platformId)
    {
        PassivePropsPlatform e = PassivePropsManager.FindPlatform(platformId);
        if (e == null)
        {
            return;
        }

        e.Props.HitAnimation(this, 0.0f);
    }

    /// <summary>
    /// The previous EffectiveProps is kept so a blocked effect can restore it. In transfer mode a
    /// random player is picked from the whole list; if the pick is the player's own controller the
    /// effect is dropped, and in neither case does this player receive it.
    /// </summary>
    private void AddEffectByPropsInternal(IPlayerEffect effect, PropsType sourceProps, PlayerController sourcePlayer)
    {
        PropsType currentEffictiveProps = EffectiveProps;
        EffectiveProps = sourceProps;
        CurrentEffectSourcePlayer = sourcePlayer;

        effect.PropsType = sourceProps;

        if (TransferPropsEffectToOthers)
        {
            PlayerController target = null;
                
            int ran = Random.Range(0, GameManager.Instance.Players.Count);
            target = GameManager.Instance.Players[ran];

            if (!target.IsMine)
            {
                target.AddEffectByProps(effect, sourceProps, sourcePlayer, effect.IsMultiplayerEffect);
            }

            return;
        }

        // A props object is built for the source so the effect can refer back to it.
        IProps props = PropsFactory.Instance.BuildProps(sourceProps);
        props.SetSourcePlayer(sourcePlayer);
        if (effect is IPlayerPropsEffect)
        {
            (effect as IPlayerPropsEffect).SetSourceProps(props);
        }

        // Apply the effect
        if (Effects.ApplyEffect(effect))
        {
            OnPlayerEffectAction(effect.Type, sourceProps, effect.FinalEffectiveTime, sourcePlayer);
            ApplyPropsAnimation(sourceProps, effect.FinalEffectiveTime, effect);
            EffectiveProps = sourceProps;
        }
        else
        {
            // The blocked notification needs a handler, the registration flag, a positive
            // protection count, a non-buff effect type and a source from isProps. The hit
            // animation then runs for a fixed 2 seconds instead of the effect's time.
            if (OnPropsBlockedAction != null &&
                RegisterPropsBlockEvent &&
                HasBuffOneTimeProtectionCount > 0 &&
                effect.Type != PlayerEffectType.Buffer &&
                effect.Type != PlayerEffectType.Poison &&
                effect.Type != PlayerEffectType.Shield &&
                effect.Type != PlayerEffectType.Speed &&
                effect.Type != PlayerEffectType.Super &&
                isProps(sourceProps))
            {
                OnPropsBlockedAction(effect.Type, sourceProps, effect.FinalEffectiveTime, this);
            }

            ApplyPropsAnimation(sourceProps, 2f, effect);
            EffectiveProps = currentEffictiveProps;
        }
    }

    /// <summary>
    /// Only the listed props count for the blocked notification; any other type, such as Refine,
    /// returns false.
    /// </summary>
    private bool isProps(PropsType sourceProps)
    {
        switch (sourceProps)
        {
            case PropsType.TorroVelFlywheel:
            case PropsType.Blinder:
            case PropsType.Bubble:
            case PropsType.GroupBubble:
            case PropsType.IronBallChain:
            case PropsType.Magnet:
            case PropsType.MentalDisturbance:
            case PropsType.NiMaEmperor:
            case PropsType.Orange:
            case PropsType.Rocket:
            case PropsType.SpiderNet:
            case PropsType.SupperPotion:
            case PropsType.Thunder:
            case PropsType.TornadoGenerator:
                return true;
            default:
                return false;
        }
    }


    // From server
    public void ApplyEffectDirectly(PlayerEffectType type, float effectiveTime, PropsType effectiveProps, string sourcePlayerId)
    {
        IPlayerEffect newEffect = PlayerEffectFactory.Instance.BuildEffectFromType(type,effectiveTime,effectiveProps);

        PlayerController sourcePlayer = null;

        if (newEffect != null)
        {
            if (!String.IsNullOrEmpty(sourcePlayerId))
            {
                sourcePlayer = GameManager.GetPlayerById(sourcePlayerId);
            }

            if (sourcePlayer != null)
            {
                CurrentEffectSourcePlayer = sourcePlayer;
            }

            IProps props = PropsFactory.Instance.BuildProps(effectiveProps);
            props.SetSourcePlayer(this.CurrentEffectSourcePlayer);
            if (newEffect is IPlayerPropsEffect)
            {
                (newEffect as IPlayerPropsEffect).SetSourceProps(props);
            }
            Effects.ForceApplyEffect(newEffect);
            ApplyPropsAnimation(effectiveProps, effectiveTime, newEffect);
            EffectiveProps = effectiveProps;
        }
        else
        {
            Debug.LogError("Received un-supported effect type: " + type);
        }
    }

    /// <summary>
    /// Reuses the props object stored on the effect when there is one. Otherwise it builds one,
    /// attaches it to the effect when possible, and plays its hit animation for effectiveTime.
    /// </summary>
    private void ApplyPropsAnimation(PropsType props, float effectiveTime, IPlayerEffect effect)
    {
        IProps sourceProps = null;

        if (effect is IPlayerPropsEffect)
        {
            sourceProps = (effect as IPlayerPropsEffect).SourceProps;
        }

        if (sourceProps == null)
        {
            sourceProps = PropsFactory.Instance.BuildProps(props);
            sourceProps.SetSourcePlayer(CurrentEffectSourcePlayer);

            if (effect is IPlayerPropsEffect)
            {
                (effect as IPlayerPropsEffect).SetSourceProps(sourceProps);
            }
        }

        sourceProps.HitAnimation(this, effectiveTime, effect);
    }

    public void PlayerEffectTrigger(PlayerEffectType type,float effectiveTime)
    {
        OnPlayerEffect(type, effectiveTime);
    }

    protected void OnPlayerBeforePropsEffect(IPlayerEffect effect, PropsType propsType, PlayerController sourcePlayer)
    {
        if (PlayerBeforePropsEffect != null)
        {
            PlayerBeforePropsEffect(effect, propsType, sourcePlayer);
        }
    }

    /// <summary>
    /// When surpressEffectTrigger is set, the call is swallowed and the flag cleared, even with no
    /// handler attached. With no handler and no flag, nothing happens.
    /// </summary>
    protected void OnPlayerEffect(PlayerEffectType type, float effectiveTime)
    {
        if (PlayerEffect != null && !this.surpressEffectTrigger)
        {
            PlayerEffect(type,effectiveTime);
        }
        else if(this.surpressEffectTrigger)
        {
            this.surpressEffectTrigger = false;
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Fills only fields not set in the inspector. The props_anim child must exist when
    /// propsBoxAnimation is unassigned, or the lookup throws.
    /// </summary>
    private void FindComponents()
    {
        if (CharacterInput == null)
        {
            CharacterInput = this.GetComponent<CharacterPlayerInput>();
        }

        if (CharacterController == null)
        {
            CharacterController = this.GetComponent<RaycastCharacterController2D>();
        }

        if (Animator == null)
        {
            FindAnimator();
        }

        if (Character == null)
        {
            Character = this.GetComponent<CurrentCharacterSprite>();
        }

        if (propsBoxAnimation == null)
        {
            propsBoxAnimation = this.transform.FindChild("props_anim").GetComponent<SkeletonAnimationHelper>();
        }
    }

    /// <summary>
    /// Leaves Animator unchanged when there is no Body child.
    /// </summary>
    public void FindAnimator()
    {
        Transform body = this.transform.FindChild("Body");
        if (body != null)
        {
            Animator = body.GetComponent<PlayerAnimatorBase>();
        }
    }

    #region Network & SingleGame Methods

    /// <summary>
    /// Takes the id the global spawner has set for the next player.
    /// </summary>
    private void InitializeSingleGameComponents()
    {
        SetPlayerId(Global.NextSpawningPlayerId);
    }

    /// <summary>
    /// Requires a Network child. In network games the id is read from entry 1 of the Photon
    /// instantiation data when at least two entries exist, the child is enabled, and messages are
    /// registered; otherwise the child is disabled.
    /// </summary>
    private void InitializeNetworkComponents()
    {
        GameObject network = this.transform.FindChild("Network").gameObject;
        if (GameManager.IsNetworkGame)
        {
            var porotoView = PhotonView.Get(this);
            if (porotoView != null && porotoView.instantiationData != null && porotoView.instantiationData.Length >= 2)
            {
                var playerId = porotoView.instantiationData[1].ToString();
                SetPlayerId(playerId);
            }
         
            network.SetActive(true);
            GameManager.RegisterNetworkMessage(this);
        }
        else
        {
            network.SetActive(false);
        }
    }
    #endregion

    private ObscuredString ch;

    /// <summary>
    /// Empty until SetData runs, so DoSpecialSkillIntenal does nothing before then.
    /// </summary>
    private ObscuredString skill = string.Empty;

    /// <summary>
    /// Physics is reset first, so any speed modifiers active before this call are lost. With no
    /// character name the Player record gets "Panda", but Character.LoadCharacter is not called.
    /// </summary>
    public void SetData(MomoPlayerInfo data)
    {
        this.InitializePhysics();
        if (!string.IsNullOrEmpty(data.Character))
        {
            Character.LoadCharacter(data.Character);
            ch = data.Character;
        }
        else
        {
            ch = "Panda";
        }

        Player.SetCharacter(ch);

        skill = data.Skill;
	    StrSkill = skill.ToString();

        SpecialSkillCDTime = data.SkillCDTime;
        SpecialSkill_Data = data.SkillData;

        PlayerData = data;
    }

    /// <summary>
    /// Creates a fresh PlayerAttributes and copies its jump, movement, wall-slide and falling
    /// values into the controller.
    /// </summary>
    private void InitializePhysics()
    {
        Attributes = new PlayerAttributes();

        CharacterController.jump.drag = Attributes.JumpDrag;
        CharacterController.jump.fallVelocity = Attributes.JumpFallVelocity;
        CharacterController.jump.jumpVelocity = Attributes.JumpVelocity;
        CharacterController.jump.doubleJumpVelocity = Attributes.DoubleJumpVelocity;
        CharacterController.movement.runSpeed = Attributes.MovementRunSpeed;
        CharacterController.movement.walkSpeed = Attributes.MovementWalkSpeed;
        CharacterController.movement.acceleration = Attributes.MovementAcceleration;
        CharacterController.wall.wallSlideGravityFactor = Attributes.WallSlideGravityFactory;
        CharacterController.movement.terminalVelocity = Attributes.TerminalVelocity;
        CharacterController.jump.jumpFloatingTime = Attributes.JumpFloatingTime;
    }

    public void PreStartRace()
    {
    }

    /// <summary>
    /// Records both start clocks and turns the controller on again after PlayerGrounded turned it
    /// off. It builds any buff from PlayerData, starts effects, sets up the cooldown for locally
    /// controlled players, and ends with the starting speed effect. The finish and disable flags
    /// are cleared for a new race.
    /// </summary>
    public void StartRace()
    {
        this.StartGameTime = Time.time;
        this.StartGameTime2 = MomoUtility.GetCurrentUnixTimestampMilliSeconds();
        this.CharacterInput._isStart = true;

        this.IsStarted = true;
        this.CharacterController.controllerActive = true;
        this.CharacterController.SetDrag(Attributes.StartRaceDrag);

        if (PlayerData != null && PlayerData.Buff > 0)
        {
            this.IsPlayerHasBuff = true;
            BuffManager.BuildCharacterBuff(this, this.PlayerData.Buff, this.PlayerData.BuffData);
        }

        Effects.StartEffects();
        
        if (IsControlledLocally)
        {
            PlayerSpecialSkillCDEffect.CDEffectConfig(this);
            PlayerSpecialSkillCDEffect.DelayFade();
        }

        ApplySpeedUpEffect();

        this.HasPassedFinishingLine = false;
        this.HasDisableBehaviour = false;
    }

    /// <summary>
    /// Input stops at once, and the final stop waits 0.5 + (4 - rank) * 0.5 seconds: 2.0 for rank 1
    /// and 0.5 for rank 4. Run speed is halved. In network games the player's own controller
    /// reports its position, and an AI reports seconds as text; for example, 65432 ms becomes
    /// "65.432". Offline play finishes with the Unity time and the current rank.
    /// </summary>
    public void FinishRace()
    {
		raceTime = Time.time - StartGameTime;
        finishGameTime = MomoUtility.GetCurrentUnixTimestampMilliSeconds();
        raceTime2 = finishGameTime - StartGameTime2;

        this.HasPassedFinishingLine = true;

        #region Clear and reset

        this.CharacterInput.Reset();
        this.CharacterInput.StopInput();

        StartCoroutine(DelayedStop(0.5f + (4 - this.Player.Rank) * 0.5f));

        #endregion

        this.CharacterController.movement.runSpeed = Attributes.MovementRunSpeed * 0.5f;
        this.CharacterController.SetDrag(0.8f);

        if (GameManager.IsNetworkGame)
        {
            if (this.IsMine)
            {
                this.MovementMotor.TriggerPositionReport();
            }
            else if (this.IsAI)
            {
                this.GameManager.AIPlayerFinishRace(this.Player.Id, (raceTime2 / 1000.0f).ToString());
            }
        }
        else
        {
            this.OnMomoFinishedGameWithRank(raceTime,this.Player.Rank);

            if (this.Player.Rank == 1)
            {
                this.IsMyGroupWin = true;
            }
        }
    }

    /// <summary>
    /// Disables input and horizontal speed, then restores the attribute speed and input after
    /// delaytime seconds.
    /// </summary>
    public void StopPlayerMovement(float delaytime)
    {
        this.SetInputEnabled(false);
        this.CharacterController.movement.runSpeed = 0.0f;
        this.CharacterInput.SetX(0.0f);
        StartCoroutine(EnablePlayerMovement(delaytime));
    }

    public void ActivePlayerMovement()
    {
        this.CharacterController.movement.runSpeed = Attributes.MovementRunSpeed;
        this.SetInputEnabled(true);
    }

    private IEnumerator EnablePlayerMovement(float _time)
    {
        yield return new WaitForSeconds(_time);

        this.CharacterController.movement.runSpeed = Attributes.MovementRunSpeed;
        this.SetInputEnabled(true);
    }

    /// <summary>
    /// Unlike FinishRace, this clears HasPassedFinishingLine while stopping input and movement, and
    /// sets HasDisableBehaviour.
    /// </summary>
    public void StopPlayerBehavior()
    {
        CharacterInput.StopInput();
        CharacterController.movement.runSpeed = 0.0f;
        CharacterInput.SetX(0.0f);
        this.HasDisableBehaviour = true;
        this.HasPassedFinishingLine = false;
        Animator.PlayerIdle();
    }

    /// <summary>
    /// After the delay, zeroes horizontal input and shows the finish emoji for the rank held at
    /// that moment.
    /// </summary>
    private IEnumerator DelayedStop(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        CharacterInput.SetX(0.0f);
        Emoji.FinishRace(Player.Rank);
    }

    /// <summary>
    /// A rank of zero or less keeps the current rank. Only the player's own controller starts
    /// GameManager's finish sequence.
    /// </summary>
    public void OnMomoFinishedGameWithRank(float raceTime, int rank)
    {
        if (rank > 0)
        {
            Player.SetRank(rank);
        }

        FinishRaceInternal(raceTime);

        if (IsMine)
        {
            GameManager.StartFinishRace();
        }
    }

    /// <summary>
    /// Records the finish on the Player record, then lowers the background music and plays the
    /// finish sound for the player's own controller.
    /// </summary>
    public void FinishRaceInternal(float raceTime)
    {
        Player.FinishRace(raceTime);

        if (IsMine)
        {
            GameManager.Instance.ComponentsCache.TheBGMLoader.ReduceBGMSound();
            Audio.PlaySound("race_finish");
        }
    }

    protected void OnFinishRace(float raceTime)
    {
        if (PlayerFinishRace != null)
        {
            PlayerFinishRace(raceTime);
        }
    }

    public void DelayedDestroyCameraObject(string name, float seconds)
    {
        StartCoroutine(DestroyCameraObject(name, seconds));
    }

    /// <summary>
    /// Searches only the direct children of the main camera by name, and does nothing when none
    /// matches.
    /// </summary>
    private IEnumerator DestroyCameraObject(string name, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        var obj = Camera.main.transform.FindChild(name);
        if (obj)
        {
            Destroy(obj.gameObject);
        }
    }

    public void DelayedResetButtonPositions(int randomNum, float seconds)
    {
        StartCoroutine(ResetButtonPositionsCoroutine(randomNum, seconds));
    }

    /// <summary>
    /// After the delay, resets the on-screen button positions; randomNum is not read.
    /// </summary>
    private IEnumerator ResetButtonPositionsCoroutine(int randomNum, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        ButtonsManager.Instance.ResetButtonPos();
    }

    /// <summary>
    /// Updates the Player record when it exists and always updates TempId and the object name; for
    /// example, id "42" gives "_player_42".
    /// </summary>
    public void SetPlayerId(string id)
    {
        if (Player != null)
        {
            Player.Id = id;
        }

        TempId = id;
        this.name = "_player_" + id;
    }
    
    /// <summary>
    /// A null argument throws, because compare.Player is dereferenced.
    /// </summary>
    public int CompareTo(PlayerController compare)
    {
        return this.Player.CompareTo(compare.Player);
    }

    #endregion

    /// <summary>
    /// Removes this controller from GameManager's list and its network registration, stops position
    /// updates, then drops the Player reference. Properties that read Player throw after this.
    /// </summary>
    void OnDestroy()
    {
        if (GameManager.Players.Contains(this))
        {
            GameManager.Players.Remove(this);
        }

        if (GameManager.IsNetworkGame)
        {
            GameManager.UnregisterNetworkMessage(this);
        }

        PlayerPosition.StopUpdate();
        PlayerPosition = null;
    
        Player = null;

    }
}
