/*
 * Synchronizes a racer's movement and actions between Photon clients. On the owning client it
 * turns controller events (effects, passive props, prop releases, special skill, jumps) into RPCs
 * to the other clients or into custom server operations, and Update sends throttled position
 * reports. On remote copies, incoming RPCs and serialized view data become PlayerState records
 * stamped with the sender's Photon timestamp and added to a PlayerStateBuffer. Update then fetches
 * the state for PhotonNetwork.time minus INTERPOLATION_BACK_TIME, applies it to the transform and
 * controller, and returns it to the buffer's pool. Awake creates the buffer and the report timer,
 * so nothing runs outside a network game.
 */
using 	System;
using 	System.Collections.Generic;
using 	LorvaTo;
using 	LorvaTo.Ragerun;
using 	LorvaTo.Ragerun.Network;
using 	LorvaTo.Server;
using 	LorvaTo.Server.Shared;
using 	UnityEngine;

public class PlayerMovementMotor : Photon.MonoBehaviour {
	
	/// <summary>
	/// Every handler in this class dereferences the controller, including its CharacterController
	/// and GameManager.
	/// </summary>
	public PlayerController Controller;

	/// <summary>
	/// In a network game Awake replaces this with the controller's own transform, and all positions
	/// are sent and applied through it.
	/// </summary>
	public Transform ObservedTransform;

    #region Network Settings

	public float SmoothingDelay = 5;
	
	/// <summary>
	/// Awake forces this to true in network games, whatever the inspector value is.
	/// </summary>
	public bool DoRealtimeSynchronization = true;

	#endregion
    
    /// <summary>
    /// These parameter dictionaries are reused: each sender clears and refills its own dictionary
    /// instead of allocating one per operation.
    /// </summary>
    private Dictionary<byte, object> playerFirePropsParameters = new Dictionary<byte, object>();
    private Dictionary<byte, object> playerEffectParameters = new Dictionary<byte, object>();
    private Dictionary<byte, object> playerPassivePropsParameters = new Dictionary<byte, object>();

    #region State Buffer
    /// <summary>
    /// The buffer is created only in Awake for network games; Update returns early while it is
    /// null.
    /// </summary>
    private PlayerStateBuffer Buffer;
    #endregion

    #region Variables for both Liner Position-Prediction and Reliable Data-Synchronization
	
	// Server time when the state is received
	private double receivedPlayerTime = -1;

    private Dictionary<byte, object> posUpdateParameters = new Dictionary<byte, object>();
	private const double SERVER_TIME_NOT_SET = -1;
	#endregion
	
	#region Variables for Liner Position-Prediction Approach

	// Interval for position updates
	private TimeKeeper2 PositionReportInterval;

	// Game Time when the state is received
	private double currentGameTimeDifference;
    #endregion

    #region Variables for Reliable Data-Synchronization
	
	// SInterpolation Variables
	private double currentInterpolationTime;
	
	/// <summary>
	/// These fields hold the last values read from the serialization stream and are used only to
	/// build the Move state.
	/// </summary>
	private float receivedPlayerX;
	private float receivedPlayerY;
	private float receivedRotationZ;
	private Vector2 receivedVelocity;

	/// <summary>
	/// lastSentPosition and lastUpdateTime hold the x position and local Time.time of the last
	/// position report, and SendPositionUpdate throttles against them. Both start at 0, so the
	/// first report goes out once x passes 0.5 or Time.time passes 1 second.
	/// </summary>
	private float lastSentPosition;
	private float lastUpdateTime;
    #endregion

	/// <summary>
	/// Counts every state passed through ApplyState.
	/// </summary>
	private int TotalStatesProcessed = 0;
	private int StatesDirectlyPositioned = 0;
	private int StatesDirectlyPositionedClose = 0;

	/// <summary>
	/// This is Photon's synchronized server time, the same clock as PhotonMessageInfo.timestamp, so
	/// buffered state times and the interpolation time can be compared directly.
	/// </summary>
	protected double CurrentGameTime 
    {
		get { return PhotonNetwork.time; }
	}

    #region Monobehavior Functions
	private void Awake() {
		if (GameManager.IsNetworkGame) {
			DoRealtimeSynchronization = true;
			ObservedTransform = Controller.gameObject.transform;

            GameManager.RegisterNetworkMessage(this);
			
			if (DoRealtimeSynchronization) {
                // Servers don't spam clients regularly unless it's significant change
				photonView.observed = this;
				// With synchronization off, Photon does not stream this view on its own; positions
				// reach the server through SendPositionUpdate instead.
				photonView.synchronization = ViewSynchronization.Off;

                // For the liner position-prediction approach, the game defines its position synchronization interval
				PositionReportInterval = new TimeKeeper2(1.0F/3.0F); // 3 times per second
			} else {
                // don't use built-in reporting for the position
				photonView.synchronization = ViewSynchronization.Off;
			}
			
			if (Controller == null) {
				Debug.LogError("[PlayerMovementMotor] Controller object is not bounded!!");
			}

			// Bind Special Message Listener
            if (photonView.isMine) {
                // Register the effect event, when the effect is add to the player
                Controller.PlayerEffect += PlayerEffectHandler;
                // On the owning client, controller events are forwarded to the network. Each
                // subscription here has a matching removal in OnDestroy, and the two lists must
                // stay in step.
                Controller.PlayerPassiveProps += PlayerPassiveProps;
				Controller.ReleasePropsAction += PlayerReleasePropsActionHandler;
				Controller.EffectAction += PlayerEffectActionHandler;
				Controller.PlayerReleaseProps += PlayerReleasePropsHandler;
                Controller.PlayerUseSpecialSkill += PlayerUseSpecialSkill;
                Controller.CharacterController.CharacterJumpEvent += PlayerJumpHandler;
            } else {
                // On a remote copy, an effect about to hit this copy is forwarded to the real
                // owner, which applies it in PlayerReceivePropsEffect.
                Controller.PlayerBeforePropsEffect += PlayerBeforePropsEffect;
            }

			// Bind Network State Message Handler
			Buffer = new PlayerStateBuffer();
		}
	}

    private void OnDestroy() {
		if (GameManager.IsNetworkGame) {
            GameManager.UnregisterNetworkMessage(this);
            
			// This branch checks photonView.isMine again to decide which set of handlers Awake
			// added.
			if (photonView.isMine) {
				Controller.PlayerEffect -= PlayerEffectHandler;
                Controller.PlayerPassiveProps -= PlayerPassiveProps;
                Controller.ReleasePropsAction -= PlayerReleasePropsActionHandler;
                Controller.EffectAction -= PlayerEffectActionHandler;
                Controller.PlayerReleaseProps -= PlayerReleasePropsHandler;
                Controller.PlayerUseSpecialSkill -= PlayerUseSpecialSkill;
                Controller.CharacterController.CharacterJumpEvent -= PlayerJumpHandler;
            } else {
                Controller.PlayerBeforePropsEffect -= PlayerBeforePropsEffect;
            }
        }
    }

	private void Update() {
		// Buffer is null outside network games, so this returns every frame in offline play.
		if (Buffer == null) {
			return;
		}

		// Current Interpolation Time is always the Buffer Time (seconds) slower
		currentInterpolationTime = CurrentGameTime - NetworkSettings.INTERPOLATION_BACK_TIME;

		// Find the oldest state from buffer
		PlayerState state = Buffer.GetStateAtTime(currentInterpolationTime);

		// This is used for both Liner Position-Prediction and Reliable Data-Synchronization Approach
		if (!photonView.isMine) {
			// Do not apply the unusable states
			if (state != null) {
				// The lookup time trails network time by INTERPOLATION_BACK_TIME; for example, at
				// 12.50 with a back time of 0.1 it is 12.40. Whatever state the buffer returns for
				// that time is applied, and ApplyState hands it back to the pool.
				ApplyState(state);
			}
			
		} else if (Controller.IsUpdating) {
			// Just trigger the data synchronization here so we don't need a coroutine
			if (PositionReportInterval.ShouldExecute) {
				// Owner side, only while the controller is updating. The timer is reset after
				// every attempt, even when SendPositionUpdate's own checks decide not to send.
				SendPositionUpdate();
				PositionReportInterval.Reset();
			}
		}
	}
	#endregion

	/// <summary>
	/// This skips the interval timer but still goes through SendPositionUpdate's distance and time
	/// checks.
	/// </summary>
	public void TriggerPositionReport() {
		SendPositionUpdate();
	}

	#region Event Handlers
    /// <summary>
    /// Sends operation 115 with the release point's x and y (keys 0 and 1) and the prop type as an
    /// int (key 2). It goes reliably on channel 0 with the encrypt flag set.
    /// </summary>
    protected void PlayerReleasePropsActionHandler(PropsType type, Vector3 position) {
        playerFirePropsParameters.Clear();
        playerFirePropsParameters.Add((byte)0, position.x);
        playerFirePropsParameters.Add((byte)1, position.y);
        playerFirePropsParameters.Add((byte)2, (int)type);

        PhotonNetwork.networkingPeer.OpCustom((byte)115, playerFirePropsParameters, true, (byte)0, true);
    }

	/// <summary>
	/// The effect is reported to the server only when another player caused it. Position comes from
	/// this object's transform, and the effect and prop types are narrowed to bytes.
	/// </summary>
	protected void PlayerEffectActionHandler(PlayerEffectType type, PropsType props, float effectTime, PlayerController sourcePlayer) {
        // Only send the position state when the player has given the effect
		if (sourcePlayer != null) {
	        playerEffectParameters.Clear();
	        playerEffectParameters.Add((byte)0, transform.position.x);
	        playerEffectParameters.Add((byte)1, transform.position.y);
	        playerEffectParameters.Add((byte)2, (byte)type);
	        playerEffectParameters.Add((byte)3, (byte)props);
	        playerEffectParameters.Add((byte)5, sourcePlayer.Player.Id);
	
	        PhotonNetwork.networkingPeer.OpCustom((byte)118, playerEffectParameters, true, (byte)0, true);
		}
    }

    protected void PlayerEventHandler(PlayerEventType eventType) {
    }

    // 向其他玩家广播道具效果
    protected void PlayerPassiveProps(PropsType type, int platformId) {
		// The prop is announced twice: as an RPC to the other clients with the sender's pose and
		// platformId, and as operation 116 to the server with only the prop type.
		SendPassiveProps(type, platformId);

        playerPassivePropsParameters.Clear();
        playerPassivePropsParameters.Add((byte)2, (int)type);
        
        PhotonNetwork.networkingPeer.OpCustom((byte)116, playerPassivePropsParameters, true, (byte)0, true);
    }

    // 向其他玩家广播道具效果
    protected void PlayerEffectHandler(PlayerEffectType type, float effectiveTime) {
		// The current EffectiveProps and effect source are read from the controller when the
		// message is sent, not when the effect began.
		SendEffect(type, effectiveTime);
    }
    
    protected void PlayerJumpHandler(float x, float y, Vector2 velocity, bool doubleJump) {
		SendJumpEvent(x, y, velocity, doubleJump);
	}

    // The event is triggered on the player when either one of our props or our effect(negative props) have affect other players
    public void PlayerBeforePropsEffect(IPlayerEffect effect, PropsType propsType, PlayerController sourcePlayer) {
        // The RPC targets photonView.owner, so only the owning client applies the effect. An empty
        // string stands for "no source player" and matches the IsNullOrEmpty check in
        // PlayerReceivePropsEffect.
        photonView.RPC("PlayerReceivePropsEffect",
            photonView.owner, effect.Type, effect.FinalEffectiveTime,
            propsType,
            sourcePlayer == null ? string.Empty : sourcePlayer.Id,
            effect.IsMultiplayerEffect);
    }

    public void PlayerReleasePropsHandler(PropsType type, Vector3 position, PlayerController target) {
		// The sender's pose and velocity go along with the release, and an empty string means no
		// target, which ApplyReleasePropsState treats as an untargeted release.
		photonView.RPC("RPCPlayerReleasePropsHandler",
			PhotonTargets.Others,
			ObservedTransform.position.x,
			ObservedTransform.position.y,
			ObservedTransform.rotation.eulerAngles.z,
			Controller.Velocity,

			type,
			position,
			target == null ? string.Empty : target.Id);
    }

    public void PlayerUseSpecialSkill() {
        photonView.RPC("RPCPlayerUseSpecialSkill",
            PhotonTargets.Others,
            ObservedTransform.position.x,
            ObservedTransform.position.y,
            ObservedTransform.rotation.eulerAngles.z,
            Controller.Velocity);
    }
    #endregion

    #region Send Network Event
    private void SendJumpEvent(float x, float y, Vector2 velocity, bool doubleJump) {
		// The jump RPC carries no rotation; the receiver fills it in from its own transform.
		photonView.RPC("RPCJumpEvent", PhotonTargets.Others, x, y, velocity, doubleJump);
	}

	private void SendEffect(PlayerEffectType type, float effectiveTime) {
		// The argument order must match RPCEffect's parameters: x, y, rotation z, velocity, effect
		// type, time, props, source id.
		photonView.RPC("RPCEffect", PhotonTargets.Others,
            ObservedTransform.position.x,
            ObservedTransform.position.y,
            ObservedTransform.rotation.eulerAngles.z,
            Controller.Velocity,
			type, effectiveTime,
			Controller.EffectiveProps,
			Controller.CurrentEffectSourcePlayer == null ? string.Empty : Controller.CurrentEffectSourcePlayer.Id);
    }
	private void SendPassiveProps(PropsType props, int platformId) {
		// The argument order must match RPCPassiveProps: x, y, rotation z, velocity, prop type as
		// int, platform id.
		photonView.RPC("RPCPassiveProps", PhotonTargets.Others,
			ObservedTransform.position.x,
			ObservedTransform.position.y,
			ObservedTransform.rotation.eulerAngles.z,
			Controller.Velocity,
			(int)props, platformId);
    }
    #endregion
    #region Photon View Serialization for Liner Position-Prediction
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
            if (Controller.IsUpdating) {
				// These four values are written in a fixed order (x, y, rotation z, velocity), and
				// the reading branch must cast them back in the same order and types.
				stream.SendNext(ObservedTransform.position.x);
				stream.SendNext(ObservedTransform.position.y);
				stream.SendNext(ObservedTransform.rotation.eulerAngles.z);
				stream.SendNext(Controller.Velocity);
			}
		} else {
			receivedPlayerX = (float)stream.ReceiveNext();
			receivedPlayerY = (float)stream.ReceiveNext();
			receivedRotationZ = (float)stream.ReceiveNext();
			receivedVelocity = (Vector2)stream.ReceiveNext();
			// The sender's timestamp on the Photon server clock becomes the state's time, which
			// places it on the same timeline as CurrentGameTime.
			receivedPlayerTime = info.timestamp;

			AddMoveState(receivedPlayerX, receivedPlayerY, receivedRotationZ, receivedVelocity, receivedPlayerTime);
		}
	}

	private void SendPositionUpdate() {
        if (Controller.IsUpdating) {
			// A report is sent after the finish line, when x has grown by more than 0.5 since the
			// last report, or when more than 1 second has passed. For example, with the last
			// report at x 10.0 and t 4.0, x 10.4 at t 4.3 sends nothing, while x 10.6 at t 4.6
			// sends. The x difference is signed, so moving backwards counts only toward the time
			// rule.
			if (Controller.HasPassedFinishingLine || ((ObservedTransform.position.x - lastSentPosition) > NetworkSettings.MinimumPlayerPositionUpdate) || ((Time.time - lastUpdateTime) > 1f)) {
				posUpdateParameters.Clear();
				posUpdateParameters.Add((byte)0, ObservedTransform.position.x);
				posUpdateParameters.Add((byte)1, Time.time);

				// Once the player is past the finish line, reports go reliably on channel 0;
				// before that they go unreliably on channel 1.
				bool reliable = Controller.HasPassedFinishingLine;
				PhotonNetwork.networkingPeer.OpCustom((byte)101, posUpdateParameters, reliable, reliable ? (byte)0 : (byte)1, true);

				lastSentPosition = ObservedTransform.position.x;
				lastUpdateTime = Time.time;
			}
		}
	}
    #endregion

    #region How to Apply State for Differenet Action
    /// <summary>
    /// Position and rotation stay at zero and identity unless the state is critical. Only non-Move
    /// actions with a set position write the transform, so Move states never snap it here.
    /// </summary>
    private void ApplyState(PlayerState state) {
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		Vector2 orgVelocity = Vector2.zero;
		
		// only change position and rotation when we don't get a net wrong position
		if (state.IsPositionSet) {
			
			// 记录数据
			if (state.IsCritical) {
				pos = state.Position;
				rot = Quaternion.Euler(state.Rotation);
			}
			
			if (state.Action != PlayerAction.Move) {
			    ObservedTransform.position = pos;
			    ObservedTransform.rotation = rot;
			}
		}
		
		TotalStatesProcessed++;
		
		if (state.IsVelocitySet && state.IsCritical) {
			// Velocity is copied only when the state both has it set and is critical.
			Controller.Velocity = state.Velocity;
		}
		
		// Action handling
		switch (state.Action) {
		case PlayerAction.Move:
			CheckValid(pos, rot, orgVelocity);
			break;
		// Jump2 and DoubleJump2 replay the jump through DoJump, which is told whether it is the
		// second jump.
		case PlayerAction.Jump2:
			ApplyJumpState(state);
            break;
        case PlayerAction.DoubleJump2:
            ApplyDoubleJumpState(state);
			break;
		case PlayerAction.Effect:
			ApplyEffectState(state);
			break;
		case PlayerAction.PassiveProps:
			ApplyPassivePropsState(state);
			break;
		case PlayerAction.ReleaseProps:
			ApplyReleasePropsState(state);
			break;
        case PlayerAction.SpecialSkill:
            ApplySpecialSkillState(state);
            break;
		}
		
		// after apply the state, report back to buffer so it can handover the state to pool
		Buffer.ReturnToPool(state);
	}
	
	private void CheckValid(Vector3 _newpos, Quaternion _newQuaternion, Vector2 _orgVelocity) {
	}
	
	private void ApplyJumpState(PlayerState state) {
        Controller.CharacterController.DoJump(false);
	}

    private void ApplyDoubleJumpState(PlayerState state) {
        Controller.CharacterController.DoJump(true);
    }

    private void ApplyEffectState(PlayerState state) {
        Controller.ApplyEffectDirectly(state.Effect, state.EffectTime, state.Props, state.SourcePlayerId);
	}
	
	private void ApplyPassivePropsState(PlayerState state) {
		Controller.ApplyPassiveProps(state.Props, state.PlatformId);
	}

	private void ApplyReleasePropsState(PlayerState state) {
        PlayerController target = null;
		// With no target id, the prop is released with a null target. When an id is given but no
		// such player is found, the whole release is dropped.
		if(state.IsTargetPlayerIdSet && !string.IsNullOrEmpty(state.TargetPlayerId)) {
			target = Controller.GameManager.GetPlayerById(state.TargetPlayerId);
	        if(target == null) {
	            return;
	        }
		}

		Controller.ReleasePropsAt(state.Props, state.TargetPosition, null, target);
	}

    private void ApplySpecialSkillState(PlayerState state) {
        Controller.DoSpecialSkillIntenal();
    }
	#endregion
	
    #region RPC Functions
    // RPC functions run on remote instance
    [RPC]
	private void RPCJumpEvent(float x, float y, Vector2 velocity, bool doubleJump, PhotonMessageInfo info) {
        // The rotation is taken from this copy's current transform because the jump RPC does not
        // carry one.
        if (doubleJump) {
            AddDoubleJumpState(x, y, ObservedTransform.rotation.eulerAngles.z, velocity, info.timestamp);
        } else {
            AddJumpState(x, y, ObservedTransform.rotation.eulerAngles.z, velocity, info.timestamp);
        }
	}

	[RPC]
	private void RPCEffect(float x, float y, float rotationZ, Vector2 velocity, int type, float effectiveTime, int props, string playerId, PhotonMessageInfo info) {
		// Enum values arrive as ints and are cast back before the state is built.
		AddEffectState(x, y, rotationZ, velocity, info.timestamp, (PlayerEffectType)type, effectiveTime, (PropsType)props, playerId);
	}
	
	[RPC]
	private void RPCPassiveProps(float x, float y, float rotationZ, Vector2 velocity, int props, int platformId, PhotonMessageInfo info) {
		AddPassivePropsState(x, y, rotationZ, velocity, info.timestamp, (PropsType)props, platformId);
	}
	
	[RPC]
	public void RPCPlayerReleasePropsHandler(float x, float y, float rotationZ, Vector2 velocity, int type, Vector3 position, string id, PhotonMessageInfo info) {
		AddReleasePropsState(x, y, rotationZ, velocity, info.timestamp, (PropsType)type, position, id);
	}

    // Receive the effect is applied by the other player or by props from other player
	// The effect here does not use PlayerState because it will affect the ways it sends the message back
    [RPC]
    public void PlayerReceivePropsEffect(int type, float effectiveTime, int propsType, string id, bool isMultiplayerEffect, PhotonMessageInfo info) {
        // The effect is applied at once instead of being buffered. An empty id means no source
        // player, and an id that matches no player drops the effect entirely.
        PlayerController sourcePlayer = null;
        if (!string.IsNullOrEmpty(id)) {
            sourcePlayer = Controller.GameManager.GetPlayerById(id);
            if (sourcePlayer == null) {
                return;
            }
        }

        Controller.AddEffectByProps(PlayerEffectFactory.Instance.BuildEffectFromType((PlayerEffectType)type, effectiveTime, (PropsType)propsType), (PropsType)propsType, sourcePlayer, isMultiplayerEffect);
    }

    [RPC]
    public void RPCPlayerUseSpecialSkill(float x, float y, float rotationZ, Vector2 velocity, PhotonMessageInfo info) {
        AddSpecialSkillState(x, y, rotationZ, velocity, info.timestamp);
    }

    #endregion

    #region Add Player State
    // 记录各种Action的State用于同步
    private void AddJumpState(float x, float y, float rotationZ, Vector2 velocity, double gameTime) {
		// Each Add method builds a base state with GetBasicState, fills in its action-specific
		// fields, and only then adds it to the buffer.
		PlayerState state = GetBasicState(x, y, velocity, rotationZ, gameTime, PlayerAction.Jump2);
		Buffer.Add(state);
	}

    private void AddDoubleJumpState(float x, float y, float rotationZ, Vector2 velocity, double gameTime) {
        PlayerState state = GetBasicState(x, y, velocity, rotationZ, gameTime, PlayerAction.DoubleJump2);
        Buffer.Add(state);
    }

	private void AddEffectState(float x, float y, float rotationZ, Vector2 velocity, double gameTime, PlayerEffectType effect, float effectiveTime, PropsType props, string playerId) {
		PlayerState state = GetBasicState(x, y, velocity, rotationZ, gameTime, PlayerAction.Effect);
		state.Effect = effect;
		state.EffectTime = effectiveTime;
		state.Props = props;
		state.SourcePlayerId = playerId;
		
		Buffer.Add(state);
	}
	
	private void AddPassivePropsState(float x, float y, float rotationZ, Vector2 velocity, double gameTime, PropsType props, int platformId) {
		PlayerState state = GetBasicState(x, y, velocity, rotationZ, gameTime, PlayerAction.PassiveProps);
		state.Props = props;
		state.PlatformId = platformId;
		
		Buffer.Add(state);
	}

	private void AddMoveState(float x, float y, float rotationZ, Vector2 velocity, double gameTime) {
		PlayerState state = GetBasicState(x, y, velocity, rotationZ, gameTime, PlayerAction.Move);
        Buffer.Add(state);
	}

	private void AddReleasePropsState(float x, float y, float rotationZ, Vector2 velocity, double gameTime, PropsType type, Vector3 position, string id) {
		PlayerState state = GetBasicState(x, y, velocity, rotationZ, gameTime, PlayerAction.ReleaseProps);
		state.Props = type;
		state.TargetPosition = position;
		state.TargetPlayerId = id;
		
		Buffer.Add(state);
	}

    private void AddSpecialSkillState(float x, float y, float rotationZ, Vector2 velocity, double gameTime) {
        PlayerState state = GetBasicState(x, y, velocity, rotationZ, gameTime, PlayerAction.SpecialSkill);
        Buffer.Add(state);
    }

    private PlayerState GetBasicState(float x, float y, Vector2 velocity, float rotationZ, double time, PlayerAction action) {
		// The state comes from the buffer's pool. Only x and y are sent, so z comes from the local
		// transform, and the rotation keeps only its z angle.
		PlayerState state = Buffer.GetNewState();
		state.Velocity = velocity;
		state.Position = new Vector3(x, y, ObservedTransform.position.z); // z 不需要赋值，使用本地的数值即可
		state.Rotation = new Vector3(0, 0, rotationZ);
		state.Time = time;
		state.Action = action;
		
		return state;
	}
	#endregion
}
