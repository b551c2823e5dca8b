/*
 * Shows a geyser fountain on demand. PlayGeyserAnimation reveals the animator hidden at start and,
 * after TimeToDelay seconds, plays the start clip followed by the stay clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Ragerun;

namespace LorvaTo.Ragerun
{
    public class ObstacleGeyserPlatform : Platform2D
    {
        public float TimeToDelay;

        public tk2dSpriteAnimator tkAnimator;

        private bool isPlaying = false;

        protected override void DoStart()
        {
            tkAnimator.gameObject.SetActive(false);
            // The completion callback clears isPlaying, so a later PlayGeyserAnimation can replay
            // the sequence only after the animator reports a finished clip.
            tkAnimator.AnimationCompleted = OnAnimationIsCompleted;
        }

        void OnAnimationIsCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip animClip)
        {
                isPlaying = false;
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            
        }

        public void PlayGeyserAnimation()
        {
            tkAnimator.gameObject.SetActive(true);
            StartCoroutine(delayTime(TimeToDelay));
        }

        IEnumerator delayTime(float theTime)
        {
            yield return new WaitForSeconds(theTime);
            // Calls that arrive while the sequence is playing are dropped after their delay.
            if (!isPlaying)
            {
                isPlaying = true;

                tkAnimator.Play("Fountain_Start");
                // Constant wait before switching from the start clip to the stay clip.
                yield return new WaitForSeconds(0.6666667f);
                tkAnimator.Play("Fountain_Stay");
            }
        }
    }
}
