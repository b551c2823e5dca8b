/*
 * Handles a road piece that a local player triggers once and that then falls, breaks or flies up.
 * DoAction applies the props effect on any contact or only on a DOWN-facing contact, depending on
 * isTriggerAllSides. RoadsFalling plays a sound for the local player and acts on RoadType.
 * FallDown adds a Rigidbody2D after DelayTime so physics drops the piece. Breakable destroys it
 * after 0.5 seconds and plays SpecialEffect. FlyingUp removes any Rigidbody2D after DelayTime and
 * plays the spine clip.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class OneTimeRoadPlatform : PassivePropsPlatform
    {
        /// <summary>
        /// Holds the controller from the most recent new character, even one that got no effect.
        /// RoadsFalling uses it for the sound.
        /// </summary>
        private PlayerController targetplayer;
        public tk2dSpriteAnimator SpecialEffect;         //油桶的实现特效
        
        /// <summary>
        /// Chooses which branch of RoadsFalling runs.
        /// </summary>
        public OneTimeRoadType RoadType;
        [Tooltip("角色所有方面都可以触发?")]
        public bool isTriggerAllSides = false;           //角色所有方面都可以触发?

        [Tooltip("spine animation of this item")]
        public SkeletonAnimation SpineAnimation;       //flyingUp  road spine animation

        /// <summary>
        /// Names the clip FlyingUp plays once, without looping.
        /// </summary>
        [Tooltip("需要被播放动画名字")]
        public string SpineAnimationName;
        private string audioTypeAndName;
        /// <summary>
        /// A character is added only when the effect is applied. A remote or non-DOWN contact can
        /// still trigger later.
        /// </summary>
        private List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();


        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {

            if (!playerList.Contains(character))
            {
                targetplayer = character.gameObject.GetComponent<PlayerController>();
                if (isTriggerAllSides)
                {
                    if (targetplayer.IsControlledLocally)
                    {
                        playerList.Add(character);
                        Props.ApplyEffect(targetplayer);
                    }
                }
                else
                {
                    // When not all sides trigger, only a contact whose raycast collider points
                    // DOWN counts.
                    if (targetplayer.IsControlledLocally && collider.direction == RC_Direction.DOWN)
                    {
                        playerList.Add(character);
                        Props.ApplyEffect(targetplayer);
                    }
                }

            }
        }


        /// <summary>
        /// The wait before FallDown and FlyingUp act. Breakable uses a fixed 0.5 seconds instead.
        /// </summary>
        [Tooltip("延迟时间")]
        public float DelayTime = 0.5f;

        /// <summary>
        /// A latch so FallDown and FlyingUp start only once. Breakable doesn't check it, so each
        /// call starts another destroy coroutine.
        /// </summary>
        private bool isFalliing = true;
        public void RoadsFalling()
        {
            if (targetplayer && targetplayer.IsControlledLocally)
                targetplayer.Audio.PlayMapItemSound(targetplayer.transform.position, "abs_onetimeroad");
            if (RoadType == OneTimeRoadType.FallDown)
            {
                // The activeSelf check matters because Unity can't start a coroutine on an
                // inactive GameObject.
                if (isFalliing && gameObject.activeSelf)
                {
                    isFalliing = false;
                    StartCoroutine(DelayTimeDoFalling());
                }
            }
            else if (RoadType == OneTimeRoadType.Breakable)
            {
                StartCoroutine(DelayDoAction());
            }
            else if (RoadType == OneTimeRoadType.FlyingUp)
            {
                if (isFalliing && gameObject.activeSelf)
                {
                    isFalliing = false;
                    StartCoroutine(DelayTimeToFlying());
                }
            }
        }

        IEnumerator DelayTimeDoFalling()
        {
            yield return new UnityEngine.WaitForSeconds(DelayTime);
            // A new Rigidbody2D is dynamic with gravity by default, which makes the piece drop.
            gameObject.AddComponent<Rigidbody2D>();
        }


        IEnumerator DelayDoAction()
        {
            yield return new WaitForSeconds(0.5f);
            // Unity destroys the object at the end of the frame, so the effect code below still
            // runs this frame.
            GameObject.Destroy(gameObject);
            if (SpecialEffect)
            {
                SpecialEffect.GetComponent<MeshRenderer>().enabled = true;
                // Once the effect's animation completes, the effect's own GameObject is destroyed.
                SpecialEffect.AnimationCompleted = OnAnimaFinished;
                SpecialEffect.Play();
            }
        }

        private void OnAnimaFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
        {
            GameObject.Destroy(SpecialEffect.gameObject);
        }

        IEnumerator DelayTimeToFlying()
        {

            yield return new WaitForSeconds(DelayTime);
            // Removing every Rigidbody2D takes the piece out of physics before the spine clip
            // plays.
            Rigidbody2D[] rigs = gameObject.GetComponents<Rigidbody2D>();
            if (rigs != null && rigs.Length > 0)
            {
                for (int i = 0; i < rigs.Length; i++)
                {
                    GameObject.Destroy(rigs[i]);
                }
            }
            if (SpineAnimation != null)
            {
                SpineAnimation.state.SetAnimation(0, SpineAnimationName, false);
            }
            yield return 0;

        }
        /// <summary>
        /// RoadsFalling has one branch for each of the three values.
        /// </summary>
        [HideInInspector]
        public enum OneTimeRoadType
        {
            FallDown = 0,  //死路
            Breakable = 1,//玻璃道
            FlyingUp = 2, //上升的岩石
        }
    }
}
