/*
 * Drives an urchin platform that can patrol, apply its effect and fire. When useDoTween is set,
 * DOMove tweens move it back and forth between LeftPoint and RightPoint, and each leg's completion
 * callback flips its scale and starts the opposite leg. A local player's first contact applies the
 * props effect. UrchinFire reacts to a hit with audio and animation. On map series "07" it pauses
 * the patrol, holds, then resumes. Elsewhere it plays "fanu" once and then swaps the circle
 * collider for MaxStateCollider2D.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// urchins platform class
    /// </summary>
    public class ObstacleUrchinPlatform : PassivePropsPlatform
    {
        public SkeletonAnimation skeletonAnimation;//spine played animation

        /// <summary>
        /// The circle collider is disabled and the edge collider enabled 0.167 seconds after the
        /// first non-"07" fire.
        /// </summary>
        public CircleCollider2D circleCollider2D;
        public EdgeCollider2D MaxStateCollider2D;

        /// <summary>
        /// Gates the whole patrol, including the pause and resume in OnEnable and OnDisable.
        /// </summary>
        public bool useDoTween;
        /// <summary>
        /// This many seconds are passed to every DOMove, so each leg between the two points takes
        /// this long.
        /// </summary>
        [Tooltip("动画播放一次的时间")]
        public float duraction = 6.0f;

        public Transform LeftPoint;
        public Transform RightPoint;


        /// <summary>
        /// x = -1 mirrors the object. It is applied on reaching LeftPoint, just before the leg
        /// toward RightPoint starts.
        /// </summary>
        private Vector3 faceRight = new Vector3(-1.0F, 1.0F, 1.0F);
        private Vector3 faceLeft = new Vector3(1.0F, 1.0F, 1.0F);
        /// <summary>
        /// Holds only the current leg's tween, because TargetMove replaces it at the start of each
        /// leg.
        /// </summary>
        private DG.Tweening.Tweener MyTweener;


        /// <summary>
        /// Lists the local players already affected, so each one gets the effect once.
        /// </summary>
        private List<PlayerController> playerList = new List<PlayerController>();
        private AudioSource audioSource;
        /// <summary>
        /// Once set, the non-"07" fire never plays again; this class doesn't reset it.
        /// </summary>
        private bool isAction = false;

        /// <summary>
        /// Missing inspector references are filled from components on the same GameObject. The
        /// patrol starts with a leg toward LeftPoint.
        /// </summary>
        protected override void DoStart()
        {
            audioSource = GetComponent<AudioSource>();

            if (skeletonAnimation == null)
            skeletonAnimation = GetComponent<SkeletonAnimation>();

            if (circleCollider2D == null)
                circleCollider2D = GetComponent<CircleCollider2D>();

            if (useDoTween)
            {
                MoveLeft(LeftPoint, duraction);
            }
        }

        public void OnEnable()
        {
            if (useDoTween)
            {
                // MyTweener is still null until DoStart has run, so an early OnEnable resumes
                // nothing.
                if (MyTweener != null)
                    MyTweener.Play();
            }
        }

        public void OnDisable()
        {
            if (useDoTween)
            {
                if (MyTweener != null)
                    MyTweener.Pause();
            }

        }

        private void TargetMove(Transform TargetPoint, float duraction, TweenCallback callback)
        {
            // DOMove moves the world position to the target over duraction seconds, then invokes
            // the callback.
            MyTweener = transform.DOMove(TargetPoint.position, duraction).OnComplete(callback);
        }

        private void MoveLeft(Transform TargetPoint, float duraction)
        {
            // MoveLeft and MoveRight call each other from completion callbacks. This makes an
            // endless back-and-forth patrol that never nests on the stack.
            TargetMove(TargetPoint, duraction, () =>
            {
                transform.localScale = faceRight;
                MoveRight(RightPoint, duraction);
            });
        }

        private void MoveRight(Transform TargetPoint, float duraction)
        {
            TargetMove(TargetPoint, duraction, () =>
            {
                transform.localScale = faceLeft;
                MoveLeft(LeftPoint, duraction);
            });
        }


        private void UrchinColliderFire()
        {
            StartCoroutine(UrchineColliderFireInternal());
        }

        IEnumerator UrchineColliderFireInternal()
        {
            // The colliders switch only after this 0.167 second wait, not at the moment of the
            // hit.
            yield return new WaitForSeconds(0.167f);
            if (circleCollider2D != null)
            {
                circleCollider2D.enabled = false;
            }

            if (MaxStateCollider2D != null)
            {
                MaxStateCollider2D.enabled = true;
            }

        }

        public void UrchinFire(PlayerController player)
        {
            PlayPlatformAudio(audioSource);
            // Not guarded by isAction: on series "07" every hit restarts "hold" and schedules its
            // own return to idle.
            if (Global.CurrentMapSeries.Equals("07"))
            {
                // The patrol tween must exist here, so this branch relies on useDoTween having
                // started it.
                MyTweener.Pause();
                skeletonAnimation.state.SetAnimation(0, "hold", false);
                var holdDelay = .75f + .25f + .33f;
                var fireDelay = 1.5f;
                // 0.75 + 0.25 + 0.33 = 1.33 for the hold, plus 1.5 for the fire, gives 2.83
                // seconds before idle resumes.
                StartCoroutine(DelayDoIdle(fireDelay + holdDelay));
            }
            else
            {
                if (!isAction)
                {
                    isAction = true;
                    skeletonAnimation.state.SetAnimation(0, "fanu", false);
                    UrchinColliderFire();
                }
            }
        }

        IEnumerator DelayDoIdle(float delaytime)
        {
            yield return new WaitForSeconds(delaytime);
            // Idle loops and the patrol resumes from where it was paused.
            skeletonAnimation.state.SetAnimation(0, "idle", true);
            MyTweener.Play();

        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            PlayerController playerController = character.gameObject.GetComponent<PlayerController>();
            // Only the locally controlled player applies the effect. Remote players are never
            // added to the list.
            if (playerController.IsControlledLocally)
            {
                if (!playerList.Contains(playerController))
                {
                    playerList.Add(playerController);
                    this.Props.ApplyEffect(playerController);
                }
            }
        }
    }
}
