/*
 * A falling clock platform. DoStart computes its landing spot from TriggerObj. SetStatus, called
 * by the switcher, hides TriggerObj and starts FallingCoroutine. The coroutine moves the clock
 * down at FallSpeed and on landing shows the particle effect and then disables the parent. The
 * first contact by a local player sets how far that player falls and applies the props effect.
 */
using UnityEngine;
using DG.Tweening;

using System.Collections;

using System.Collections.Generic;


namespace LorvaTo.Ragerun
{
    public class PropsBigBenPlatform : PropsPlatform
    {
        public GameObject ItParticleEffect;
        public float FallSpeed = 100;
        public GameObject TriggerObj;
        public Transform Point;
        public Transform Gloal;
        public bool isFalling = false;
        private Vector3 targetPostion;
        private float distance;

        private Rigidbody2D myRigidbody;

        private PlayerController targetplayer;

        private bool isAction = true;
        private bool isInit = true;

        /// <summary>
        /// Fixed at 10; PlayerTriggerPoint uses half of it.
        /// </summary>
        private float bodyHeight = 10;
        protected override void DoStart()
        {
            // For example, this y of 10 and Point y of 2 give a distance of 8. With TriggerObj at
            // y 1, the landing y is 9.
            distance = transform.localPosition.y - Point.localPosition.y;
            targetPostion = new Vector3(transform.localPosition.x, TriggerObj.transform.localPosition.y + distance, 0f);
        }

        /// <summary>
        /// Each call starts another fall coroutine. isInit keeps the landing effects from
        /// repeating.
        /// </summary>
        public void SetStatus(bool flag)
        {
            GameManager.Instance.DisableGameObject(TriggerObj);
            StartCoroutine(FallingCoroutine());
            isFalling = true;
        }

        public override void DoAction(RaycastCollider2D collider,
            RaycastCharacterController2D character)
        {

            targetplayer = character.gameObject.GetComponent<PlayerController>();
            // The isAction latch means only the first local contact applies the effect.
            if (isAction && targetplayer.IsControlledLocally)
            {
                isFalling = false;
                isAction = false;
                // For example, TriggerObj at y 4 puts the trigger point at 4 + 5 = 9. With Gloal
                // at y 1, the fall distance is 8.
                targetplayer.FallDownDistance = PlayerTriggerPoint.y - Gloal.position.y;
                Props.ApplyEffect(targetplayer);
            }

        }

        IEnumerator FallingCoroutine()
        {
            // The loop stops within 0.5 above the target and the line after it snaps the rest.
            // MoveTowards moves at most FallSpeed units per second and never overshoots.
            while ((transform.localPosition.y > (targetPostion.y + 0.5f)))
            {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPostion, FallSpeed * Time.deltaTime);
                yield return 0;

            }
            transform.localPosition = targetPostion;
            if (isInit)
            {
                if (ItParticleEffect != null)
                {
                    ItParticleEffect.SetActive(true);
                    GameManager.Instance.DisableGameObject(ItParticleEffect.gameObject, .52f);
                }
                isInit = false;
                // The particle effect is hidden after 0.52 seconds and the whole parent after 1.5
                // seconds.
                GameManager.Instance.DisableGameObject(transform.parent.gameObject, 1.5f);
            }

        }


        /// <summary>
        /// x comes from Gloal, y is half of bodyHeight above TriggerObj in world space, and z is 0.
        /// </summary>
        private Vector3 PlayerTriggerPoint
        {
            get
            {
                var globAL = Gloal.position;
                return new Vector3(globAL.x, TriggerObj.transform.position.y + bodyHeight * 0.5f, 0);
            }
        }
    }
}
