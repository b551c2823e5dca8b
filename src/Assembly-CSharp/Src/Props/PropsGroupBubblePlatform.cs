/*
 * Animates one GroupBubble projectile from the releaser to a single target. OnSpawned parents it
 * to the releaser, then runs a scale-up coroutine and a flight coroutine side by side. On arrival
 * it moves under the target. The prop's slow effect is applied only when the target is unshielded,
 * controlled locally and has no earlier group bubble; otherwise the bubble is returned to the
 * pool. OnDespawned removes the GroupBubble prop from the target recorded at spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsGroupBubblePlatform : PropsPlatform
    {

        public Transform Bubble;
        public float Speed = 200;
        private tk2dSprite tkSprite;
        public float Offset = 2f;
        private Vector3 targetScale = new Vector3(2, 2, 1);
        private float effectTime;
        private PlayerController targetPlayer;

        void Awake()
        {
            if (tkSprite == null)
            {
                tkSprite = Bubble.GetComponentInChildren<tk2dSprite>();
            }
        }

        public override void OnSpawned(List<PlayerController> players)
        {
            SourcePlayer = players[0];
            targetPlayer = players[1];

            effectTime = PropsSetting.Instance.GetPropsProperty(Server.Shared.PropsType.GroupBubble, PropsSetting.PropsProperty.EffectiveTime);
            transform.parent = players[0].transform;
            transform.localPosition = Vector3.zero;
            tkSprite.scale = Vector3.zero;
            Bubble.localPosition = Vector3.zero;
            players[0].Audio.Bubble_Release();
            StartCoroutine(BubbleFadeIn(targetScale));
            StartCoroutine(BubbleFly(players[1]));

        }

        /// <summary>
        /// A null target counts as arrived at once. Otherwise only the x gap is checked against 2:
        /// with the target at x=5 and the bubble at x=3.5 the gap is 1.5, so it has arrived.
        /// </summary>
        private bool isBubbleArrived(PlayerController target)
        {
            if (target == null)
            {
                return true;
            }
            Vector3 targetPosittion = target.transform.position;
            return Mathf.Abs(targetPosittion.x - Bubble.transform.position.x) <= 2f;
        }


        IEnumerator BubbleFly(PlayerController target)
        {
            // Flight ends only on arrival; neither the target's race state nor its destruction is
            // checked inside the loop.
            while (!isBubbleArrived(target))
            {
                Bubble.transform.position = Vector3.MoveTowards(Bubble.transform.position, target.transform.position, Speed * Time.deltaTime);

                yield return null;
            }

            // Looked up before re-parenting, so it finds a bubble that was already on the target.
            var oldBublleTran = target.GetComponentInChildren<PropsGroupBubblePlatform>();
            GetComponent<DeadTimeOnFinal>().TheParent = target.transform;
            GetComponent<DeadTimeOnFinal>().LockParent = true;
            transform.parent = target.transform;
            transform.localPosition = Vector3.zero;
            Bubble.transform.localPosition = Vector3.zero;
            // A shield or an existing group bubble sends this bubble back to the pool instead of
            // applying the effect.
            if (!target.IsShielded && !oldBublleTran)
            {
                if (target.IsControlledLocally)
                    Props.ApplyEffect(target);
            }
            else if (ResourceLoader.IsSpawned(transform))
            {
                transform.parent = null;
                ResourceLoader.ResetPropsEffect(transform);
            }
        }

        /// <summary>
        /// The step equals accumulated seconds times 10, so growth speeds up each frame; the last
        /// line snaps the scale exactly to end.
        /// </summary>
        IEnumerator BubbleFadeIn(Vector3 end)
        {
            var delta = 0f;
            while (tkSprite.scale.magnitude < end.magnitude)
            {
                delta += Time.deltaTime;
                tkSprite.scale = Vector3.MoveTowards(tkSprite.scale, end, delta * 10);
                yield return null;
            }
            tkSprite.scale = end;
        }
        public override void OnDespawned(PathologicalGames.SpawnPool pool)
        {
            // Uses the target stored in OnSpawned, so OnSpawned must have run first.
            targetPlayer.Player.RemoveProps(Server.Shared.PropsType.GroupBubble);
        }
    }
}
