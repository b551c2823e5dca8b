// Stand-in for the platform-controller asset's 2D character controller, with the members the game added
// (IsStunned, DoJump(bool), ApplyExtraVelocityX, VelocityToAdd, CharacterJumpEvent, the base run and walk speeds,
// floatAtRunSpeed, jumpFloatingTime). A plain controller: each frame it reads its RaycastCharacterInput, runs
// and jumps with the movement and jump details, falls with the jump's fall velocity, and moves by casting its
// feet, head and side rays against the 2D colliders: a non-trigger collider stops it, and a Platform on any
// collider a ray meets gets DoAction.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaycastCharacterController2D : MonoBehaviour
{
	public RaycastCollider2D[] feetColliders = new RaycastCollider2D[0];
	public RaycastCollider2D[] headColliders = new RaycastCollider2D[0];
	public RaycastCollider2D[] sides = new RaycastCollider2D[0];

	public MovementDetails movement = new MovementDetails();
	public JumpDetails jump = new JumpDetails();
	public WallDetails wall = new WallDetails();
	public SlopeDetails slopes = new SlopeDetails();
	public ClimbDetails climbing = new ClimbDetails();
	public CrouchDetails crouch = new CrouchDetails();
	public LedgeDetails ledgeHanging = new LedgeDetails();
	public SwimDetails swim = new SwimDetails();

	public RaycastCharacterInput characterInput;
	/// <summary>The layers the rays test.</summary>
	public int layerMask = Physics2D.DefaultRaycastLayers;
	/// <summary>While false the character neither moves nor falls.</summary>
	public bool controllerActive = true;
	public StunType stun = StunType.STOP_INPUT_AND_X_MOVEMENT;
	/// <summary>The side of the wall that last stopped the character.</summary>
	public RC_Direction wallJumpDirection = RC_Direction.NONE;
	/// <summary>A velocity added once, at the next step.</summary>
	public Vector2 VelocityToAdd;

	public delegate void CharacterControllerEventDelegate(CharacterState state, CharacterState previousState);
	public delegate void CharacterJumpEventDelegate(float x, float y, Vector2 velocity, bool doubleJump);
	public event CharacterControllerEventDelegate CharacterAnimationEvent;
	public event CharacterJumpEventDelegate CharacterJumpEvent;

	Vector2 velocity;
	float stunTimer, floatTimer, extraVelocityX, drag, nominalRunSpeed = -1f;
	bool grounded, doubleJumped;
	CharacterState state = CharacterState.FALLING;

	public Vector2 Velocity { get { return velocity; } set { velocity = value; } }
	public CharacterState State { get { return state; } }
	public Platform MyParent { get; private set; }
	public bool IsStunned { get { return stunTimer > 0f; } }
	public bool IsWallSliding { get { return state == CharacterState.WALL_SLIDING; } }
	public bool IsWallHolding { get { return state == CharacterState.HOLDING; } }
	public bool IsGroundedNow { get { return grounded; } }

	/// <summary>The run speed now: runSpeed scaled by the effects' base speed against the speed it started with.</summary>
	public float CurrentRunSpeed
	{
		get
		{
			if (nominalRunSpeed < 0f) nominalRunSpeed = movement.runSpeed;
			if (movement.runSpeedBase < 0f) movement.runSpeedBase = nominalRunSpeed;
			if (nominalRunSpeed <= 0f) return movement.runSpeed;
			return movement.runSpeed * movement.runSpeedBase / nominalRunSpeed;
		}
	}

	void Awake()
	{
		if (characterInput == null) characterInput = GetComponent<RaycastCharacterInput>();
		if (feetColliders == null || feetColliders.Length == 0)
			feetColliders = new[] { Ray(new Vector3(-0.25f, 0.5f, 0f), 0.5f, RC_Direction.DOWN), Ray(new Vector3(0.25f, 0.5f, 0f), 0.5f, RC_Direction.DOWN) };
		if (headColliders == null || headColliders.Length == 0)
			headColliders = new[] { Ray(new Vector3(0f, 0.5f, 0f), 0.5f, RC_Direction.UP) };
		if (sides == null || sides.Length == 0)
			sides = new[] { Ray(new Vector3(0f, 0.5f, 0f), 0.3f, RC_Direction.RIGHT), Ray(new Vector3(0f, 0.5f, 0f), 0.3f, RC_Direction.LEFT) };
		UpdateSideColliders();
	}

	RaycastCollider2D Ray(Vector3 offset, float distance, RC_Direction direction)
	{
		return new RaycastCollider2D { transform = transform, offset = offset, distance = distance, direction = direction };
	}

	/// <summary>Points every ray at this character's transform.</summary>
	public void UpdateSideColliders()
	{
		foreach (var set in new[] { feetColliders, headColliders, sides })
			if (set != null) foreach (var c in set) if (c != null && c.transform == null) c.transform = transform;
	}

	public void Stun(float seconds) { stunTimer = Math.Max(stunTimer, seconds); if (seconds <= 0f) stunTimer = 0f; }
	public void SetDrag(float value) { drag = value; }
	public void ApplyExtraVelocityX(float x) { extraVelocityX += x; }

	/// <summary>Jumps now (a double jump if asked), whatever the input says.</summary>
	public void DoJump(bool doubleJump)
	{
		velocity.y = doubleJump ? jump.doubleJumpVelocity : jump.jumpVelocity;
		grounded = false;
		MyParent = null;
		if (doubleJump) doubleJumped = true;
		SetState(doubleJump ? CharacterState.DOUBLE_JUMPING : CharacterState.JUMPING);
		if (CharacterJumpEvent != null) CharacterJumpEvent(transform.position.x, transform.position.y, velocity, doubleJump);
	}

	public bool IsGrounded(float extraDistance, bool includeClimbables)
	{
		foreach (var f in feetColliders)
			if (f != null && f.IsColliding(layerMask, extraDistance)) return true;
		return false;
	}

	void FixedUpdate() { Step(Time.deltaTime); }

	void Step(float dt)
	{
		if (!controllerActive || dt <= 0f) return;
		bool stunned = stunTimer > 0f;
		if (stunned) stunTimer -= dt;
		bool stopInput = stunned && stun != StunType.NO_STUN;
		bool stopX = stunned && (stun == StunType.STOP_INPUT_AND_X_MOVEMENT || stun == StunType.STOP_INPUT_AND_ALL_MOVEMENT);
		bool stopY = stunned && (stun == StunType.STOP_INPUT_AND_Y_MOVEMENT || stun == StunType.STOP_INPUT_AND_ALL_MOVEMENT);

		float inputX = stopInput || characterInput == null ? 0f : characterInput.x;
		bool jumpPressed = !stopInput && characterInput != null && characterInput.jumpButtonDown;
		if (characterInput != null && characterInput.jumpButtonDown) characterInput.jumpButtonDown = false;

		// horizontal speed
		float run = CurrentRunSpeed;
		if (stopX) velocity.x = 0f;
		else if (Math.Abs(inputX) > 0.01f)
		{
			float target = Math.Sign(inputX) * run * Math.Min(1f, Math.Abs(inputX));
			if (!grounded && movement.floatAtRunSpeed) velocity.x = target;
			else velocity.x = Mathf.MoveTowards(velocity.x, target, Math.Max(movement.acceleration, 0.01f) * dt);
		}
		else velocity.x *= 1f - Mathf.Clamp01((drag > 0f ? drag : movement.drag * 0.1f) * 30f * dt);

		// jump
		if (jumpPressed)
		{
			if (grounded) { doubleJumped = false; DoJump(false); }
			else if (jump.canDoubleJump && !doubleJumped) DoJump(true);
		}

		// gravity, the float at the top of a jump and the terminal velocity
		if (stopY) velocity.y = 0f;
		else if (!grounded)
		{
			if (floatTimer > 0f) { floatTimer -= dt; velocity.y = 0f; }
			else
			{
				float before = velocity.y;
				velocity.y += jump.fallVelocity * dt * 30f;
				if (before > 0f && velocity.y <= 0f && jump.jumpFloatingTime > 0f) { velocity.y = 0f; floatTimer = jump.jumpFloatingTime; }
			}
			if (velocity.y < movement.terminalVelocity) velocity.y = movement.terminalVelocity;
		}

		var v = velocity;
		if (!stopX) v.x += extraVelocityX;
		extraVelocityX = 0f;
		if (VelocityToAdd != Vector2.zero) { velocity += VelocityToAdd; v += VelocityToAdd; VelocityToAdd = Vector2.zero; }

		MoveX(v.x * dt);
		MoveY(v.y * dt);
		UpdateState(stunned);
	}

	void MoveX(float dx)
	{
		if (dx == 0f) return;
		var dir = dx > 0 ? RC_Direction.RIGHT : RC_Direction.LEFT;
		float allowed = Math.Abs(dx);
		foreach (var side in sides)
		{
			if (side == null || side.direction != dir) continue;
			foreach (var hit in side.GetAllCollision(layerMask, Math.Abs(dx)))
			{
				Act(hit, side);
				if (!hit.collider.isTrigger) { allowed = Math.Min(allowed, Math.Max(0f, hit.distance - side.distance)); break; }
			}
		}
		if (allowed < Math.Abs(dx)) { velocity.x = 0f; wallJumpDirection = dir; }
		transform.position += new Vector3(Math.Sign(dx) * allowed, 0f, 0f);
	}

	void MoveY(float dy)
	{
		if (dy > 0f)
		{
			float allowed = dy;
			foreach (var head in headColliders)
			{
				if (head == null) continue;
				foreach (var hit in head.GetAllCollision(layerMask, dy))
				{
					Act(hit, head);
					if (!hit.collider.isTrigger) { allowed = Math.Min(allowed, Math.Max(0f, hit.distance - head.distance)); break; }
				}
			}
			if (allowed < dy) velocity.y = 0f;
			transform.position += new Vector3(0f, allowed, 0f);
			return;
		}
		// falling or standing: find the ground under the feet
		float down = -dy;
		float nearest = float.MaxValue;
		Platform ground = null;
		foreach (var feet in feetColliders)
		{
			if (feet == null) continue;
			foreach (var hit in feet.GetAllCollision(layerMask, down + 0.01f))
			{
				Act(hit, feet);
				if (hit.collider.isTrigger) continue;
				float gap = hit.distance - feet.distance;
				if (gap < nearest) { nearest = gap; ground = hit.collider.GetComponent<Platform>(); }
				break;
			}
		}
		// a platform the feet met threw the character up (a spring): it leaves the ground
		if (velocity.y > 0f) { grounded = false; MyParent = null; return; }
		if (nearest <= down + 0.01f)
		{
			transform.position += new Vector3(0f, -Math.Max(nearest, -feetColliders[0].distance), 0f);
			velocity.y = 0f;
			floatTimer = 0f;
			if (!grounded) doubleJumped = false;
			grounded = true;
			MyParent = ground;
		}
		else
		{
			grounded = false;
			MyParent = null;
			transform.position += new Vector3(0f, dy, 0f);
		}
	}

	void Act(RaycastHit2D hit, RaycastCollider2D ray)
	{
		var platform = hit.collider.GetComponent<Platform>();
		if (platform != null && platform.enabled) platform.DoAction(ray, this);
	}

	void UpdateState(bool stunned)
	{
		CharacterState next;
		if (stunned) next = CharacterState.STUNNED;
		else if (grounded)
		{
			bool landing = state == CharacterState.FALLING || state == CharacterState.JUMPING || state == CharacterState.DOUBLE_JUMPING || state == CharacterState.AIRBORNE;
			if (landing) next = CharacterState.GROUNDED;
			else if (Math.Abs(velocity.x) < 0.01f) next = CharacterState.IDLE;
			else next = Math.Abs(velocity.x) > movement.walkSpeed * 0.5f ? CharacterState.RUNNING : CharacterState.WALKING;
		}
		else if (velocity.y > 0f) next = state == CharacterState.DOUBLE_JUMPING ? CharacterState.DOUBLE_JUMPING : CharacterState.JUMPING;
		else next = CharacterState.FALLING;
		SetState(next);
	}

	void SetState(CharacterState next)
	{
		if (next == state) return;
		var previous = state;
		state = next;
		if (CharacterAnimationEvent != null) CharacterAnimationEvent(next, previous);
	}
}
