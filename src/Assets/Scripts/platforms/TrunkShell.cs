/*
 * A platform whose sprite changes through a color tween. Five seconds after start it plays the
 * tween forward or backward according to IsShow. When the local player's character touches it, it
 * plays the opposite direction and schedules its parent object for destruction ten seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Ragerun;

namespace LorvaTo.Ragerun
{
    public class TrunkShell : Platform2D
    {
        public GameObject TheSprite;
        public tk2dTweenColor tkTweenColor;
        public bool IsShow;

        protected override void DoStart()
        {
            StartCoroutine(DelayDoAction());
        }

        IEnumerator DelayDoAction()
        {
            yield return new WaitForSeconds(5f);
            if (IsShow)
            {
                SetState(true);
            }
            else
            {
                SetState(false);
            }
        }

        public void OnTrigger()
        {
            if (IsShow)
            {
                SetState(false);
            }
            else
            {
                SetState(true);
            }
            Destroy(transform.parent.gameObject,10f);
        }

        void SetState(bool flag)
        {
            if (flag)
            {
                // true plays To back to From; false plays From to To.
                tkTweenColor.PlayReverse();
            }
            else
            {
                tkTweenColor.PlayOnce();
            }
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (character == null)
            {
                return;
            }

            PlayerController player = character.gameObject.GetComponent<PlayerController>();
            // Only the player this client owns triggers it; other characters, and ones without a
            // PlayerController, do nothing.
            if (player != null && player.IsMine)
            {
                OnTrigger();
            }
        }
    }
}
