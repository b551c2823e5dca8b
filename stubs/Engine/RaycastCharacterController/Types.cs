// Stand-in for the platform-controller asset (Raycast Character Controller): the character states, the movement,
// jump, wall, slope, climb, crouch, ledge and swim details, the input the controller reads, the raycast
// colliders (3D and 2D) that probe the level from the character, and the platforms a ray can hit. The game's
// RaycastCharacterController (3D, first commit) uses these types; RaycastCharacterController2D is the working
// controller the race runs.
using System;
using UnityEngine;

public enum CharacterState
{
	NONE, IDLE, WALKING, RUNNING, SLIDING, AIRBORNE, JUMPING, DOUBLE_JUMPING, FALLING, GROUNDED, WALL_JUMPING,
	WALL_SLIDING, HOLDING, CLIMBING, CLIMB_TOP_OF_LADDER_UP, CLIMB_TOP_OF_LADDER_DOWN, LEDGE_HANGING, LEDGE_CLIMBING,
	LEDGE_CLIMB_FINISHED, CROUCHING, CROUCH_SLIDING, STUNNED, SWIMMING
}

public enum RC_Direction { NONE, UP, DOWN, LEFT, RIGHT }

public enum StunType { NO_STUN, STOP_INPUT_AND_X_MOVEMENT, STOP_INPUT_AND_Y_MOVEMENT, STOP_INPUT_AND_ALL_MOVEMENT }

public enum MovementStyle { DIGITAL, DIGITAL_WITH_SLIDE, PHYSICS_LIKE }

public enum LadderTopState { CLIMBING_UP, CLIMBING_DOWN, CLIMBING_DOWN_PAUSE, CLIMBING_DOWN_ACTION, FINISHED_UP, FINISHED_DOWN }

public enum LedgeHangingState { HANG, CLIMBING, TRANSITION, FINISHED }

[Serializable]
public class MovementDetails
{
	public MovementStyle movementStyle = MovementStyle.PHYSICS_LIKE;
	public float walkSpeed = 3f;
	public float runSpeed = 5f;
	/// <summary>The run speed as effects change it (slow, speed-up); the character runs at runSpeed scaled by it.</summary>
	public float runSpeedBase = -1f;
	public float walkSpeedBase = -1f;
	public float runSpeedBuff;
	public float acceleration = 30f;
	public float drag = 3f;
	public float terminalVelocity = -12f;
	public float skinSize = 0.01f;
	public bool jumpAtRunSpeed;
	/// <summary>While true the character keeps its run speed in the air (gliding).</summary>
	public bool floatAtRunSpeed;
	public float RunSpeedBase { get { return runSpeedBase; } set { runSpeedBase = value; } }
	public float WalkSpeedBase { get { return walkSpeedBase; } set { walkSpeedBase = value; } }
}

[Serializable]
public class JumpDetails
{
	public bool canDoubleJump = true;
	public float jumpVelocity = 10f;
	public float doubleJumpVelocity = 8f;
	/// <summary>The change of vertical speed per 1/30 s in the air (gravity).</summary>
	public float fallVelocity = -10f;
	public float drag;
	public float jumpHeldTime;
	public float jumpFrameVelocity;
	public float inheritParentVelocityFactor = 1f;
	/// <summary>How long the character hangs at the top of a jump.</summary>
	public float jumpFloatingTime;
	public float jumpTimer;
}

[Serializable]
public class WallDetails
{
	public bool canWallJump;
	public bool canWallSlide;
	public bool easyWallJump;
	public bool wallJumpOnlyInOppositeDirection;
	public Vector2 wallJumpSpeed = new Vector2(8f, 10f);
	public string wallJumpTag = "";
	public float wallJumpTime = 0.25f;
	public float oppositeDirectionTime = 0.1f;
	public float wallSlideAdditionalDistance = 0.1f;
	public float wallSlideGravityFactor = 0.5f;
	public Vector2 edgeDetectionOffset;
}

[Serializable]
public class SlopeDetails
{
	public bool allowSlopes;
	public float maxRotation = 45f;
	public float rotationSpeed = 0.25f;
	public float slopeLookAhead;
}

[Serializable]
public class ClimbDetails
{
	public bool allowClimbing;
	public bool autoStick;
	public float speed = 3f;
	public float horizontalSpeed = 1.5f;
	public int collidersRequired = 1;
	public Vector2 climbOffset;
	public float climbTopAnimationTime = 0.5f;
	public float climbTopDownAnimationTime = 0.5f;
}

[Serializable]
public class CrouchDetails
{
	public bool canCrouch;
	public bool canCrouchJump;
	public bool canCrouchSlide;
	public bool useHeightReduction;
	public float heightReductionFactor = 0.5f;
	public float ignoredSideCollidersHigherThan;
	public float headDetectionDistance;
	public float minVelocityForSlide = 1f;
	public float minVelocityForStopSlide = 0.1f;
	public float slideDrag = 1f;
}

[Serializable]
public class LedgeDetails
{
	public bool canLedgeHang;
	public bool autoGrab;
	public float autoGrabDistance;
	public bool grabOnlyInFacingDirection;
	public bool jumpOnlyInOppositeDirection;
	public float graspPoint;
	public float graspLeeway = 0.1f;
	public Vector3 hangOffset;
	public Vector3 climbOffset;
	public Vector2 edgeDetectionOffset;
	public float climbTime = 0.5f;
	public float transitionTime = 0.2f;
	public float ledgeDropTime = 0.2f;
	public float jumpVelocity = 8f;
	public float oppositeDirectionTime = 0.1f;
}

[Serializable]
public class SwimDetails
{
	public bool canSwim;
	public bool canRun;
	public Vector2 waterResistance = new Vector2(0.5f, 0.5f);
	public float maxYSpeed = 4f;
	public Vector2 swimStrokeAcceleration = new Vector2(2f, 6f);
	public float swimStrokeTime = 0.5f;
	public float gravityOverride = -2f;
}

/// <summary>What the controller reads each frame: the stick (x, y) and the jump button.</summary>
public class RaycastCharacterInput : MonoBehaviour
{
	public float x;
	public float y;
	public bool jumpButtonHeld;
	public bool jumpButtonDown;
	public bool swimButtonDown;
}

/// <summary>Which way the character faces (1 right, -1 left), from its last horizontal movement.</summary>
[Serializable]
public class DirectionChecker
{
	public int CurrentDirection = 1;
	public virtual void UpdateDirection(MonoBehaviour character)
	{
		var input = character.GetComponent<RaycastCharacterInput>();
		if (input == null) return;
		if (input.x > 0) CurrentDirection = 1;
		else if (input.x < 0) CurrentDirection = -1;
	}
}

static class RaycastDirections
{
	public static Vector3 Of(RC_Direction d)
	{
		switch (d)
		{
			case RC_Direction.UP: return Vector3.up;
			case RC_Direction.DOWN: return Vector3.down;
			case RC_Direction.LEFT: return Vector3.left;
			case RC_Direction.RIGHT: return Vector3.right;
			default: return Vector3.zero;
		}
	}
}

/// <summary>A ray from the character (transform + offset) in a direction, distance long, against 3D colliders.</summary>
[Serializable]
public class RaycastCollider
{
	public Transform transform;
	public Vector3 offset;
	public float distance = 0.5f;
	public RC_Direction direction = RC_Direction.DOWN;

	public Vector3 WorldPosition { get { return transform.position + offset; } }
	public Vector3 GetDirection() { return RaycastDirections.Of(direction); }
	Vector3 Origin(float yOffset) { return WorldPosition + new Vector3(0f, yOffset, 0f); }

	public bool IsColliding(int layerMask) { return IsColliding(layerMask, 0f, 0f); }
	public bool IsColliding(int layerMask, float extraDistance) { return IsColliding(layerMask, extraDistance, 0f); }
	public bool IsColliding(int layerMask, float extraDistance, float yOffset)
	{
		return Physics.Raycast(Origin(yOffset), GetDirection(), distance + extraDistance, layerMask);
	}
	public RaycastHit GetCollision(int layerMask) { return GetCollision(layerMask, 0f); }
	public RaycastHit GetCollision(int layerMask, float extraDistance)
	{
		Physics.Raycast(WorldPosition, GetDirection(), out var hit, distance + extraDistance, layerMask);
		return hit;
	}
	public RaycastHit[] GetAllCollision(int layerMask) { return GetAllCollision(layerMask, 0f); }
	public RaycastHit[] GetAllCollision(int layerMask, float extraDistance) { return Physics.RaycastAll(WorldPosition, GetDirection(), distance + extraDistance, layerMask); }
	public void DrawRayCast() { }
}

/// <summary>A ray from the character (transform + offset) in a direction, distance long, against 2D colliders.</summary>
[Serializable]
public class RaycastCollider2D
{
	public Transform transform;
	public Vector3 offset;
	public float distance = 0.5f;
	public RC_Direction direction = RC_Direction.DOWN;

	public Vector3 WorldPosition { get { return transform.position + offset; } }
	public Vector3 GetDirection() { return RaycastDirections.Of(direction); }

	public bool IsColliding(int layerMask) { return IsColliding(layerMask, 0f); }
	public bool IsColliding(int layerMask, float extraDistance) { return GetCollision(layerMask, extraDistance).collider != null; }
	public RaycastHit2D GetCollision(int layerMask) { return GetCollision(layerMask, 0f); }
	/// <summary>The nearest non-trigger 2D collider the ray meets that is not the character's own.</summary>
	public RaycastHit2D GetCollision(int layerMask, float extraDistance)
	{
		foreach (var hit in GetAllCollision(layerMask, extraDistance)) if (!hit.collider.isTrigger) return hit;
		return new RaycastHit2D();
	}
	public RaycastHit2D[] GetAllCollision(int layerMask) { return GetAllCollision(layerMask, 0f); }
	/// <summary>Every 2D collider the ray meets, triggers too, but the character's own; the nearest first.</summary>
	public RaycastHit2D[] GetAllCollision(int layerMask, float extraDistance)
	{
		var all = Physics2D.RaycastAll(WorldPosition, GetDirection(), distance + extraDistance, layerMask);
		return Array.FindAll(all, h => !h.collider.transform.IsChildOf(transform.root));
	}
	public void DrawRayCast() { }
}

/// <summary>Something the character stands on or runs into: the controller calls DoAction when its ray hits it.</summary>
public class Platform : MonoBehaviour
{
	protected Transform myTransform { get { return transform; } }
	public Vector3 velocity;
	public bool overrideX;
	public bool overrideY;
	public bool overrideAnimation;
	public int PlatformId;

	void Start() { DoStart(); }
	void Update() { DoUpdate(); }
	protected virtual void DoStart() { }
	protected virtual void DoUpdate() { Move(); }
	protected virtual void Move() { if (velocity != Vector3.zero) transform.Translate(velocity * Time.deltaTime, Space.World); }

	public virtual void DoAction(RaycastCollider collider, MonoBehaviour character) { }
	public virtual Transform ParentOnStand(MonoBehaviour character) { return null; }
	public virtual CharacterState GetAnimationState(MonoBehaviour character) { return CharacterState.NONE; }

	/// <summary>Called by the 2D controller when one of its rays hits this platform.</summary>
	public virtual void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character) { }
	public virtual Transform ParentOnStand(RaycastCharacterController2D character) { return null; }
}

public class TopStepPlatform : Platform { }

public class RopeControl : MonoBehaviour
{
	public float jumpFlattenFactor = 1f;
	public float ropeVelocityFactor = 1f;
}
public class Rope : Platform
{
	public RopeControl control;
}

public class LadderControl : MonoBehaviour
{
	public bool ShouldPlayLedgeClimb(MonoBehaviour character) { return false; }
}

public class Ladder : Platform
{
	public LadderControl control;
}

public class LadderCollider : Ladder
{
	public float LedgeClimbHeight;
}
