/*
 * Shows the chain on a hit player and keeps its Spine animation in step with that player's
 * movement. On spawn it starts with "jump" if the target is already falling. It subscribes to the
 * character controller's animation event and schedules its own return to the pool after
 * EffectiveTime. State changes then switch between "jump" and "run", and OnDespawned removes the
 * subscription.
 */
using LorvaTo.Server.Shared;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsIronBallChainPlatform : PropsPlatform
    {
        private PlayerController target;
        public SkeletonAnimation skeletonAnimation;

        public override void OnSpawned(List<PlayerController> players)
        {
            target = players[1];
            // Only a FALLING start state forces "jump"; any other state keeps the animation the
            // chain already has.
            bool isInAir = target.gameObject.GetComponent<RaycastCharacterController2D>().State == CharacterState.FALLING;
            if (isInAir)
                skeletonAnimation.state.SetAnimation(0, "jump", true);
            float effectiveTime = PropsSetting.Instance.GetPropsProperty(PropsType.IronBallChain, PropsSetting.PropsProperty.EffectiveTime);
            StartCoroutine(DelayTimeDoAction(effectiveTime));
            if (target != null)
            {
                // This subscription must be matched by the removal in OnDespawned. A new delegate
                // built from the same instance method compares equal, so the -= there removes this
                // handler.
                target.gameObject.GetComponent<RaycastCharacterController2D>().CharacterAnimationEvent += new RaycastCharacterController2D.CharacterControllerEventDelegate(this.OnCharacterAnimationChanged);
            }
            else
            {
                Debug.LogError("The SourcePlayer is null!");
            }
        }

        public override void OnDespawned(PathologicalGames.SpawnPool pool)
        {
            target.gameObject.GetComponent<RaycastCharacterController2D>().CharacterAnimationEvent -= new RaycastCharacterController2D.CharacterControllerEventDelegate(this.OnCharacterAnimationChanged);
        }

        /// <summary>
        /// Reacts only to real changes: JUMPING and FALLING both play "jump", RUNNING plays "run",
        /// and any other state leaves the current animation running.
        /// </summary>
        public void OnCharacterAnimationChanged(CharacterState state, CharacterState previousState)
        {
            if (state != previousState)
            {
                switch (state)
                {
                    case CharacterState.JUMPING:
                    case CharacterState.FALLING:
                        skeletonAnimation.state.SetAnimation(0, "jump", true);
                        break;
                    case CharacterState.RUNNING:
                        skeletonAnimation.state.SetAnimation(0, "run", true);
                        break;
                }
            }
        }
        /// <summary>
        /// Waits the given seconds, then hands this transform back to the pool through
        /// ResourceLoader.
        /// </summary>
        private IEnumerator DelayTimeDoAction(float time)
        {
            yield return new WaitForSeconds(time);
            ResourceLoader.ResetPropsEffect(transform);
        }
    }
}
