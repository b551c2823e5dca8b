/*
 * Drives a player's Spine skeleton from character-state events, choosing body, attachment and face
 * animations by state and speed. Start hooks the parent controller's event to
 * CharacterAnimationEvent, checks the skeleton data for optional animations, finds the optional
 * rocket and thunder skeletons, and then shows Idle. Each event sets the playback speed from the
 * player's velocity and dispatches to Run, Jump, Fall, Stun and similar methods. These set track 0
 * and mirror it on track 1 through SetExtraTrack1Animation. The Enable methods switch between the
 * main, rocket and thunder skeletons so that only the chosen one stays enabled. Several steps are
 * scheduled by method name with Invoke, so those names must stay in step with the methods.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;

public class PlayerSpineAnimator : PlayerAnimatorBase
{
	/// <summary>
	/// Track 0 carries the body animation, track 1 the matching "_1" attachment animations, and
	/// track 2 the face. The methods below pass these indexes as the literals 0, 1 and 2.
	/// </summary>
	private const int MainTrack = 0;
	private const int AttachmentTrack = 1;
	private const int FaceTrack = 2;

	public RaycastCharacterController2D Controller;
	public PlayerController Player;
	public SkeletonAnimation Skeleton;
	[Tooltip("the ghost object of player,before the game start,it was the disable state")]
	public SkeletonGhost PlayerGhost;	
	
	private SkeletonAnimation rocketAnimation;
	/// <summary>
	/// The rocket and thunder flags are set when the matching child is found in Start, and they
	/// guard every later toggle of those skeletons.
	/// </summary>
	private bool hasRocketAnimation;

	private SkeletonAnimation thunderAnimation;
	private bool hasThunderAnimation;

	/// <summary>
	/// These capability flags are filled in Start from whether the skeleton data contains run_1,
	/// cantjump, run3 and face_1. Skeletons lacking one of these skip the attachment, lose-control,
	/// speed-level or face animations respectively.
	/// </summary>
	private bool HasTrack1Animation;
	private bool HasLoseControlAnimation;

	private bool HasSpeedLevels;
	private int currentSpeedLevel = 1;

	private bool HasFaceAnimations;

	/// <summary>
	/// This is set when a ghost hide was requested during a speed effect. Update retries the hide
	/// once the effect has ended.
	/// </summary>
	private bool isUpdate = false;


	void Start()
	{
		if(transform.parent != null)
		{
			Controller = transform.parent.gameObject.GetComponent<RaycastCharacterController2D>();
			Player = transform.parent.gameObject.GetComponent<PlayerController>();
		}
		Skeleton = GetComponent<SkeletonAnimation>();

		if(PlayerGhost == null)
		{
			// Without an assigned ghost, a child named GhostRoot must exist, or this lookup fails.
			PlayerGhost = transform.FindChild("GhostRoot").GetComponent<SkeletonGhost>();
		}

		renderer.sortingOrder = 3;
		if(Controller != null)
		{
			// Subscribing to the parent controller makes its state changes reach
			// CharacterAnimationEvent.
			Controller.CharacterAnimationEvent += CharacterAnimationEvent;
		}
		if(Player != null)
		{
			Player.FindAnimator();
		}
		if(Skeleton.state.Data.SkeletonData.FindAnimation(_Track1Run1) != null)
		{
			HasTrack1Animation = true;
		}
		if(Skeleton.state.Data.SkeletonData.FindAnimation(_CantJump0) != null)
		{
			HasLoseControlAnimation = true;
		}
		if(Skeleton.state.Data.skeletonData.FindAnimation(_Run3) != null)
		{
			HasSpeedLevels = true;
		}
		if(Skeleton.state.Data.skeletonData.FindAnimation(_Face1) != null)
		{
			HasFaceAnimations = true;
		}

		Transform t = transform;
		Transform rocketTransform = t.FindChild(_RocketBone);
		if(rocketTransform != null)
		{
			rocketAnimation = rocketTransform.GetComponent<SkeletonAnimation>();
			hasRocketAnimation = true;
		}
		Transform thunderTransform = t.FindChild(_ThunderBone);
		if(thunderTransform != null)
		{
			thunderAnimation = thunderTransform.GetComponent<SkeletonAnimation>();
			hasThunderAnimation = true;
		}



		// The rocket and thunder skeletons may sit on this object or on the parent. The parent is
		// searched only for the ones not found here.
		if(transform.parent != null)
		{
			if(rocketAnimation == null)
			{
				t = transform.parent;
				rocketTransform = t.FindChild(_RocketBone);
				if(rocketTransform != null)
				{
					rocketAnimation = rocketTransform.GetComponent<SkeletonAnimation>();
					hasRocketAnimation = true;
				}
			}
			if(thunderAnimation == null)
			{
				t = transform.parent;
				thunderTransform = t.FindChild(_ThunderBone);
				if(thunderTransform != null)
				{
					thunderAnimation = thunderTransform.GetComponent<SkeletonAnimation>();
					hasThunderAnimation = true;
				}
			}
		}

		Idle();
	}

	public override void ShowGhost(float delayTime2HideGhost)
	{
		ShowGhostInteral();
		// HideGhostInternal is scheduled by its name, so renaming that method silently stops the
		// delayed hide.
		Invoke("HideGhostInternal", delayTime2HideGhost);
	}

	public override void HideGhost()
	{
		HideGhostInternal();
	}

	private void HideGhostInternal()
	{
		// While a speed effect is active the ghost stays visible. The request is remembered in
		// isUpdate and carried out later by Update.
		if (Player != null && Player.IsInSpeedEffect)
		{
			isUpdate = true;
			return;
		}
		PlayerGhost.enabled = false;
	}

	private void ShowGhostInteral()
	{
		PlayerGhost.enabled = true;
	}

	private void Update()
	{
		if (isUpdate && !Player.IsInSpeedEffect)
		{
			isUpdate = false;
			HideGhostInternal();
		}
	}

//	SPINE ANIMATIONS

	private const string _RocketBone = @"rocket";
	private const string _ThunderBone = @"thunder";
	
	//player loop animations
	private const string _Run1 = @"run";
	private const string _Run2 = @"run2";
	private const string _Run3 = @"run3";
	private const string _Idle = @"idle";
	private const string _CantJump0 = @"cantjump";
	private const string _Win = @"win";

	//attachment track run animation
	private const string _Track1Run1 = @"run_1";
	
	//single animations, used with add animations, play on top
	private const string _Land = @"luodi";

	//two set of animations, single and add animations on top, NOT ON LOOP
	private const string _JumpUp = @"jumpup";
	private const string _JumpUpMid = @"jumpmid";
	private const string _JumpDown = @"jumpdown";
	private const string _DoubleJumpUp = @"jumpgun";

	//face animations used at face track
	private const string _Face1 = @"face_1";
	private const string _Face2 = @"face_2";
	private const string _Face3 = @"face_3";
	
	private const string _Fail = @"fail";
	private const string _Stop = @"stop";

	private string[] Track0Auto = { "idle", "run", "run2", "run3", "cantjump", "win" };
	/// <summary>
	/// The three arrays are parallel, so one random index picks an entry in each: index 2 gives
	/// run2, run_1 and face_2. Empty face entries clear the face track.
	/// </summary>
	private string[] Track1Auto = { "idle_1", "run_1", "run_1", "run_1", "cantjump_1", "win_1" };
	private string[] Track2Auto = { "face_1", "face_1", "face_2", "face_3", "", "" };
	
	private CharacterState PreviousState;
	/// <summary>
	/// Remembers whether the latest jump was a double jump, so that landing can play the land
	/// animation.
	/// </summary>
	private CharacterState LastJumpState = CharacterState.JUMPING;
	
	private bool ignoreNextAutoAnimation;
	private string lastTrack0Animation;

	private Random random;

	public void CharacterAnimationEvent(CharacterState state, CharacterState previousState)
	{
		UpdateTimeScale();

		PreviousState = previousState;
		// Unchanged states are ignored except RUNNING, which is dispatched again on every event so
		// the run animation can follow speed-level changes.
		if(state != previousState || state == CharacterState.RUNNING)
		{
			if(state == CharacterState.JUMPING || state == CharacterState.DOUBLE_JUMPING)
			{
				LastJumpState = state;
			}
			switch(state)
			{
			case CharacterState.RUNNING:
				Run(previousState);
				break;
			case CharacterState.JUMPING:
				Jump();
				break;
			case CharacterState.DOUBLE_JUMPING:
				DoubleJump();
				break;
			// AIRBORNE keeps the current animation. Fall later reads it as PreviousState to play
			// the mid-jump transition.
			case CharacterState.AIRBORNE:
				break;
			case CharacterState.FALLING:
				Fall();
				break;
			case CharacterState.STUNNED:
				Stun();
				break;
			case CharacterState.IDLE:
				Idle();
				break;
			case CharacterState.WALKING:
				Walk();
				break;
			}
		}
	}

	private void UpdateTimeScale()
	{
		if(Player != null)
		{
			// Playback speed is horizontal velocity divided by 35, with a floor of 1.2. A velocity
			// of 70 gives 2.0, while 35 or any negative speed gives 1.2.
			float newTimeScale = Player.Velocity.x / 35.0f;
			if(newTimeScale <= 1.2f)
			{
				newTimeScale = 1.2f;
			}
			Skeleton.timeScale = newTimeScale;
		}
	}

	public void StartAutoAnimation()
	{
		//		start auto animations here
		InvokeRepeating("AutoAnimation", 1, 2);
	}

	public void SwitchAutoAnimation()
	{
		// Runs one switch now and then skips the next scheduled tick, so the new animation isn't
		// replaced straight away.
		ignoreNextAutoAnimation = false;
		AutoAnimation();
		ignoreNextAutoAnimation = true;
	}

	private void AutoAnimation()
	{
		if(ignoreNextAutoAnimation)
		{
			ignoreNextAutoAnimation = false;
			return;
		}

		if(random == null)
		{
			random = new Random();
		}

		string Track0, Track1, Track2;

		Track0 = null;
		Track1 = null;
		Track2 = null;
		int index = 0;

		// Picks random indexes until the track 0 name is non-null, differs from
		// lastTrack0Animation and exists in this skeleton.
		while(Track0 == null || Track0.Equals(lastTrack0Animation) || Skeleton.state.Data.skeletonData.FindAnimation(Track0) == null)
		{
			index = UnityEngine.Random.Range(0, Track0Auto.Length);
			Track0 = Track0Auto[index];
		}

		Track1 = Track1Auto[index];
		Track2 = Track2Auto[index];

		Skeleton.state.SetAnimation(0, Track0, true);

		if(!string.IsNullOrEmpty(Track1))
		{
			SetExtraTrack1Animation(1, Track1, true);
		}
		if(!string.IsNullOrEmpty(Track2) && Skeleton.state.Data.skeletonData.FindAnimation(Track2) != null)
		{
			Skeleton.state.SetAnimation(2, Track2, true);
		}
		else
		{
			Skeleton.state.ClearTrack(2);
		}
	}

	public override void PlayerIdle()
	{
		Idle();
	}

	public void InvokeAnimation(string animationMethodName, float delay)
	{
		// A pending Reset is cancelled first so it can't override the animation scheduled here.
		CancelInvoke("Reset");
		Invoke(animationMethodName, delay);
	}

	public void Reset()
	{
		TrackEntry entry = Skeleton.state.GetCurrent(0);
		if(entry != null)
		{
			// An idle main track is reset at once. Any other animation stops looping, and the
			// reset waits for its End event.
			if(entry.animation.name.Equals("idle"))
			{
				EnableMainAnimation();
				SetFace(_Face1);
			}
			else
			{
				Skeleton.state.GetCurrent(0).End += OnAnimeEnd;
				entry.Loop = false;
			}
		}
		else
		{
			ResetInternal();
		}
	}

	private void OnAnimeEnd(Spine.AnimationState state, int index)
	{
		// Invoke with zero delay runs ResetInternal later, rather than from inside Spine's End
		// callback.
		Invoke("ResetInternal", 0);
	}

	private void ResetInternal()
	{
		Idle();
		SetFace(_Face1);
	}

	public void Idle()
	{
		EnableMainAnimation();

		//Control is enable only if start aready
		//if not start view the player as if idle
		if (Player != null && Player.CharacterInput.isStart)
		{
			// Once the game has started, Idle never shows the idle pose. It runs while the player
			// is racing, then shows Win or Fail once the player has passed the finish line or is
			// disabled.
			if (!Player.HasPassedFinishingLine && !Player.HasDisableBehaviour)
			{
				Run(CharacterState.RUNNING);
			}
			else if (Player.IsMyGroupWin)
			{
				Win();
			}
			else
			{

				Fail();
			}
		}
		else
		{
			Skeleton.state.SetAnimation(0, _Idle, true);
			SetExtraTrack1Animation(1, _Idle + "_1", true);
		}
	}

	public void SetFace(string face)
	{
		if(Skeleton.state.Data.skeletonData.FindAnimation(face) != null)
		{
			Skeleton.state.SetAnimation(2, face, true);
		}
	}
	
	public void Slide(CharacterState previousState)
	{
	}

	public void Walk()
	{
		Run();
	}

	//called every control, we use it to calc speed too
	public override void Run()
	{
		UpdateTimeScale();
		Run(CharacterState.RUNNING);
	}

	public void Run(CharacterState previousState)
	{
		EnableMainAnimation();

		// The branches below read the PreviousState field from the last event, not the
		// previousState parameter.
		if (Player.CharacterInput.enabled) {
			Player.CheckDirection(Vector3.one);
			// Landing from a double jump plays the land animation once and then queues the looped
			// run. LastJumpState is reset so that the next plain landing skips it.
			if (previousState == CharacterState.FALLING && LastJumpState == CharacterState.DOUBLE_JUMPING)
			{
				Skeleton.state.SetAnimation(0, _Land, false);
				Skeleton.state.AddAnimation(0, GetCurrentRunAnimation(), true, 0f);
				LastJumpState = CharacterState.JUMPING;
  			} 
			else
			{
				string runAnimation = GetCurrentRunAnimation();
				Vector2 speed = Player.Velocity;
				// With no horizontal speed, or after sliding, the base run is used. The
				// current-name check keeps a looping animation from restarting on every call.
				if (speed.x == 0 || PreviousState == CharacterState.SLIDING)
				{
					if (Skeleton.state.GetCurrent(0) == null || Skeleton.state.GetCurrent(0).Animation == null || !Skeleton.state.GetCurrent(0).Animation.Name.Equals(_Run1))
					{
						Skeleton.state.SetAnimation(0, _Run1, true);
						if(HasFaceAnimations)
						{
							Skeleton.state.SetAnimation(2, _Face1, true);
						}
					}
				}
				else if (Player.Velocity.x > 0 || PreviousState == CharacterState.RUNNING)
				{
					// Moving right, or continuing a run, starts the speed-level run and its face
					// only when that run isn't already playing.
					if (Skeleton.state.GetCurrent(0) == null || Skeleton.state.GetCurrent(0).Animation == null || !Skeleton.state.GetCurrent(0).Animation.Name.Equals(runAnimation))
					{
						Skeleton.state.SetAnimation(0, runAnimation, true);
						SetFaceAnimation();
					}
				}
			}

			SetExtraTrack1Animation(1, _Run1 + "_1", true);
		}		
		else
		{
			// Without input control the face is cleared and the looped cantjump is shown, or a
			// single stop if the skeleton lacks cantjump.
			ClearFaceAnimation();
			if(HasLoseControlAnimation)
			{
				Skeleton.state.SetAnimation(0, _CantJump0, true);
			}
			else
			{
				Skeleton.state.SetAnimation(0, _Stop, false);
			}
		}		
	}

	public void Jump()
	{
		EnableMainAnimation();
		Skeleton.state.SetAnimation(0, _JumpUp, false);
		SetExtraTrack1Animation(1, _JumpUp + "_1", true);
	}

	public void DoubleJump()
	{
		EnableMainAnimation();
		Skeleton.state.SetAnimation(0, _DoubleJumpUp, false);
		// The double-jump animation plays once and then hands over to the normal jump-up.
		Skeleton.state.AddAnimation(0, _JumpUp, false, 0f);
		SetExtraTrack1Animation(1, _JumpUp + "_1", true);
	}
	
	public void Fall()
	{
		EnableMainAnimation();
		ClearFaceAnimation();
		if (Player.CharacterInput.enabled)
		{
			// Only a fall that follows AIRBORNE plays the mid-jump and then the looped jump-down.
			// Other falls leave track 0 unchanged.
			if (PreviousState == CharacterState.AIRBORNE)
			{
				Skeleton.state.SetAnimation(0, _JumpUpMid, false);
				Skeleton.state.AddAnimation(0, _JumpDown, true, 0f);
				SetExtraTrack1Animation(1, _JumpDown + "_1", true);
			} 
		}
		else if(HasLoseControlAnimation)
		{
			Skeleton.state.SetAnimation(0, _CantJump0, true);
		}
		else
		{
			Skeleton.state.SetAnimation(0, _Stop, false);
		}
	}
	
	public void Win()
	{
		EnableMainAnimation();
		ClearFaceAnimation();
		Skeleton.state.SetAnimation(0, _Win, true);
		SetExtraTrack1Animation(1, _Win + "_1", true);
	}

	public void Fail()
	{
		EnableMainAnimation();
		ClearFaceAnimation();
		Skeleton.state.SetAnimation(0, _Fail, true);
		SetExtraTrack1Animation(1, _Fail + "_1", true);
	}

	public void Stun()
	{
		// Rocket, SoapMachine and SpecialSkill09 show the rocket skeleton, and Thunder and
		// PowerGrid show the thunder skeleton. Every other prop plays the hit animation.
		if(Player.EffectiveProps == PropsType.Rocket || Player.EffectiveProps == PropsType.SoapMachine || Player.EffectiveProps == PropsType.SpecialSkill09)
		{
			Bomb();
		}
		else if(Player.EffectiveProps == PropsType.Thunder || Player.EffectiveProps == PropsType.PowerGrid)
		{
			Thunder();
		}
		else
		{
			Hit();
		}
	}

	public void Bomb()
	{
		ClearFaceAnimation();
		// Disable main skeleton && Enable rocket skeleton
		if(rocketAnimation != null)
		{
			EnableRocketAnimation();
			rocketAnimation.state.SetAnimation(0, "zhahei", true);
		}
	}

	public void Thunder()
	{
		ClearFaceAnimation();
		if(thunderAnimation != null)
		{
			EnableThunderAnimation();
			thunderAnimation.state.SetAnimation(0, "chudian", true);
		}
	}

	public void Hit()
	{
		EnableMainAnimation();
		
		// Original composite animation (dropping)
		Skeleton.state.SetAnimation(0, "hit", false);
		// The hit plays once and then settles into a looped stop.
		Skeleton.state.AddAnimation(0, "stop", true, 0f);
		
		// Composite track 1 animation
		SetExtraTrack1Animation(1, "hit_1", true);
	}

	private string GetCurrentRunAnimation()
	{
		string runAnimation = _Run1;
		
		if(!HasSpeedLevels)
			return runAnimation;
		
		// Speed levels 1 to 3 select run, run2 and run3. Any other level, or a skeleton without
		// run3, keeps run.
		switch(Player.CurrentSpeedLevel)
		{
		case 1:
			runAnimation = _Run1;
			break;
		case 2:
			runAnimation = _Run2;
			break;
		case 3:
			runAnimation = _Run3;
			break;
		}

		return runAnimation;
	}

	private string GetCurrentFaceAnimation()
	{
		string faceAnimation = _Face1;
		
		if(!HasFaceAnimations)
			return faceAnimation;
		
		// The face follows the same speed levels as the run: face_1, face_2 and face_3.
		switch(Player.CurrentSpeedLevel)
		{
		case 1:
			faceAnimation = _Face1;
			break;
		case 2:
			faceAnimation = _Face2;
			break;
		case 3:
			faceAnimation = _Face3;
			break;
		}
		
		return faceAnimation;
	}

	private void SetFaceAnimation()
	{
		if(HasFaceAnimations)
		{
			Skeleton.state.SetAnimation(2, GetCurrentFaceAnimation(), true);
		}
	}

	private void ClearFaceAnimation()
	{
		Skeleton.state.ClearTrack (2);
	}

	private void SetExtraTrack1Animation(int trackIndex, string animation, bool loop)
	{
		// Skeletons without run_1 leave track 1 untouched. When run_1 exists, a missing variant
		// such as hit_1 clears track 1, so the previous attachment animation doesn't keep playing.
		if(HasTrack1Animation)
		{
			Spine.Animation a = Skeleton.state.Data.SkeletonData.FindAnimation(animation);
			if(a != null)
			{
				Skeleton.state.SetAnimation(trackIndex, a, loop);
			}
			else
			{
				Skeleton.state.ClearTrack(trackIndex);
			}
		}
	}
	
	private void EnableThunderAnimation()
	{
		// Hides the ghost and turns off the main and rocket skeletons so only thunder renders.
		// Each component is toggled together with its renderer.
		HideGhostInternal();

		if(Skeleton.enabled)
		{
			Skeleton.enabled = false;
			Skeleton.renderer.enabled = false;
		}

		if(hasThunderAnimation && !thunderAnimation.enabled)
		{
			thunderAnimation.enabled = true;
			thunderAnimation.renderer.enabled = true;
		}

		if(hasRocketAnimation && rocketAnimation.enabled)
		{
			rocketAnimation.enabled = false;
			rocketAnimation.renderer.enabled = false;
		}
	}

	private void EnableMainAnimation()
	{
		// Turns the main skeleton back on and switches off the rocket and thunder skeletons, both
		// the component and its renderer.
		if(!Skeleton.enabled)
		{
			Skeleton.enabled = true;
			Skeleton.renderer.enabled = true;
		}
		if(hasThunderAnimation && thunderAnimation.enabled)
		{
			thunderAnimation.enabled = false;
			thunderAnimation.renderer.enabled = false;
		}
		if(hasRocketAnimation && rocketAnimation.enabled)
		{
			rocketAnimation.enabled = false;
			rocketAnimation.renderer.enabled = false;
		}
	}

	private void EnableRocketAnimation()
	{
		// Hides the ghost and leaves only the rocket skeleton rendering.
		HideGhostInternal();

		if(Skeleton.enabled)
		{
			Skeleton.enabled = false;
			Skeleton.renderer.enabled = false;
		}

		if(hasThunderAnimation && thunderAnimation.enabled)
		{
			thunderAnimation.enabled = false;
			thunderAnimation.renderer.enabled = false;
		}

		if(hasRocketAnimation && !rocketAnimation.enabled)
		{
			rocketAnimation.enabled = true;
			rocketAnimation.renderer.enabled = true;
		}
	}

}
