/*
 * Pushback box. DoAction triggers the prop effect only for a locally controlled, unshielded
 * character whose hitting ray direction is RIGHT. Each character that triggers it is recorded so
 * it fires once per character. Push plays the "hit" animation and slides the player toward
 * negative x by distance units over about a tenth of a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LorvaTo.Ragerun
{
    public class PropsMagicBoxPlatform : PassivePropsPlatform
    {
        PlayerController targetplayer;
        public SkeletonAnimationHelper skeletonAnimHelper;
        public float distance =30f;

        private List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();
        /// <summary>
        /// playerList only gains characters that passed every check, so a character rejected once
        /// can still trigger on a later contact.
        /// </summary>
        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (!playerList.Contains(character))
            {
                targetplayer = character.gameObject.GetComponent<PlayerController>();
                if (targetplayer.IsControlledLocally && !targetplayer.IsShielded && collider.direction == RC_Direction.RIGHT)
                {
                    playerList.Add(character);
                    Props.ApplyEffect(targetplayer);

                }
            }
        }

        public void Push(PlayerController player)
        {
            StartCoroutine(PushAction(player, distance));
        }

        IEnumerator PushAction(PlayerController human, float distance)
        {
            skeletonAnimHelper.PlaySpineAnimationOnce("hit");

            Vector3 huamInitPos = human.transform.position;
            // The target lies distance units to the left at the same height; with the default of
            // 30, a player at x = 50 is moved toward x = 20.
            Vector3 targetPos = new Vector3(huamInitPos.x - distance, huamInitPos.y, huamInitPos.z);

            float deltaT = 0f;

            if (human != null)
            {
                // Horizontal velocity is cleared, keeping vertical velocity, before the transform
                // is moved directly.
                human.Velocity = new Vector2(0, human.Velocity.y);
                while (deltaT < 1)
                {
                    human.transform.position = Vector3.Lerp(huamInitPos, targetPos, deltaT);
                    // deltaT rises by 10 × frame time, so the slide takes about 0.1 seconds; at 60
                    // fps that is about 6 frames of Lerp.
                    deltaT += 10 * Time.deltaTime;
                    yield return null;
                }
            }
        }

    }
}
