/*
 * Plays a one-shot foot effect when the character makes a first jump or the player speeds up, and
 * shows or hides the shadow by movement state. Start caches the parent and local poses, hides the
 * effect, and subscribes to the animator, controller and player events. Jump and Speed unparent
 * the effect so it stays in world space while the character moves away. When the clip ends,
 * OnAnimationCompleted hides it and reattaches it at its cached local position.
 */
using UnityEngine;


public class CharacterFootAnimation : MonoBehaviour
{
	
	public tk2dSpriteAnimator Animator;
		
	public tk2dSprite Shadow;

	public RaycastCharacterController2D Controller;

    public PlayerController Player;

    /// <summary>
    /// Captured in Start and restored after each detached playback, so the effect always returns to
    /// the same parent.
    /// </summary>
    private Transform myParent = null;
	
	private Vector3 initialPosition;

	private Vector3 initialShadowPosition;

	void Start()
	{	
        myParent = transform.parent;

		initialPosition = transform.localPosition;

		initialShadowPosition = Shadow.transform.localPosition;

		// Kept off until a jump or speed-up plays a clip, and turned off again when that clip
		// completes.
		Animator.enabled=false;
		
		Animator.AnimationCompleted+=OnAnimationCompleted;

        renderer.enabled = false;

		Controller.CharacterJumpEvent += Jump;

        Controller.CharacterAnimationEvent += CharacterAnimationEvent;

        Player.PlayerEvent += Speed;
    }
		
		
    void CharacterAnimationEvent(CharacterState state, CharacterState previousState)
    {
        // Reacts only to real state changes. The shadow shows for idle, walking and running and
        // hides for any other state.
        if (state != previousState)
        {
            bool isState = false;
            switch (state)
            {
                case CharacterState.IDLE:
                    isState = true;
                    break;
                case CharacterState.WALKING:
                    isState = true;
                    break;
                case CharacterState.RUNNING:
                    isState = true;
                    break;
            }

            if (isState)
            {
                Shadow.renderer.enabled = true;
            }
            if (!isState)
            {              
                Shadow.renderer.enabled = false; 
            }
        }
    }
	
	void Jump(float x, float y, Vector2 velocity, bool doubleJump)
	{
        // A double jump does not replay the effect.
        if (!doubleJump)
        {
            Animator.enabled = true;

            renderer.enabled = true;

            Animator.Play("jump");

            transform.parent = null;
        }
	}

    void Speed(PlayerEventType eventType)
    {
        if (eventType == PlayerEventType.SpeedUp)
        {
            Animator.enabled = true;
            renderer.enabled = true;
            Animator.Play("speed");
            transform.parent = null;
        }

    }

    /// <summary>
    /// Runs after either clip ends and undoes the detach. The rotation is reset because the effect
    /// may have turned while it had no parent.
    /// </summary>
    void OnAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        renderer.enabled = false;
        transform.parent = myParent;
        transform.localPosition = initialPosition;
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        Animator.enabled = false;
    }
}
