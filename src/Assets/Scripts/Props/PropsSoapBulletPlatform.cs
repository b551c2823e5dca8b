/*
 * Soap bullet body. OnSpawned reads range and speed from PropsSOAPBullet and sets Duraction to
 * range divided by speed. Common bullets also get the "PropsPool" pool and a DeadTimeOnFinal
 * timer. BulletFly moves the bullet along its local −x at Speed per second for Duraction seconds;
 * "07HaiMa" bullets detach first and can stop early. On contact with a locally controlled player,
 * the tag goes to PropsSOAPBullet.BulletName before Props.ApplyEffect. Common bullets then
 * despawn, while special ones either lock onto the player ("07HaiMa") or are destroyed
 * ("07ZhangYu"). OnDespawned re-parents common bullets under the pool.
 */
namespace LorvaTo.Ragerun
{
    using System.Collections;

    using DG.Tweening;

    using PathologicalGames;

    using UnityEngine;

    public class PropsSoapBulletPlatform : PropsPlatform
    {
        /// <summary>
        /// Common bullets are pooled and removed by timer or despawn; special ones are separate
        /// instances that destroy themselves.
        /// </summary>
        public BulletType bulletType;

        public float Speed = 10f;

        private Vector3 dir = new Vector3(1, 1, 0);
        public float Duraction;

        public DOTweenAnimation doTweenAnimation;

        private SpawnPool Pool;

        /// <summary>
        /// Set when a "07HaiMa" bullet latches, ending its flight loop; never cleared in this
        /// class.
        /// </summary>
        private bool NeedStop = false;

        public override void OnSpawned(System.Collections.Generic.List<PlayerController> players)
        {
            float bulletRange = PropsSOAPBullet.BulletRange;
            Speed = PropsSOAPBullet.BulletSpeed;
            // Example: range 20 and speed 10 give 2 seconds. The shooter later overwrites Speed
            // but not Duraction. A configured speed of 0 makes Duraction infinite, so flight then
            // ends only through NeedStop or destruction.
            Duraction = bulletRange / Speed;

            if (bulletType == BulletType.common)
            {
                if (Pool == null)
                {
                    // Looked up once and kept across reuses of this instance.
                    Pool = PoolManager.Pools["PropsPool"];
                }

                // A common bullet is removed after Duraction even if it hits nothing.
                GetComponent<DeadTimeOnFinal>().Dead(Duraction);
            }
        }

        PlayerController previousCollidedPlayer;
        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            PlayerController targetplayer = character.gameObject.GetComponent<PlayerController>();
            // Only the client controlling the player reacts; other clients ignore the contact.
            if (targetplayer.IsControlledLocally)
            {
                // Must be set before ApplyEffect, which reads it to choose the effect.
                PropsSOAPBullet.BulletName = tag;

                if (bulletType == BulletType.common)
                {
                    // Verify that we are not trying to return a bullet object that's not spawned.
                    if (ResourceLoader.IsSpawned(transform))
                    {
                        Pool.Despawn(transform);
                    }
                }
                else
                {
                    if (tag.CompareTo("07HaiMa") == 0)
                    {
                        // Stops the flight loop, plays the tween and pins the bullet to the player
                        // for the effect time.
                        this.NeedStop = true;
                        doTweenAnimation.DOPlay();
                        StartCoroutine(LockPlayer(targetplayer, PropsSOAPBullet.TheEffectiveTime));
                    }
                    else if (this != null && tag.CompareTo("07ZhangYu") == 0)
                    {
                        Destroy(gameObject);
                    }
                }


                // Runs after the despawn or Destroy request; Unity destroys the object at the end
                // of the frame, so this call still completes.
                Props.ApplyEffect(targetplayer);
            }



        }

        public void BulletFly()
        {
            if (tag.CompareTo("07HaiMa") == 0)
            {
                transform.parent = null;  //Split from original parent
                // "07HaiMa" uses the stoppable loop; every other tag flies the full Duraction.
                this.StartCoroutine(BulletFlyInternalCanStop());
            }
            else
            {
                this.StartCoroutine(BulletFlyInternalCoroutine());
            }
        }


        IEnumerator BulletFlyInternalCanStop()
        {
            Transform bulletTransform = transform;
            float delta = 0f;
            while (delta < Duraction && !NeedStop)
            {
                if (bulletTransform != null)
                {
                    delta += Time.deltaTime;
                    // Moving by −Speed means a positive Speed goes toward local −x; the shooter
                    // makes Speed negative to fire toward +x.
                    transform.Translate(-Speed * Time.deltaTime, 0, 0, Space.Self);
                }
                else
                {
                    // If the object has been destroyed, the cached transform compares equal to
                    // null and the loop ends.
                    delta = Duraction;
                }

                yield return null;
            }

            // A special bullet that flew its full range is destroyed; a latched one is left to
            // LockPlayer.
            if (bulletType==BulletType.special&&this != null && !NeedStop)
            {
                Destroy(gameObject);
            }
        }
        IEnumerator BulletFlyInternalCoroutine()
        {
            Transform bulletTransform = transform;
            float delta = 0f;
            while (delta < Duraction)
            {
                if (bulletTransform != null)
                {
                    delta += Time.deltaTime;
                    transform.Translate(-Speed * Time.deltaTime, 0, 0, Space.Self);
                }
                else
                {
                    delta = Duraction;
                }

                yield return null;
            }

            // Common bullets are left to DeadTimeOnFinal and the pool.
            if (bulletType == BulletType.special && this != null)
            {
                Destroy(gameObject);
            }
        }

        IEnumerator LockPlayer(PlayerController targetPlayer, float effectiveTime)
        {
            // Pinned at the player's origin until the effect ends, then detached and destroyed.
            transform.parent = targetPlayer.transform;
            transform.localPosition = Vector3.zero;
            yield return new WaitForSeconds(effectiveTime);
            transform.parent = null;

            if (this != null)
            {
                Destroy(gameObject);
            }
        }

        public override void OnDespawned(SpawnPool pool)
        {
            if (bulletType == BulletType.common)
            {
                // Uses the Pool field cached in OnSpawned rather than the pool argument, and puts
                // the bullet back under it at its origin.
                transform.parent = Pool.transform;
                transform.localPosition = Vector3.zero;
            }
        }

        public enum BulletType
        {
            common,
            special
        }
    }
}
