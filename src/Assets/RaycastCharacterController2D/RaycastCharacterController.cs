using UnityEngine;

/// <summary>
/// The main character controller class. It handles collsions and movement. 
/// </summary>
public class RaycastCharacterController : MonoBehaviour
{
	/// <summary>
	/// The raycast collider at the feet.
	/// </summary>
	public RaycastCollider[] feetColliders;
	
	/// <summary>
	/// The raycast collider at the head.
	/// </summary>
	public RaycastCollider[] headColliders;

	/// <summary>
	/// The raycast colliders at the sides.
	/// </summary>
	public RaycastCollider[] sides;

	/// <summary>
	/// The movement details.
	/// </summary>
	public MovementDetails movement;

	/// <summary>
	/// The jump details.
	/// </summary>
	public JumpDetails jump;

	/// <summary>
	/// The wall jumping details.
	/// </summary>
	public WallDetails wall;

	/// <summary>
	/// The slope details.
	/// </summary>
	public SlopeDetails slopes;

	/// <summary>
	/// The climbing details.
	/// </summary>
	public ClimbDetails climbing;

	/// <summary>
	/// The ledge hanging details.
	/// </summary>
	public LedgeDetails ledgeHanging;

	/// <summary>
	/// The crouch details.
	/// </summary>
	public CrouchDetails crouch;
	
	/// <summary>
	/// The swimming details.
	/// </summary>
	public SwimDetails swimming;
	
	/// <summary>
	/// If this bool is set to false, this controller will be locked and not calculate any movement or animations.
	/// This is mainly a way to turn off the controller for pausing the game etc.
	/// </summary>
	public bool controllerActive = true;

	/// <summary>
	/// The type of stun that happens when stunned.
	/// </summary>
	public StunType stun;
	
	/// <summary>
	///	The type of background the controller will collide against (usually ground etc.) 
	/// </summary>
	public int backgroundLayer;
	
	/// <summary>
	/// A layer for collisions that can be passed through when moving upwards.
	/// </summary>
	public int passThroughLayer;
	
	/// <summary>
	/// The layer used for climable objecs.
	/// </summary>
	public int climableLayer;

	/// <summary>
	/// The character's current platform parent.
	/// You can use this to add things like platform arguments etc.
	/// </summary>
	private Platform myParent;
	
	/// <summary>
	/// The transform of this game object. (Used so that you don't need do call GetComponent every Update/FixedUpdate call).
	/// </summary>
	private new Transform transform;
	
	/// <summary>
	/// The look ahead distance for ground checking.
	/// </summary>
	public float groundedLookAhead = 0.25f;
	
	/// <summary>
	/// If this bool is set to true, the character controller send animation events every frame, regardless
	/// of if the animations eventually played changes.
	/// </summary>
	public bool sendAnimationEventsEachFrame;
	
	/// <summary>
	/// If the speed of the character is below this value, the idle animation is played instead.
	/// </summary>
	public float maxSpeedForIdle = 0.1f;
	
	/// <summary>
	/// The input of the character controller. Indicates which direction the character wants to move and if jumping is active.
	/// You should not need to set values to this, instead you should inherit from RaycastCharacterInput and replace
	/// the default one with your own input class.
	/// </summary>
	public RaycastCharacterInput characterInput;
	
	/// <summary>
	/// A helper class used for determine directions for the character. This may be replaced with
	/// other methods in the future.
	/// </summary>
	public DirectionChecker directionChecker;

	/// <summary>
	/// Time that passes every frame. Can have a maximum value to avoid large values where 
	/// timescale is increased.
	/// </summary>
	protected float frameTime;
	/// <summary>
	/// The maximum frame time that the movement calculations can use. Larger frame times are clamped to this value.
	/// </summary>
	public static float maxFrameTime = 0.033f;

	/// <summary>
	/// The actual velocity of the character.
	/// </summary>
	private Vector3 velocity;
	
	/// <summary>
	/// How many jumps the character has done (for double jumps). 
	/// </summary>
	private int jumpCount;

	/// <summary>
	/// Saved value for how long the jump has been held.
	/// </summary>
	private float jumpHeldTimer;

	/// <summary>
	/// A virtual timer for jump input. Used to make simulte when the raw input from the user 
	/// would be reset within FixedUpdate loops. Also used for jump delays.
	/// </summary>
	private float jumpButtonTimer;

	/// <summary>
	/// A timer used for deciding how long the character may use in falling
	/// until no jump from the ground is allowed.
	/// </summary>
	private float fallingTime;

	/// <summary>
	/// The current drag of the character controller.
	/// This can be interpreted as friction against surfaces.
	/// </summary>
	private float currentDrag;
	
	/// <summary>
	/// Did the character started climbing from the ground on top of a ladder or a similar object.
	/// </summary>
	private bool startedClimbing;

	/// <summary>
	/// A timer used for controlling the collisions against pass through terrain.
	/// </summary>
	private float fallThroughTimer;

	/// <summary>
	/// A delegate for registering external event.
	/// </summary>
	private CharacterControllerEventDelegate characterAnimationEvent;
	
	/// <summary>
	/// Register a function to this event to listen character animations events.
	/// </summary>
	/// <value>The character animation event.</value>
	public event CharacterControllerEventDelegate CharacterAnimationEvent
	{
		add
		{
			// The delegate is combined under a lock on this object.
			lock (this)
			{
				characterAnimationEvent += value;
			}
		}
		remove
		{
			lock (this)
			{
				characterAnimationEvent -= value;
			}
		}
	}
	
	// Actions for events. Players ~can~ register to these events freely.
	public delegate void CharacterControllerEventDelegate(CharacterState state, CharacterState previousState);

	/// <summary>
	/// Is the character considered to be wall holding. A subset of cases where the state is 'WallSliding'.
	/// </summary>
	public bool IsWallHolding
	{
		get
		{
			return isWallHolding;
		}
	}
	
	/// <summary>
	/// Is the character sliding against a wall.
	/// </summary>
	public bool IsWallSliding
	{
		get
		{
			return isWallSliding;
		}
	}
	
	/// <summary>
	/// Is the character currently stunned.
	/// </summary>
	public bool IsStun
	{
		get { return stunTimer > 0; }
	}
	
	/// <summary>
	/// Set the friction between character and the ground (this can eventually be interpreted as something else also).
	/// </summary>
	/// <param name="drag">Drag.</param>
	public void SetDrag(float drag)
	{
		currentDrag = drag;
	}
	
	private bool isWallHolding;
	private bool isWallSliding;
	private RC_Direction wallSlideDirection;
	private float oppositeDirectionTimer;
	
	private bool hasPressedDirectionForWallJump;
	private bool hasPressedJumpForWallJump;
	private bool isClimbingUpOrDown;

	private bool isLedgeHanging;
	private LedgeHangingState ledgeHangState;
	private float ledgeHangTimer;
	private Vector3 ledgeHangOriginalPosition;
	private Vector3 ledgeHangGoalPosition;
	private RC_Direction ledgeHangDirection;

	private bool isCrouching;
	private bool isCrouchSliding;
	private float crouchSlideDrag;
	
	/// <summary>
	/// Is the character currently climbing up or down
	/// </summary>
	/// <value><c>true</c> if character is climbing up or down; otherwise, <c>false</c>.</value>
	public bool IsClimbingUpOrDown
	{
		get
		{
			return isClimbingUpOrDown;
		}
	}
	
	/// <summary>
	/// The character's velocity.
	/// </summary>
	/// <value>The velocity.</value>
	public Vector2 Velocity
	{
		get
		{
			return velocity;
		}
		
		set
		{
			velocity = value;
		}
	}

	/// <summary>
	/// The duration left for stun (time remaining when stun runs out).
	/// </summary>
	protected float stunTimer;

	/// <summary>
	/// Gets if the character started climbing movement.
	/// This is always true when the character starts from ground or a similar platform
	/// to start climing upwards (for example on a ladder).
	/// </summary>
	/// <value><c>true</c> if started climbing; otherwise, <c>false</c>.</value>
	public bool StartedClimbing
	{
		get
		{
			return startedClimbing;
		}
	}

	/// <summary>
	/// Dismount the specified ladder.
	/// Does the same as 'Unparent'.
	/// </summary>
	/// <param name="ladder">Ladder.</param>
	public void Dismount(Ladder ladder)
	{
		Unparent();
		// This remembers which ladder was left so autoStick will not grab it again.
		dismounting = ladder.control;
		startedClimbing = false;
	}

	/// <summary>
	/// Unparent the character from the provided platform (if the char is on top/parent of it to begin with).
	/// </summary>
	/// <returns>The true if the character is child of the provided platform, otherwise false.</returns>
	/// <param name="platform">Platform.</param>
	public bool Unparent(Platform platform)
	{
		// This only detaches from the given platform. Any other parent stays.
		if (myParent == platform)
		{
			myParent = null;
			transform.parent = null;
			return true;
		}
		else
		{
			return false;
		}
	}


	private CharacterState state;
	private CharacterState potentialState;
	private CharacterState previousState;
	private bool characterStateForced;
	private LadderControl dismounting;

	/// <summary>
	/// Gets the state of the character (for example 'Running' or 'Idle').
	/// </summary>
	/// <value>The state.</value>
	public CharacterState State
	{
		get
		{
			return state;
		}
		private set
		{
			// Candidates only raise potentialState, so within one frame the state with the larger
			// CharacterState value wins, whatever the call order. Nothing is taken while a forced
			// state is set.
			if (!characterStateForced && value > potentialState)
			{
				potentialState = value;
			}
		}
	}

	/// <summary>
	/// This can be used to force the character's state.
	/// </summary>
	/// <param name="state">State.</param>
	public void ForceSetCharacterState(CharacterState state)
	{
		// This bypasses the priority rule and blocks later State assignments until UpdateAnimation
		// clears the flag, so a forced state lasts a single LateUpdate.
		potentialState = state;
		characterStateForced = true;
	}
	
	/// <summary>
	/// Determines whether this character is grounded at all (including climable objects etc.).
	/// </summary>
	/// <returns><c>true</c> if this character is grounded; otherwise, <c>false</c>.</returns>
	/// <param name="offset">Offset (how close the character needs to be to the ground).</param>
	public bool IsGrounded(float offset, bool includeClimables = true)
	{
		foreach (RaycastCollider feet in feetColliders)
		{
			// Each layer number becomes one bit. Climbables are optional so the animation check
			// can ignore them.
			if ( feet.IsColliding( (1 << backgroundLayer | 1 << passThroughLayer | (includeClimables ? 1 << climableLayer : 0)) , offset))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Which platform the character is currently standing on.
	/// </summary>
	/// <value>My parent.</value>
	public Platform MyParent
	{
		get
		{
			return myParent; 
		}
	}

	/// <summary>
	/// The amount the character is pass through falling (ignoring collisions with passThroughLayer).
	/// </summary>
	/// <value>The fall through timer.</value>
	public float FallThroughTimer
	{
		get
		{
			return fallThroughTimer;
		}
		set
		{
			fallThroughTimer = value;
		}
	}
	
	/// <summary>
	/// Gets the current direction of the character (-1 if facing left, 1 if facing right.
	/// </summary>
	/// <value>The current direction.</value>
	public int CurrentDirection
	{
		get
		{
			// The direction checker, when present, takes precedence over input and velocity.
			if (directionChecker != null)
			{
				return directionChecker.CurrentDirection;
			}
			else
			{
				if (isLedgeHanging)
				{
					if (ledgeHangDirection == RC_Direction.RIGHT)
					{
						return 1;
					}
					else if (ledgeHangDirection == RC_Direction.LEFT)
					{
						return -1;
					}
				}
				
				// didn't use character speed because it can fluctuate between 0 and some value when the controller tries to calculate the ground.
				if (characterInput.x > 0)
				{
					return 1;
				}
				else if (characterInput.x < 0)
				{
					return -1;
				}
				if (velocity.x > 0)
				{
					return 1;
				}
				else if (velocity.x < 0)
				{
					return -1;
				}
				
			}
			return 0; // the character has no direction (the character has not faced to either direction only)
		}
	}

	/// <summary>
	/// Gets the frame time.
	/// Can be interpreted as the amount of seconds before the last
	/// movement call.
	/// </summary>
	/// <value>The frame time.</value>
	public static float FrameTime
	{
		get
		{
			// The clamp trades speed for stability. At 10 fps a deltaTime of 0.1 becomes 0.033, so
			// the character moves slower instead of skipping past colliders.
			return Mathf.Min(Time.deltaTime, RaycastCharacterController.maxFrameTime);
		}
	}

	private int groundedFeet;
	
	/// <summary>
	/// Gets the grounded feet count.
	/// </summary>
	/// <value>The grounded feet count.</value>
	public int GroundedFeetCount
	{
		get
		{
			return groundedFeet;
		}
	}

	/// <summary>
	/// Switches the colliders with the character's sprite flip.
	/// This changes the collider offsets etc.
	/// </summary>
	public void SwitchColliders()
	{
		foreach (RaycastCollider headCollider in headColliders)
		{
			// Flipping mirrors every ray offset on x.
			headCollider.offset = new Vector3(
				headCollider.offset.x * -1,
				headCollider.offset.y,
				headCollider.offset.z);
		}
		
		foreach (RaycastCollider feetCollider in feetColliders)
		{
			feetCollider.offset = new Vector3(
				feetCollider.offset.x * -1,
				feetCollider.offset.y,
				feetCollider.offset.z);
		}
		
		foreach (RaycastCollider sideCollider in sides)
		{
			sideCollider.offset = new Vector3(
				sideCollider.offset.x * -1,
				sideCollider.offset.y,
				sideCollider.offset.z);

			if (sideCollider.direction == RC_Direction.LEFT)
			{
				sideCollider.direction = RC_Direction.RIGHT;
			}
			else if (sideCollider.direction == RC_Direction.RIGHT)
			{
				sideCollider.direction = RC_Direction.LEFT;
			}
		}

		// swap collider orders
		RaycastCollider temp = highestSideColliders[0];
		highestSideColliders[0] = highestSideColliders[1];
		highestSideColliders[1] = temp;
		if (ledgeHanging.canLedgeHang)
		{
			ledgeHanging.hangOffset = new Vector3(ledgeHanging.hangOffset.x * -1, ledgeHanging.hangOffset.y, 0);
		}
	}

	/// <summary>
	/// Stun the character by the provided time.
	/// </summary>
	/// <param name="stunTime">Stun time.</param>
	public void Stun(float stunTime)
	{
		// A stun cancels ledge hanging.
		stunTimer = stunTime;
		isLedgeHanging = false;
	}

	/// <summary>
	/// Is the character currently ledge hanging.
	/// </summary>
	/// <value>Ledge hanging.</value>
	public bool IsLedgeHanging
	{
		get
		{
			return isLedgeHanging;
		}
	}

	/// <summary>
	/// If the character is ledge hanging, in which direction (RIGHT OR LEFT).
	/// </summary>
	/// <value>The ledge hang direction.</value>
	public RC_Direction LedgeHangDirection
	{
		get
		{
			return ledgeHangDirection;
		}
	}

	/// <summary>
	/// Is the character currently swimming.
	/// </summary>
	public bool IsSwimming
	{
		get;
		set;
	}

	void Awake()
	{
		// The transform is cached once, and base.transform is needed because the field hides the
		// inherited property.
		transform = base.transform;
		velocity = Vector3.zero;
		currentDrag = movement.drag;
		
		if (feetColliders != null)
		{
			foreach (RaycastCollider rayCast in feetColliders)
			{
				// Rays with no transform of their own are measured from this object.
				if (rayCast.transform == null)
				{
					rayCast.transform = base.transform;
				}
			}
		}
		
		if (headColliders != null)
		{
			foreach (RaycastCollider rayCast in headColliders)
			{
				if (rayCast.transform == null)
				{
					rayCast.transform = base.transform;
				}
			}
		}

		UpdateSideColliders();
	}
	
	public void UpdateSideColliders()
	{
		if (sides != null)
		{
			// -9999 is a floor that any real offset exceeds. Slot 0 holds the highest right-facing
			// ray and slot 1 the highest left-facing one, and a slot stays null if no ray faces
			// that way.
			float[] heights = new float[] {-9999f, -9999f};

			highestSideColliders = new RaycastCollider[2];

			foreach (RaycastCollider rayCast in sides)
			{
				if (rayCast.transform == null)
				{
					rayCast.transform = base.transform;
				}
				
				// finally determine which ones are the highest colliders (for ledge hanging)
				if (rayCast.direction == RC_Direction.RIGHT && rayCast.offset.y > heights[0])
				{
					highestSideColliders[0] = rayCast;
					
					heights[0] = rayCast.offset.y;
				}
				else if (rayCast.direction == RC_Direction.LEFT && rayCast.offset.y > heights[1])
				{
					highestSideColliders[1] = rayCast;
					
					heights[1] = rayCast.offset.y;
				}
			}
		}
	}
	
	/// <summary>
	/// Calculate all the values the controller uses and finally move the character.
	/// </summary>
	void LateUpdate()
	{
		// This is read once so every step in the frame uses the same clamped time.
		frameTime = FrameTime;

		if (controllerActive)
		{
			bool grounded = IsGrounded(groundedLookAhead);

			// check the time for falling
			if (grounded)
			{
				fallingTime = 0;
			}
			else
			{
				fallingTime += frameTime;
			}
			
			if (ledgeDropTimer > 0)
			{
				ledgeDropTimer -= frameTime;
			}
			
			// countdown of any active stun
			if (stunTimer > 0)
			{
				stunTimer -= frameTime;
				
				State = CharacterState.STUNNED;
			}
			
			// Ledge hanging and ladder-top climbing replace all normal movement, crouching and
			// direction updates.
			if (ledgeHanging.canLedgeHang && isLedgeHanging)
			{
				DoLedgeHang();
			}
			else if (climbing.allowClimbing && isLadderTopClimbing)
			{
				DoLadderTop();
			}
			else
			{
				if (crouch.canCrouch && stunTimer <= 0)
				{
					DoCrouch();
				}
				
				// With STOP_INPUT_AND_Y_MOVEMENT the X step still runs, but input is zeroed there,
				// so the character only slows down.
				if (stunTimer <= 0 || stun == StunType.NO_STUN || stun == StunType.STOP_INPUT_AND_Y_MOVEMENT)
				{
					MoveInXDirection(grounded);
				}
	
				if (!isLedgeHanging)
				{
					if (stunTimer <= 0 || stun == StunType.NO_STUN || stun == StunType.STOP_INPUT_AND_X_MOVEMENT)
					{
						MoveInYDirection(grounded);
					}
				}
				
				if (directionChecker != null)
				{
					directionChecker.UpdateDirection(this);
				}
			}

			// send character animation event if needed
			UpdateAnimation();
		}
	}
	#region Character state and animation events

	protected void UpdateAnimation()
	{
		// reset state and value
		characterStateForced = false;

		if (sendAnimationEventsEachFrame || (potentialState != state))
		{
			// NONE means no candidate was set this frame. The last state is kept and no event
			// fires.
			if (potentialState != CharacterState.NONE)
			{
				previousState = state;
				state = potentialState;
				
				if (characterAnimationEvent != null)
				{
					characterAnimationEvent(state, previousState);
				}
			}
		}
		
		// This resets to NONE so the next frame's candidates compete from the bottom again.
		potentialState = CharacterState.NONE;
	}

	#endregion

	#region Rays, Static Methods and True Movement

	/// <summary>
	/// Draw Gizmos of the colliders grounded checks.
	/// </summary>
	void OnDrawGizmos()
	{
		if (feetColliders != null)
		{
			foreach (RaycastCollider rayCast in feetColliders)
			{
				if (rayCast.transform == null)
				{
					rayCast.transform = base.transform;
				}
				rayCast.DrawRayCast();
			}
		}
		
		if (headColliders != null)
		{
			foreach (RaycastCollider rayCast in headColliders)
			{
				if (rayCast.transform == null)
				{
					rayCast.transform = base.transform;
				}
				rayCast.DrawRayCast();
			}
		}
		
		if (sides != null)
		{
			foreach (RaycastCollider rayCast in sides)
			{
				if (rayCast.transform == null)
				{
					rayCast.transform = base.transform;
				}
				
				rayCast.DrawRayCast();
			}
		}
	}

	/// <summary>
	/// Calculate the x-axis of the movement.
	/// </summary>
	protected void MoveInXDirection(bool grounded)
	{
		float horizontal = characterInput.x;
		
		if (stunTimer > 0)
		{
			horizontal = 0;
		}

		// no sliding and moving at the same time or the character sticks to walls if it's crouching
		if (isCrouching)
		{
			horizontal = 0;
		}

		// This is the fraction of speed kept this frame. Drag 10 at frameTime 0.02 keeps 0.8.
		// Later cases override earlier ones, so crouch sliding beats the air drag.
		float drag = 1 - currentDrag * frameTime;
		if (jumpCount > 0 || !grounded)
		{
			drag = 1 - jump.drag * frameTime;
		}
		if (isCrouchSliding)
		{
			drag = 1 - crouchSlideDrag * frameTime;
		}
		// lets not reverse the axis when drag over 1 (if it fluctuates)
		if (drag < 0)
		{
			drag = 0;
		}

		// option for opposite direction wall jumps
		if (wall.canWallJump && oppositeDirectionTimer > 0)
		{
			oppositeDirectionTimer -= frameTime;
			
			if (wallJumpDirection == RC_Direction.RIGHT)
			{
				// give some time for traveling on that direction before input is applied
				horizontal = -0.5f;
			}
			else if (wallJumpDirection == RC_Direction.LEFT)
			{
				// give some time for traveling on that direction before input is applied
				horizontal = 0.5f;
			}
		}
		if (horizontal != 0)
		{
			if (myParent == null || !myParent.overrideX)
			{
				if (grounded && IsSwimming && !swimming.canRun)
				{
					// no running on the ground while swimming, slow down as when stopping
					switch (movement.movementStyle)
					{
					case MovementStyle.PHYSICS_LIKE:
						velocity.x = velocity.x * drag;
						break;
					case MovementStyle.DIGITAL:
						velocity.x = 0;
						break;
					case MovementStyle.DIGITAL_WITH_SLIDE:
						velocity.x = velocity.x * drag;
						break;
					}
				}
				else
				{
					bool moving = false;
					// The walk branch applies in the air and with partial stick input. Full input
					// on the ground runs.
					if (jumpCount > 0 || !grounded || (horizontal > 0 && horizontal < 1) || (horizontal < 0 && horizontal > -1))
						moving = true;
					// With jumpAtRunSpeed, non-digital styles use the run limits while airborne.
					if (movement.movementStyle != MovementStyle.DIGITAL && movement.jumpAtRunSpeed)
					{
						if (jumpCount > 0 || !grounded)
						{
							moving = false;
						}
					}
					
					switch (movement.movementStyle)
					{
					case MovementStyle.PHYSICS_LIKE:
						
						// apply acceleration (testing for swimming)
						float newSpeed = velocity.x + frameTime * movement.acceleration * horizontal * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
	
						// climbing
						if (climbing.allowClimbing && startedClimbing)
						{
							velocity.x = newSpeed;
							if (velocity.x > climbing.horizontalSpeed)
							{
								velocity.x = climbing.horizontalSpeed;
							}
							if (velocity.x < -1 * climbing.horizontalSpeed)
							{
								velocity.x = -1 * climbing.horizontalSpeed;
							}
						}
						// walking
						else if (moving)
						{
							// moving over set walk speed, so release control back to the player... if new input was to 'brake'
							if ((velocity.x > movement.walkSpeed && horizontal >= 0) || (velocity.x < movement.walkSpeed * -1 && horizontal <= 0))
							{
								// keep some speed (there is drag etc.)
								velocity.x = velocity.x * drag;
								
								// limit the speed still so, that if player jumps... or there is additional forces over the speed
								if (velocity.x < movement.walkSpeed && horizontal >= 0)
								{
									velocity.x = movement.walkSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
								}
								else if (velocity.x > movement.walkSpeed * -1 && horizontal <= 0)
								{
									velocity.x = movement.walkSpeed * -1 * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
								}
							}
							else	// normal walk acceleration
							{
								// max speed for walking is walkSpeed (immidiately)
								velocity.x = newSpeed;
								if (velocity.x > movement.walkSpeed)
								{
									velocity.x = movement.walkSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
								}
								if (velocity.x < -1 * movement.walkSpeed)
								{
									velocity.x = -1 *  movement.walkSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
								}
							}
						}
						// running
						else
						{
							// if the speed was above the runSpeed and we are going over it still, just allow the 'breaking' of the character
							bool reverse = false;
							// A positive speed is capped at run speed only when this step
							// increased it. A negative speed is always capped.
							if (newSpeed > velocity.x)
							{
								reverse = true;
							}
							velocity.x = newSpeed;
							
							// limit the running speed (adjust by swimming etc.)
							if (reverse && velocity.x > movement.runSpeed)
							{
								velocity.x = movement.runSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
							}
							if (velocity.x < -1 * movement.runSpeed)
							{
								velocity.x = -1 * movement.runSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
							}
						}
						
						break;
					case MovementStyle.DIGITAL:
						if (climbing.allowClimbing && startedClimbing)
						{
							// The digital styles use only the sign of the input, so any nonzero
							// input gives the full speed.
							velocity.x = (characterInput.x > 0 ? 1 : -1) * climbing.horizontalSpeed;
						}
						else if (moving)
						{
							velocity.x = (characterInput.x > 0 ? 1 : -1) * movement.walkSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
						}
						else
						{
							velocity.x = (characterInput.x > 0 ? 1 : -1) * movement.runSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
						}
						break;
						
					case MovementStyle.DIGITAL_WITH_SLIDE:
						if (climbing.allowClimbing && startedClimbing)
						{
							velocity.x = (characterInput.x > 0 ? 1 : -1) * climbing.horizontalSpeed;
						}
						else if (moving)
						{
							velocity.x = (characterInput.x > 0 ? 1 : -1) * movement.walkSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
						}
						else
						{
							velocity.x = (characterInput.x > 0 ? 1 : -1) * movement.runSpeed * (!IsSwimming ? 1: 1 - swimming.waterResistance.x);
						}
						break;
					}
				}
			}
			else
			{
				switch (movement.movementStyle)
				{
				case MovementStyle.PHYSICS_LIKE:
					velocity.x = velocity.x * drag;
					break;
				case MovementStyle.DIGITAL:
					velocity.x = 0;
					break;
				case MovementStyle.DIGITAL_WITH_SLIDE:
					velocity.x = velocity.x * drag;
					break;
				}
			}
		}
		else
		{
			// stopping
			switch (movement.movementStyle)
			{
			case MovementStyle.PHYSICS_LIKE:
				velocity.x = velocity.x * drag;
				break;
			case MovementStyle.DIGITAL:
				velocity.x = 0;
				break;
			case MovementStyle.DIGITAL_WITH_SLIDE:
				velocity.x = velocity.x * drag;
				break;
			}
		}

		// move the char itself (check against skin size)
		if ((myParent == null || !myParent.overrideX) 
		    && (velocity.x > movement.skinSize || (velocity.x * -1) > movement.skinSize))
		{
			// Translate works in local space, so this horizontal step follows the slope rotation.
			transform.Translate(velocity.x * frameTime, 0, 0);
		}


		// check for slopes and walls (and angle the controller to align with the slope)
		float outDistance = 0;
		
		// determine the highest climb twin right+left colliders (so if the ledge hangs, it doesn't hit the same collider over and over again)		
		int ledgeHangColliders = 0;
		Collider hangingCollider = null;
		RaycastCollider hangingSide = null;

		// for wall sliding, determine the valid raycasts
		int wallSlideColliders = 0;
		RaycastCollider wallSlideSide = null;

		// Both flags are rebuilt from this frame's side rays.
		isWallSliding = false;
		isWallHolding = false;

		// check against horizontal collisions
		for (int i=0; i < sides.Length; i++)
		{
			// Can happen that some enemy is trying to run against the crouching character ("pushing or sucking depending on direction".. if not ignored)
			if (isCrouching && crouch.useHeightReduction && sides[i].offset.y > crouch.ignoredSideCollidersHigherThan)
			{
				
			}
			else
			{
				float offset = 0;
				// Side rays reach further when auto-grab applies (not rising) or, failing that,
				// when wall sliding is enabled.
				if (ledgeHanging.autoGrab && velocity.y <= 0)
				{
					offset = ledgeHanging.autoGrabDistance;
				}
				else if (wall.canWallSlide)
				{
					offset = wall.wallSlideAdditionalDistance;
				}
				
				// Only the background layer blocks sideways, so pass-through and climbable objects
				// never stop horizontal movement.
				RaycastHit hit = sides[i].GetCollision( 1 << backgroundLayer, offset);
				if ( hit.collider != null)
				{
					// ledege hanging related
					if (ledgeHanging.canLedgeHang && !grounded && velocity.y <= 0)
					{
						if (sides[i].direction == RC_Direction.RIGHT)
						{
							if (sides[i] == highestSideColliders[1] || sides[i] == highestSideColliders[0])
							{
								ledgeHangColliders++;
								
								// need this for auto hang edge detection
								ledgeHangDirection = RC_Direction.RIGHT;
								hangingCollider = hit.collider;
								
								if (sides[i] == highestSideColliders[1])
								{
									hangingSide = highestSideColliders[1];
								}
								else
								{
									hangingSide = highestSideColliders[0];
								}
							}
						}
						
						if (sides[i].direction == RC_Direction.LEFT)
						{
							if (sides[i] == highestSideColliders[1] || sides[i] == highestSideColliders[0])
							{
								ledgeHangColliders++;
								
								// need this for auto hang edge detection
								ledgeHangDirection = RC_Direction.LEFT;
								hangingCollider = hit.collider;
								
								if (sides[i] == highestSideColliders[1])
								{
									hangingSide = highestSideColliders[1];
								}
								else
								{
									hangingSide = highestSideColliders[0];
								}
							}
						}
					}

					// wall slide related
					if (wall.canWallSlide || wall.canWallJump)
					{
						if (!grounded &&
						    hit.distance <= sides[i].distance + wall.wallSlideAdditionalDistance)
						{
							wallSlideColliders++;
							wallSlideDirection = sides[i].direction;

							if (sides[i].direction == RC_Direction.LEFT)
							{
								wallSlideSide = highestSideColliders[1];
							}
							else
							{
								wallSlideSide = highestSideColliders[0];
							}
						}
					}

					// platform actions
					if (hit.distance <= sides[i].distance + movement.skinSize)
					{
						// if hits a platform that can do something for the character (closed door, move, slide etc)
						Platform platform = hit.collider.gameObject.GetComponent<Platform>();
						if (platform != null)
						{
							platform.DoAction(sides[i], this);
						}
					}
				}
				
				// handle hit distance if over the designated
				if (hit.distance <= sides[i].distance)
				{
					// make an exception for props (they will get moved by the character, not cause to stop)
					if (hit.collider == null || !hit.collider.gameObject.tag.Equals("PropsBox"))
					{
						// This is the push-out. A side ray of 0.5 hitting at 0.3 with normal
						// (-1,0,0) gives -0.2. Across all rays the value with the largest
						// magnitude is kept, along with its sign.
						Vector3 moveDistance = hit.normal * (sides[i].distance - hit.distance);
						
						float d = moveDistance.x;
						if (d > Mathf.Abs(outDistance) || d * -1 > Mathf.Abs(outDistance))
						{		
							outDistance = d;
						}
					}
				}
			}
		}

		// if character can ledge hang, auto check closest ledge the character may hang from
		if (ledgeHanging.canLedgeHang && ledgeHangColliders == 1 && !IsSwimming)
		{
			bool invalidLedgeHangDirection = false;
			if (ledgeHangDirection == RC_Direction.LEFT)
			{
				if (ledgeHanging.grabOnlyInFacingDirection && CurrentDirection >= 0)
				{
					invalidLedgeHangDirection = true;
				}

				// If the ray, raised by edgeDetectionOffset, still hits, the wall continues above,
				// so this is not a ledge.
				if (hangingSide.IsColliding( 1 << backgroundLayer, ledgeHanging.edgeDetectionOffset.x + ledgeHanging.autoGrabDistance, ledgeHanging.edgeDetectionOffset.y))
				{
					invalidLedgeHangDirection = true;
				}

				// The ledge top must lie within graspLeeway of the grasp height. For example, with
				// y 2, ray offset 0.5, graspPoint 0.3 and leeway 0.1, it must lie between 2.7 and
				// 2.9.
				if (!invalidLedgeHangDirection 
				    && hangingCollider.bounds.max.y < (transform.position.y + hangingSide.offset.y  + ledgeHanging.graspPoint + ledgeHanging.graspLeeway)
				    && hangingCollider.bounds.max.y > (transform.position.y + hangingSide.offset.y + ledgeHanging.graspPoint - ledgeHanging.graspLeeway))
				{
					// do ledge hanging!
					isLedgeHanging = true;
					
					// jumpCount 2 rules out both the ground jump and the double jump until landing
					// resets it.
					jumpCount = 2;
					ledgeHangState = LedgeHangingState.TRANSITION;
					ledgeHangTimer = 0;
					ledgeHangOriginalPosition = transform.position;
					// A left hang targets the ledge's right edge (bounds.max.x). The right hang
					// below uses bounds.min.x.
					ledgeHangGoalPosition = ledgeHanging.hangOffset + new Vector3(hangingCollider.bounds.max.x, hangingCollider.bounds.max.y, transform.position.z);
					
					// if there was a platform involved, check if the character was parented earlier, if not, then set up the parent and do relative movement.
					Platform platform = hangingCollider.gameObject.GetComponent<Platform>();
					if (platform != null)
					{					
						Transform potenatialParent = platform.ParentOnStand(this);
						// only test for parenting if there was a possibility of it (e.g. not ledge)
						if (potenatialParent != null)
						{
							myParent = platform;
							if (transform.parent != potenatialParent)
							{
								transform.parent = potenatialParent;
							}
							// The goal moves by the platform's velocity times the transition time,
							// so the character arrives where a moving platform will be.
							ledgeHangGoalPosition = ledgeHangGoalPosition + platform.velocity * ledgeHanging.transitionTime;
						}
						else if (myParent is Ladder)
						{
							Unparent();
						}
					}
				}
			}
			else if (ledgeHangDirection == RC_Direction.RIGHT)
			{
				if (ledgeHanging.grabOnlyInFacingDirection && CurrentDirection <= 0)
				{
					invalidLedgeHangDirection = true;
				}

				if (hangingSide.IsColliding( 1 << backgroundLayer, ledgeHanging.edgeDetectionOffset.x + ledgeHanging.autoGrabDistance, ledgeHanging.edgeDetectionOffset.y))
				{
					invalidLedgeHangDirection = true;
				}

				if (!invalidLedgeHangDirection 
				    && hangingCollider.bounds.max.y < (transform.position.y + hangingSide.offset.y + ledgeHanging.graspPoint + ledgeHanging.graspLeeway)
				    && hangingCollider.bounds.max.y > (transform.position.y + hangingSide.offset.y + ledgeHanging.graspPoint - ledgeHanging.graspLeeway))
				{
					// do ledge hanging!
					isLedgeHanging = true;
					
					jumpCount = 2;
					ledgeHangState = LedgeHangingState.TRANSITION;
					ledgeHangTimer = 0;
					ledgeHangOriginalPosition = transform.position;
					ledgeHangGoalPosition = ledgeHanging.hangOffset + new Vector3(hangingCollider.bounds.min.x, hangingCollider.bounds.max.y, transform.position.z);
					
					// if there was a platform involved, check if the character was parented earlier, if not, then set up the parent and do relative movement.
					Platform platform = hangingCollider.gameObject.GetComponent<Platform>();
					if (platform != null)
					{					
						Transform potenatialParent = platform.ParentOnStand(this);
						// only test for parenting if there was a possibility of it (e.g. not ledge)
						if (potenatialParent != null)
						{
							myParent = platform;
							if (transform.parent != potenatialParent)
							{
								transform.parent = potenatialParent;
							}
							ledgeHangGoalPosition = ledgeHangGoalPosition + platform.velocity * ledgeHanging.transitionTime;
						}
					}
				}
			}
		}
		
		// wall slides
		if (wallSlideColliders > 0)
		{
			isWallHolding = true;

			// sliding needs the wall to continue at the edge detection offset
			bool validWallDistance = true;

			RaycastHit hit = wallSlideSide.GetCollision( 1 << backgroundLayer, wall.edgeDetectionOffset.x);
			
			if (hit.collider != null)
			{
				currentWallTag = hit.collider.gameObject.tag;
			}
			else
			{
				currentWallTag = null;
			}

			// A raised ray that still hits sets validWallDistance to false, and that is the case
			// that allows sliding below.
			if (wallSlideSide.IsColliding( 1 << backgroundLayer, wall.edgeDetectionOffset.x, wall.edgeDetectionOffset.y))
			{
				validWallDistance = false;
			}
			
			if (wall.wallJumpTag != string.Empty && wall.wallJumpTag != currentWallTag)
			{
				validWallDistance = true; // walls without the wall jump tag do not allow sliding
			}
			
			if (!validWallDistance && wall.canWallSlide)
			{
				// if wall sliding, check for the player input, if player is still holding to the direction of the wall (and is falling)
				if ((wallSlideDirection == RC_Direction.RIGHT && characterInput.x > 0) 
				    || (wallSlideDirection == RC_Direction.LEFT && characterInput.x < 0))
				{
					isWallSliding = true;
					State = CharacterState.WALL_SLIDING;
					
					if (hit.collider != null)
					{
						Platform platform = hit.collider.gameObject.GetComponent<Platform>();
						if (platform != null && platform.ParentOnStand(this) != null)
						{
							myParent = platform;
							// ParentOnStand is called a second time here, and its result becomes
							// the parent transform.
							transform.parent = platform.ParentOnStand(this);
						}
					}
				}
			}
		}

		// move back if hit something... there is small skin size left after transform if we went too close
		if (outDistance > movement.skinSize)
		{
			// A positive outDistance pushes right, so the wall is on the left. The larger of the
			// push and the undone frame step is applied.
			transform.Translate(Mathf.Max(velocity.x * frameTime * -1, outDistance), 0, 0);
			
			wallJumpDirection = RC_Direction.LEFT;
			wallJumpTimer = wall.wallJumpTime;
			hasPressedJumpForWallJump = false;
			hasPressedDirectionForWallJump = false;
			
			StopCrouch();
		}
		else if (-1 * outDistance > movement.skinSize)
		{
			transform.Translate(Mathf.Min(velocity.x * frameTime * -1, outDistance), 0, 0);
			
			wallJumpDirection = RC_Direction.RIGHT;
			wallJumpTimer = wall.wallJumpTime;
			hasPressedJumpForWallJump = false;
			hasPressedDirectionForWallJump = false;
			
			StopCrouch();
		}
		
		// zero off x axis (only if the new outDistance indicates a direction opposite of the current velocity)
		if ((outDistance > 0 && velocity.x < 0)
		    || (outDistance < 0 && velocity.x > 0))
		{
			velocity.x = 0;
		}
		
			

		// for playing right character animation
		if (grounded)
		{
			if ((velocity.x > movement.walkSpeed && characterInput.x > 0.1f)
			    || (velocity.x < movement.walkSpeed * -1 && characterInput.x < -0.1f))
			{
				State = CharacterState.RUNNING;
			}
			else if ((velocity.x > maxSpeedForIdle && characterInput.x > 0.1f)
			         || (velocity.x < -1 * maxSpeedForIdle && characterInput.x < -0.1f))
			{
				State = CharacterState.WALKING;
			}
			else if (velocity.x > maxSpeedForIdle || velocity.x < -1 * maxSpeedForIdle)
			{
				State = CharacterState.SLIDING;
			}
			else
			{
				State = CharacterState.IDLE;
			}
		}
		
		currentDrag = movement.drag; // reset drag to normal
	}

	/// <summary>
	/// Calculates the Y axis acceleration.
	/// </summary>
	protected void MoveInYDirection(bool grounded)
	{
		float slopeAngle = 0;
		int totalAnglesTested = -1;
		bool changeVelocity = false;
		bool jumpedAgainst = false;
		bool climbingUpped = false;
		int grabbingInClimableAreas = 0;
		
		groundedFeet = 0;

		isClimbingUpOrDown = false;
		
		float vertical = characterInput.y;
		
		if (stunTimer > 0)
		{
			vertical = 0;
		}

		// clamp down fall speed
		float terminalVelocity = velocity.y;
		if (velocity.y < movement.terminalVelocity * (!IsSwimming ? 1: 1 - swimming.waterResistance.y) )
		{
			velocity.y = movement.terminalVelocity * (!IsSwimming ? 1: 1 - swimming.waterResistance.y);
		}
		if (IsSwimming && velocity.y > swimming.maxYSpeed)
		{
			velocity.y = swimming.maxYSpeed;
		}
		
		// move to y axis (use terminal velocity for fall speed)
		// skin distance is sometimes needed so the falling sometimes moves the character right below
		// the raycast.. and sometimes it's always above/below?
		if (myParent == null || !myParent.overrideY)
		{
			if (velocity.y > movement.skinSize || velocity.y * -1 > movement.skinSize)
			{
				// This is in local space too, so on a tilted character the step follows its
				// rotation.
				transform.Translate(0, velocity.y * frameTime, 0);
			}
		}
	
		// for falling through platforms and one way objects
		if (fallThroughTimer > 0)
		{
			fallThroughTimer -= frameTime;
		}

		bool foundOverrideCollision = false;

		// if the player is moving downwards or currently climbing, try to ray cast
		// if drop timer is over 0, do not allow any raycasting, so that the character falls to the edge of the platform first
		if ((velocity.y <= 0 || startedClimbing) && ledgeDropTimer <= 0)
		{
			float lowestDistance = 0;
			GameObject lowestCollider = null;
			
			float lastAngle = -1;
			float lastHorizontalDistance = 0;
			
			foreach (RaycastCollider feetRayCast in feetColliders)
			{
				RaycastHit hit = new RaycastHit();
				RaycastHit climbingHit = new RaycastHit();
				RaycastHit upperHit = new RaycastHit();

				float minimumHitDistance = float.MaxValue;
				float minimumClimableHitDistance = float.MaxValue;

				// get all hits, so that climbable and other colliders can be told apart
				RaycastHit[] hits = feetRayCast.GetAllCollision(
					(1 << backgroundLayer | (fallThroughTimer > 0 ? 0 : 1 << passThroughLayer) | (climbing.allowClimbing && fallThroughTimer <= 0 ? 1 << climableLayer : 0)), 
					slopes.slopeLookAhead); 
				
				foreach (RaycastHit singleHit in hits)
				{
					if (singleHit.collider != null 
					    && singleHit.collider.gameObject.layer == climableLayer)
					{
						if (singleHit.distance < minimumClimableHitDistance)
						{
							climbingHit = singleHit;
							minimumClimableHitDistance = singleHit.distance;
						}
					}
					else if (singleHit.distance < minimumHitDistance)
					{
						hit = singleHit;
						minimumHitDistance = singleHit.distance;
					}
					
					// count all feet that are on the ground at the moment
					if (singleHit.collider.gameObject.layer != climableLayer)
					{
						groundedFeet++;
					}
				} 
				
				// check if there was a climbing platform (dividable) that should overrule the hit collider
				if (climbingHit.collider != null && hit.collider != null && climbingHit.distance < minimumHitDistance)
				{
					if (hit.distance <= feetRayCast.distance && hit.collider.gameObject.layer != climableLayer)
					{
						upperHit = hit;
						foundOverrideCollision = true;
					}

					hit = climbingHit;
				}

				// count climbing feets too... it helps if the character is standing on some bridge etc.
				if (climbingHit.collider != null && hit.collider == null)
				{
					hit = climbingHit;
				}

				// This is the lift needed to rest the foot on the hit. A foot ray of 0.5 hitting
				// at 0.3 under an upward normal gives +0.2.
				Vector3 moveDistance = hit.normal * (feetRayCast.distance - hit.distance);

				float newVertical = moveDistance.y;
				
				if (hit.collider != null)
				{
					// let a platform under the feet act on the character
					Platform platform = hit.collider.gameObject.GetComponent<Platform>();
					if (platform != null && feetRayCast.distance >= hit.distance)
					{
						platform.DoAction(feetRayCast, this);

						// platform parent check for platforms that are standable
						Transform newParent = platform.ParentOnStand(this);
						if (newParent != null)
						{
							myParent = platform;
							if (transform.parent != newParent)
							{
								transform.parent = newParent;
							}
							
							lowestCollider = hit.collider.gameObject;
						}

						if (platform is TopStepPlatform)
						{
							foundOverrideCollision = true;
							lowestDistance = newVertical;

							// store also the original collider under ladder, because ladder (~position) will be used in raycast
							lowestCollider = climbingHit.collider.gameObject;
						}
					}

					// climbing..
					if (climbing.allowClimbing && climbingHit.collider != null 
					    && climbingHit.distance <= feetRayCast.distance && jumpButtonTimer <= 0)
					{
						grabbingInClimableAreas++;

						if (!(myParent is TopStepPlatform))
						{
							// only start the climbing if the player is not on some other platform's way
							if (startedClimbing 
							    || (climbing.autoStick 
							      && upperHit.collider == null
							      && (dismounting == null || (myParent is Ladder && dismounting != ((Ladder)myParent).control))) 
							    || vertical != 0)
							{
								// do climbing only if there are enough uppercolliders (but still changing lowest distance)
								if (grabbingInClimableAreas >= climbing.collidersRequired)
								{
									startedClimbing = true;
									climbingUpped = true;
									foundOverrideCollision = true;
									dismounting = null;
	
									if (myParent == null || !myParent.overrideY)
									{
										if (vertical > 0)
										{
											// The climb-up step is capped at this foot's lift, so
											// the climb does not pass the top of the climbable.
											lowestDistance = climbing.speed * frameTime;
											
											if (lowestDistance > newVertical)
											{
												lowestDistance = newVertical;
											}
											isClimbingUpOrDown = true;
										}
										// use down trying to find the closest 'floor' (but if there is a platform first, prioritize that first)
										else if (!jumpedAgainst && vertical < 0)
										{
											lowestDistance = climbing.speed * frameTime * -1;
											isClimbingUpOrDown = true;

											if (upperHit.collider != null)
											{
												Vector3 upperMoveDistance = upperHit.normal * (feetRayCast.distance - upperHit.distance);												
												float upperVertical = upperMoveDistance.y;
												
												if (lowestDistance < upperVertical)
												{
													lowestDistance = upperVertical;
												}

												isClimbingUpOrDown = false;
												startedClimbing = false;
											}
										}
									}
								}
							}
						}
					}
					else if (slopes.allowSlopes && hit.collider.gameObject.layer != climableLayer)
					{
						// calculate the overall slope angle for character's feet once
						if (lastAngle < 0)
						{
							lastAngle = hit.distance;
							lastHorizontalDistance = feetRayCast.offset.x;
							
							if (totalAnglesTested < 0)
							{
								totalAnglesTested = 0;
							}
						}
						else
						{
							// This is the slope between two consecutive feet. For example, feet at
							// x -0.2 and 0.2 with hit distances 0.3 and 0.5 give atan(-0.2/0.4) ≈
							// -26.6 degrees. The sum is divided by totalAnglesTested below, and -1
							// means no foot qualified.
							slopeAngle += Mathf.Atan( (lastAngle - hit.distance) / (feetRayCast.offset.x - lastHorizontalDistance))* Mathf.Rad2Deg;
							
							totalAnglesTested ++;
							
							lastAngle = hit.distance;
							lastHorizontalDistance = feetRayCast.offset.x;
						}
					}

					// A downward input over solid ground with no climbable cancels any climb-down
					// step, so the character does not sink into the floor.
					if (climbingHit.collider == null && vertical < 0 && hit.distance <= feetRayCast.distance)
					{
						jumpedAgainst = true;
						lowestDistance = 0;
					}

					// lowestDistance starts at 0, so only a foot that must be lifted takes over
					// here, and the largest lift among the feet wins.
					if (newVertical > lowestDistance && climbingHit.collider == null)
					{
						jumpedAgainst = true;
						isClimbingUpOrDown = false;
						climbingUpped = false;
						startedClimbing = false;
						foundOverrideCollision = true;
						lowestDistance = newVertical;
						lowestCollider = hit.collider.gameObject;
					}
				}
			}
			
			// Climbing ends as soon as fewer feet than collidersRequired touch a climbable this
			// frame.
			if (startedClimbing && grabbingInClimableAreas < climbing.collidersRequired)
			{
				startedClimbing = false;
			}
			
			if (foundOverrideCollision)
			{				
				dismounting = null;

				if (myParent == null || !myParent.overrideY)
				{
					// if character is landing on ladder (stance for idle), do Not override to 'climbing' (do it only for ladders!)
					if (myParent is LadderCollider && ((LadderCollider)myParent).control.ShouldPlayLedgeClimb(this))
					{
						// initiate ladder top climbing (down climb)
						if (characterInput.y < 0 && myParent is TopStepPlatform && grabbingInClimableAreas >= climbing.collidersRequired && groundedFeet == 0)
						{
							isLadderTopClimbing = true;
							State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
							ladderTopClimbState = LadderTopState.CLIMBING_DOWN;
						}
						// Start ladder top climbing
						else if (characterInput.y > 0 && !(myParent is TopStepPlatform))
						{
							isLadderTopClimbing = true;
							ladderTopClimbState = LadderTopState.CLIMBING_UP;
							transform.position = new Vector3(transform.position.x, ((LadderCollider)myParent).LedgeClimbHeight, transform.position.z);
						}
						else
						{
							transform.Translate(0, lowestDistance, 0);
						}
					}
					else
					{
						transform.Translate(0, lowestDistance, 0);
					}
				}

				velocity.y = 0;
				
				// This drops the parent when the character rests on some other object. A Rope
				// keeps the character attached.
				if (myParent != null && lowestCollider != myParent.gameObject && !(myParent is Rope))
				{
					Unparent();
				}
				
				// The local grounded flag is set so the jump code below treats a snapped character
				// as standing.
				grounded = true;
				
				fallingTime = 0;
			}
			else if (myParent == null)
			{
				ApplyGravity();
			}
			else if (!grounded)
			{
				ApplyGravity();

				if (!isWallSliding)
				{
					Unparent();
				}

				startedClimbing = false;
			}
		}
		else
		{
			bool foundUpperPassThrough = false;
			foreach(RaycastCollider headRayCast in feetColliders)
			{
				if (headRayCast.IsColliding( 1 << passThroughLayer))
				{
					foundUpperPassThrough = true;
				}
			}
			
			if (!foundUpperPassThrough)
			{
				ApplyGravity();
			}
		}
		
		// parented climbing check
		if (grabbingInClimableAreas < climbing.collidersRequired && myParent is Ladder)
		{
			Dismount((Ladder)myParent);
		}

		if (climbingUpped)
		{
			StopCrouch();
		}

		#region Slopes

		// for slopes
		if (slopes.allowSlopes)
		{
			// rotate the character (only if totalanglestested >= 0, so any other rotation applied such as
			// rotations that are in this same function OR ANY OTHER SCRIPT, will be only reset)
			float angle = transform.localEulerAngles.z%360 + slopeAngle/totalAnglesTested;
			// localEulerAngles.z lies in 0 to 360, so a tilt of -10 degrees reads as 350. A
			// rotation is allowed when it is within maxRotation of 0 from either side.
			if (totalAnglesTested > 0 && !climbingUpped)
			{
				if (angle <= slopes.maxRotation || angle >= 360 - slopes.maxRotation)
				{
					transform.Rotate(0, 0, slopes.rotationSpeed * (slopeAngle/totalAnglesTested));
				}
			}
			
			// if there is no angles tested (which sets the angle zero for feet), then reset the rotation towards
			// directly upwards position (0)
			// OR if the player is climbing up, reset any angles to zero rotation
			if (totalAnglesTested == -1 || climbingUpped)
			{
				// The step is rotationSpeed·10 degrees per call and is not scaled by frame time.
				transform.localRotation = Quaternion.RotateTowards(
					transform.localRotation, 
					Quaternion.identity, 
					slopes.rotationSpeed * 10);
			}
			
			if (angle > slopes.maxRotation && angle < 360 - slopes.maxRotation)
			{
				transform.localRotation = Quaternion.Euler(0, 0, 0);
			}

			if (grounded)
			{
				// getting the amount for game feedback (for example running speed gets faster as player is going a slope downwards);
				float toBuff = 1;

				// downwards slope
				if (transform.localRotation.z > 0.1f)
				{
					toBuff = 0.7f;
				}
				else if (transform.localRotation.z < -0.1f)
				{
					toBuff = 1.3f;
				}
				else
				{
					toBuff = 1f;
				}

				if (movement.runSpeedBuff != toBuff)
				{
					// This eases toward the buff at a rate of 8 per second, using the unclamped
					// Time.deltaTime.
					movement.runSpeedBuff = Mathf.Lerp(movement.runSpeedBuff, toBuff, Time.deltaTime * 8);
				}
			}
		}
		#endregion
		
		#region Jump and Head collisions
		
		// moving upwards, climbing or carried upwards by the parent: check against heads
		if (velocity.y > 0 || climbingUpped 
		    || (myParent != null && myParent.velocity.y > 0))
		{
			float closestHeadHit = 0;

			foreach (RaycastCollider head in headColliders)
			{
				RaycastHit headHit = head.GetCollision(1 << backgroundLayer);
				
				Vector3 ladderMoveDistance = headHit.normal * (head.distance - headHit.distance);
				
				float newVertical = ladderMoveDistance.y;

				if (headHit.collider != null)
				{
					Platform platform = headHit.collider.gameObject.GetComponent<Platform>();
					if (platform != null)
					{
						platform.DoAction(head, this);
					}
					
					// cancel additional jumps if the distance will not cancel them!
					if (newVertical < -1 * movement.skinSize && newVertical < closestHeadHit)	// note that negative distance is the shortest here
					{
						changeVelocity = true;
						closestHeadHit = newVertical;
					}
				}
			}
			
			if (changeVelocity)
			{
				// A head hit ends the held-jump boost for this jump.
				jumpHeldTimer = jump.jumpHeldTime;
				
				transform.Translate(0, closestHeadHit, 0);
				
				if (velocity.y > 0)
				{
					velocity.y = 0;
				}
			}

			if (!climbingUpped)
			{
				ApplyGravity();
			}
		}

		// testing input for jumping
		if (!changeVelocity || climbingUpped)
		{
			// jumping from ground
			if (characterInput.jumpButtonDown)
			{
				// ground jumping (could use double jump too, but let's limit double jumping to
				// the air only)
				if ((grounded || myParent != null) && jumpCount == 0 && jumpButtonTimer <= 0)
				{
					// special handle of rope jumping
					if (myParent != null && myParent is Rope)
					{
						// The jump height scales with how upright the rope is. A 60 degree tilt
						// gives cos 0.5, and a flatten factor of 2 turns that into 0.25 of the
						// jump velocity.
						float vertValue = Mathf.Abs (Mathf.Cos (Mathf.Deg2Rad * transform.rotation.eulerAngles.z));
						vertValue = Mathf.Pow(vertValue, ((Rope)myParent).control.jumpFlattenFactor);
						
						velocity = new Vector2 (
							(myParent.velocity.x + myParent.velocity.y) * ((Rope)myParent).control.ropeVelocityFactor, 
							jump.jumpVelocity * vertValue);
						jumpCount = 2;	// allow only one jump during a rope
					}
					else if (jump.inheritParentVelocityFactor != 0 && myParent != null)
					{
						velocity.y = jump.jumpVelocity + (myParent.velocity * jump.inheritParentVelocityFactor).y;
						velocity.x += (myParent.velocity * jump.inheritParentVelocityFactor).x;
						jumpCount = 1;
					}
					else
					{
						velocity.y = jump.jumpVelocity * (!IsSwimming ? 1: 1 - swimming.waterResistance.y);
						jumpCount = 1;
					}
					
					
					Unparent();
					
					startedClimbing = false;
					
					jumpButtonTimer = jump.jumpTimer;
					jumpHeldTimer = 0;
					
					StopCrouch();

					State = CharacterState.JUMPING;
				}
				// double jumping (or single jump can be disabled with bool 'canDoubleJump')
				else if (jumpCount == 1 && jump.canDoubleJump && !IsSwimming)
				{
					Unparent();
					
					startedClimbing = false;
					
					jumpCount ++;
					velocity.y = jump.doubleJumpVelocity;
					StopCrouch();

					State = CharacterState.DOUBLE_JUMPING;
				}
			}
			else if (characterInput.jumpButtonHeld && jumpHeldTimer < jump.jumpHeldTime && jumpCount == 1)
			{
				// The held boost shrinks as the button is held. With jumpHeldTime 0.3, the factor
				// is 0.3 at the start and 0.1 after 0.2 s.
				velocity.y += (jump.jumpFrameVelocity * frameTime * (jump.jumpHeldTime - jumpHeldTimer));
				
				jumpHeldTimer += frameTime;
			}
		}

		// increase velocity and play swimming animation for swimming
		if (IsSwimming && State != CharacterState.JUMPING && jumpButtonTimer <= 0 && characterInput.swimButtonDown)
		{
			velocity.y += swimming.swimStrokeAcceleration.y * frameTime;
			velocity.x += swimming.swimStrokeAcceleration.x * CurrentDirection * frameTime;

			jumpButtonTimer = swimming.swimStrokeTime;

			State = CharacterState.SWIMMING;
		}

		// handle jump timer (this saves the state of jumping over multiple Fixed Update frames)
		if (jumpButtonTimer > 0)
		{
			jumpButtonTimer -= frameTime;
		}
		// jumpCount resets only after jumpButtonTimer has run out, so the grounded flag in the
		// take-off frame does not restore the jump.
		if (jumpButtonTimer <= 0)
		{
			if (grounded)
			{
				jumpCount = 0;
			}
		}
		
		// handle jump held
		if (!characterInput.jumpButtonHeld)
		{
			// Releasing the button sets the timer to its limit, so the held boost cannot resume
			// during this jump.
			jumpHeldTimer = jump.jumpHeldTime;
		}
		
		#endregion
		
		// wall jump
		// handle wall jump timer and other wall jumping variables
		if (wallJumpTimer > 0)
		{
			wallJumpTimer -= frameTime;
		}

		if (isWallJumping && !isWallHolding && velocity.y > 0)
		{
			velocity.y -= jump.jumpVelocity * 0.5f * Time.deltaTime;
			
			if (!wallJumpSpeed)
			{
				velocity.x = movement.runSpeed * 0.5f;
				wallJumpSpeed = true;
			}
		}
		
		if (wall.canWallJump)
		{
			if (wall.wallJumpTag == string.Empty || wall.wallJumpTag == currentWallTag)
			{
				// for standard continuous jump
				if (wall.easyWallJump)
				{
					// An easy wall jump needs wall contact and vertical speed no higher than half
					// the jump velocity.
					if (characterInput.jumpButtonDown && isWallHolding && velocity.y <= jump.jumpVelocity / 2)
					{
						Unparent();
						startedClimbing = false;
						
						float jumpVel = jump.jumpVelocity;
						if (terminalVelocity <= 0)
						{
							velocity.y = jumpVel * 1.1f;
						}
						else
						{
							// A rising character gets less boost. For example, jump velocity 10
							// and a prior velocity.y of 2 give 10 − 3 = 7. A result of 0 or less
							// falls back to 10.
							float modJumpVel = jumpVel - terminalVelocity*1.5f;

							if (modJumpVel <= 0)
							{
								modJumpVel = 10;
							}

							velocity.y = modJumpVel;
						}
						
						wallJumpSpeed = false;

						jumpCount = 2;
						wallJumpTimer = 0;
						
						jumpButtonTimer = jump.jumpTimer;
						jumpHeldTimer = 0;
						
						StopCrouch();
						
						State = CharacterState.WALL_JUMPING;
						
						if (wall.wallJumpOnlyInOppositeDirection)
						{
							oppositeDirectionTimer = wall.oppositeDirectionTime;
							
							if (wallJumpDirection == RC_Direction.LEFT)
							{
								velocity.x = wall.wallJumpSpeed.x;
							}
							else if (wallJumpDirection == RC_Direction.RIGHT)
							{
								velocity.x = -1 * wall.wallJumpSpeed.x;
							}
						}
					}
				}
				
				// normal wall jumps
				if (wallJumpTimer > 0)
				{

					// Jump and the direction away from the wall may be pressed in either order, as
					// long as both happen inside wallJumpTimer.
					if (
						(hasPressedJumpForWallJump && 
					    ((wallJumpDirection == RC_Direction.LEFT && characterInput.x > 0) || (wallJumpDirection == RC_Direction.RIGHT && characterInput.x < 0)))
						
						|| (hasPressedDirectionForWallJump && characterInput.jumpButtonDown))
					{
						Unparent();
						startedClimbing = false;
						
						velocity.y = wall.wallJumpSpeed.y;
						
						jumpCount = 2;
						wallJumpTimer = 0;
						
						jumpButtonTimer = jump.jumpTimer;
						jumpHeldTimer = 0;
						
						StopCrouch();
						
						State = CharacterState.WALL_JUMPING;
						
						if (wall.wallJumpOnlyInOppositeDirection)
						{
							oppositeDirectionTimer = wall.oppositeDirectionTime;
							
							if (wallJumpDirection == RC_Direction.LEFT)
							{
								velocity.x = wall.wallJumpSpeed.x;
							}
							else if (wallJumpDirection == RC_Direction.RIGHT)
							{
								velocity.x = -1 * wall.wallJumpSpeed.x;
							}
						}
					}
					else if (!hasPressedJumpForWallJump && characterInput.jumpButtonDown)
					{
						hasPressedJumpForWallJump = true;
					}
					else if (!hasPressedDirectionForWallJump)
					{
						if ((wallJumpDirection == RC_Direction.LEFT && characterInput.x > 0) || (wallJumpDirection == RC_Direction.RIGHT && characterInput.x < 0))
						{
							hasPressedDirectionForWallJump = true;
						}
					}
				}
				else
				{
					hasPressedJumpForWallJump = false;
					hasPressedDirectionForWallJump = false;
				}
			}
		}

		// At the end of this method, handle the animations that should be played.
		// This does not determine the 'real' animations, but what animations that should be played under
		// normal circumstances (e.g. had no fall damage and no gravity is applied).
		if (jumpButtonTimer > 0 && isWallHolding)
		{
			isWallJumping = true;
			wallJumpSpeed = false;
		}
		else
		{
			isWallJumping = false;
		}


		// if parent overrides the animation state, do that
		if (myParent != null && myParent.overrideAnimation)
		{
			State = myParent.GetAnimationState(this);
		}
		else
		{
			// Climbables are ignored here, so standing on a ladder alone still counts as airborne
			// unless a foot hit took over.
			if ((!IsGrounded(groundedLookAhead, false) && !foundOverrideCollision) || jumpButtonTimer > 0)
			{
				State = CharacterState.AIRBORNE;
			}
			if (velocity.y < jump.fallVelocity)
			{
				State = CharacterState.FALLING;
			}
			
			if (startedClimbing)
			{
				if (isClimbingUpOrDown)
				{
					State = CharacterState.CLIMBING;
				}
				else
				{
					State = CharacterState.HOLDING;
				}
			}
		}
	}

	public void DoCrouch()
	{
		bool shouldRemainCrouching = false;
		
		// use reversed jump condition so that we can crouch jump
		bool hasCrouchJumped = !(
			jumpCount == 0
			&& State != CharacterState.FALLING
			&& State != CharacterState.AIRBORNE
			&& State != CharacterState.JUMPING
		);
		
		if (isCrouchSliding)
		{
			foreach (RaycastCollider headRayCast in headColliders)
			{
				float maxDistance = 0;
				if (crouch.useHeightReduction)
				{
					maxDistance = crouch.heightReductionFactor * headRayCast.distance;
				}
				else
				{
					maxDistance = crouch.headDetectionDistance;
				}
				
				if (headRayCast.GetCollision(1 << backgroundLayer, maxDistance).collider != null)
				{
					shouldRemainCrouching = true;
					break;
				}
			}
		}
		
		if (!isCrouching)
		{
			// if moving down + not running, crouch
			if (characterInput.y < 0)
			{
				if (crouch.canCrouchJump || !hasCrouchJumped)
				{
					StartCrouch();
				}
			}
		}
		else if (characterInput.y >= 0 && !shouldRemainCrouching)
		{
			StopCrouch();
		}
		
		if (isCrouching)
		{
			if (crouch.canCrouchSlide)
			{
				// start crouch sliding if not doing it yet (speed needs to be over a certain amount)
				// also stop crouch sliding if the speed goes below a certain amount (here stop should be lower than the start speed, if crouch sliding is already on)
				if ((isCrouchSliding && (velocity.x > crouch.minVelocityForStopSlide || velocity.x < -1 * crouch.minVelocityForStopSlide))
				    || (velocity.x > crouch.minVelocityForSlide || velocity.x < -1 * crouch.minVelocityForSlide))
				{
					isCrouchSliding = true;
					
					// if the player is under the height reduction, reset the drag
					if (shouldRemainCrouching)
					{
						// Under a low ceiling, slide drag is 0 so the character keeps sliding out
						// instead of stopping there.
						crouchSlideDrag = 0;
					}
					else
					{
						crouchSlideDrag = crouch.slideDrag;
					}
					
					State = CharacterState.CROUCH_SLIDING;
				}
				else
				{
					// do not play crouch animation if the character cannot do anything while crouching (so, no character animation when jumping etc)
					if (!hasCrouchJumped)
					{
						velocity.x = 0;
					}
					
					State = CharacterState.CROUCHING;
				}
			}
			else
			{
				// do not play crouch animation if the character cannot do anything while crouching (so, no character animation when jumping etc)
				if (!hasCrouchJumped)
				{
					velocity.x = 0;
				}
				
				State = CharacterState.CROUCHING;
			}
		}
	}
	
	private void StartCrouch()
	{
		// The isCrouching guard keeps a second StartCrouch from shrinking the head rays again.
		if (!isCrouching && crouch.useHeightReduction)
		{
			foreach (RaycastCollider headRayCast in headColliders)
			{
				// Height reduction divides the head ray distance and then lowers the offset by
				// half of the new distance. StopCrouch undoes this in the reverse order: it raises
				// the offset by half the reduced distance and then restores the distance. For
				// example, distance 1 with factor 2 gives distance 0.5 and the offset drops by
				// 0.25; stopping raises it by 0.25 and gives distance 1 again. Keep the two orders
				// mirrored or the rays drift on every crouch.
				headRayCast.distance = headRayCast.distance / crouch.heightReductionFactor;
				headRayCast.offset.y -= (headRayCast.distance * 0.5f);
			}
		}
		
		isCrouching = true;
	}
	
	private void StopCrouch()
	{
		// This only restores the rays while crouching, so repeated StopCrouch calls from jumps and
		// wall hits leave the rays unchanged.
		if (isCrouching && crouch.useHeightReduction)
		{
			foreach (RaycastCollider headRayCast in headColliders)
			{
				headRayCast.offset.y += (headRayCast.distance * 0.5f);
				headRayCast.distance = headRayCast.distance * crouch.heightReductionFactor;
			}
		}
		
		isCrouching = false;
		isCrouchSliding = false;
	}
	
	#endregion //

	private void DoLedgeHang()
	{
		switch (ledgeHangState)
		{
		case LedgeHangingState.TRANSITION:
			velocity.y = 0;
			
			ledgeHangTimer += frameTime;

			State = CharacterState.LEDGE_HANGING;

			// move the player to the 'position hanging to a ledge' position
			transform.position = Vector3.Slerp(ledgeHangOriginalPosition, ledgeHangGoalPosition, ledgeHangTimer/ledgeHanging.transitionTime);
			
			if (ledgeHangTimer > ledgeHanging.transitionTime)
			{
				ledgeHangTimer = 0;
				ledgeHangState = LedgeHangingState.HANG;
				transform.position = ledgeHangGoalPosition;
			}
			
			break;
		case LedgeHangingState.HANG:

			// drop if the input points away from the ledge or downwards
			if (characterInput.x > 0 && ledgeHangDirection == RC_Direction.LEFT)
			{
				isLedgeHanging = false;
				// The drop timer blocks the feet raycasts, so the character falls past the ledge
				// instead of landing on it.
				ledgeDropTimer = ledgeHanging.ledgeDropTime;
				State = CharacterState.FALLING;
			}
			else if (characterInput.x < 0 && ledgeHangDirection == RC_Direction.RIGHT)
			{
				isLedgeHanging = false;
				ledgeDropTimer = ledgeHanging.ledgeDropTime;
				State = CharacterState.FALLING;
			}
			else if (characterInput.y < 0)
			{
				isLedgeHanging = false;
				ledgeDropTimer = ledgeHanging.ledgeDropTime;
				State = CharacterState.FALLING;
			}
			// jump
			else if (characterInput.jumpButtonDown)
			{
				if (ledgeHanging.jumpOnlyInOppositeDirection)
				{
					oppositeDirectionTimer = ledgeHanging.oppositeDirectionTime;
					
					if (ledgeHangDirection == RC_Direction.LEFT)
					{
						velocity.x = movement.walkSpeed;
					}
					else if (ledgeHangDirection == RC_Direction.RIGHT)
					{
						velocity.x = -1 * movement.walkSpeed;
					}
				}
				
				isLedgeHanging = false;
				
				velocity.y = ledgeHanging.jumpVelocity;
				
				
				jumpCount = 2;
				
				Unparent();
				
				startedClimbing = false;
				
				jumpButtonTimer = jump.jumpTimer;
				jumpHeldTimer = 0;

				ledgeDropTimer = ledgeHanging.ledgeDropTime;
				
				// jumping down does not play jump animation and override others... just falls
				if (ledgeHanging.jumpVelocity > 0)
				{
					State = CharacterState.JUMPING;
				}
				else
				{
					State = CharacterState.FALLING;
				}
			}
			else if (characterInput.y > 0)
			{
				ledgeHangState = LedgeHangingState.CLIMBING;
				ledgeHangTimer = 0;
			}

			break;
		case LedgeHangingState.CLIMBING:
			ledgeHangTimer += frameTime;
			
			if (ledgeHangTimer > ledgeHanging.climbTime)
			{
				ledgeHangTimer = 0;
				State = CharacterState.LEDGE_CLIMB_FINISHED;
				ledgeHangState = LedgeHangingState.FINISHED;
			}
			else
			{
				State = CharacterState.LEDGE_CLIMBING;
			}
			break;
		case LedgeHangingState.FINISHED:
			isLedgeHanging = false;
			if (ledgeHangDirection == RC_Direction.RIGHT)
			{
				transform.Translate(ledgeHanging.climbOffset);
			}
			else if (ledgeHangDirection == RC_Direction.LEFT)
			{
				transform.Translate(new Vector3(-1 * ledgeHanging.climbOffset.x, ledgeHanging.climbOffset.y, ledgeHanging.climbOffset.z));
			}
			State = CharacterState.IDLE;
			break;
		}
	}

	private float ledgeDropTimer;
	
	private LadderTopState ladderTopClimbState;
	private bool isLadderTopClimbing;
	
	void DoLadderTop()
	{
		switch (ladderTopClimbState)
		{
		case LadderTopState.CLIMBING_UP:
			ledgeHangTimer += frameTime;
			
			if (ledgeHangTimer > climbing.climbTopAnimationTime)
			{
				ledgeHangTimer = 0;
				State = CharacterState.IDLE;
				ladderTopClimbState = LadderTopState.FINISHED_UP;
			}
			else
			{
				State = CharacterState.CLIMB_TOP_OF_LADDER_UP;
			}
			break;
		case LadderTopState.FINISHED_UP:
			isLadderTopClimbing = false;
			
			transform.Translate(0, climbing.climbOffset.y, 0);
			startedClimbing = false;
			
			State = CharacterState.IDLE;

			Unparent();
			
			break;
		case LadderTopState.CLIMBING_DOWN:
			// move downwards first, before switching to the climbing down animation
			transform.Translate(0, -1 * climbing.climbOffset.y, 0);

			// set the state to start playing the climbing down
			State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
			
			ladderTopClimbState = LadderTopState.CLIMBING_DOWN_ACTION;
			break;
			
		case LadderTopState.CLIMBING_DOWN_ACTION:
			ledgeHangTimer += frameTime;
			
			if (ledgeHangTimer > climbing.climbTopDownAnimationTime)
			{
				ledgeHangTimer = 0;
				State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
				ladderTopClimbState = LadderTopState.CLIMBING_DOWN_PAUSE;
			}
			else
			{
				State = CharacterState.CLIMB_TOP_OF_LADDER_DOWN;
			}
			break;
		case LadderTopState.CLIMBING_DOWN_PAUSE:
			ledgeHangTimer += frameTime;
			
			// This is a fixed 0.25 s pause before normal climbing resumes.
			if (ledgeHangTimer > 0.25f)
			{
				ledgeHangTimer = 0;
				
				State = CharacterState.CLIMBING;
				ladderTopClimbState = LadderTopState.FINISHED_DOWN;
			}
			else
			{
				State = CharacterState.CLIMBING;
			}
			break;
		case LadderTopState.FINISHED_DOWN:
			isLadderTopClimbing = false;
			startedClimbing = true;
			
			State = CharacterState.CLIMBING;

			Unparent();
			break;
		}
	}

	
	#region Variables used in various methods but should be declared globally

	[HideInInspector]
	public RC_Direction wallJumpDirection;
	private float wallJumpTimer;
	private string currentWallTag;
	private bool isWallJumping = false;
	private bool wallJumpSpeed = false;
	private RaycastCollider[] highestSideColliders;

	#endregion // used variables

	#region converted functions

	private void Unparent()
	{
		// force release from parenting
		myParent = null;
		transform.parent = null;
	}
	
	private void ApplyGravity()
	{
		if (IsSwimming)
		{
			velocity.y += frameTime * swimming.gravityOverride;
		}
		else if (wall.canWallSlide && isWallSliding)
		{
			// Wall sliding approaches terminalVelocity·wallSlideGravityFactor from either side and
			// stops there. For example, -20 with factor 0.25 targets -5. Because Physics.gravity.y
			// is negative, subtracting it raises a velocity that is below the target.
			if (velocity.y == movement.terminalVelocity * wall.wallSlideGravityFactor)
			{
				// do nothing
			}
			else if (velocity.y > movement.terminalVelocity * wall.wallSlideGravityFactor)
			{
				velocity.y += frameTime * Physics.gravity.y;

				if (velocity.y < movement.terminalVelocity * wall.wallSlideGravityFactor)
				{
					velocity.y = movement.terminalVelocity * wall.wallSlideGravityFactor;
				}
			}
			else
			{
				velocity.y -= frameTime * Physics.gravity.y;

				if (velocity.y > movement.terminalVelocity * wall.wallSlideGravityFactor)
				{
					velocity.y = movement.terminalVelocity * wall.wallSlideGravityFactor;
				}
			}
		}
		else
		{
			velocity.y += frameTime * Physics.gravity.y;
		}
	}

	#endregion
}
