/*
 * Spawned NiMaEmperor model that waits delayTime, then moves down onto the target at Speed units
 * per second while parented to it. OnSpawned expects players[0] as source and players[1] as
 * target. It restores the model's start offset saved in Awake and ties the platform's lifetime to
 * the EffectiveTime. Only the client that locally controls the target applies the stun, through
 * the Props built from the platform's type. When the model comes within 0.5 units above the
 * target, or the target is gone, the platform is handed back to the loader.
 */
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using PathologicalGames;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsNiMaEmperorPlatform : PropsPlatform
    {
        public Transform Head;

        public Transform bodyCenter;

        public tk2dSpriteAnimator tk2danim;

        public Transform NiMaEmperor;//尼玛模型

        public float delayTime;

        public float Speed = 10f;

        private Vector3 initPos;

        private PlayerController theSourcePlayer;

        private PlayerController theTargetPlayer;

        private float time;

        void Awake()
        {
            initPos = NiMaEmperor.localPosition;
        }

        public override void OnSpawned(List<PlayerController> players)
        {
            // The platform is renamed so that PropsNiMaEmperor.HitAnimation can find it by name
            // under a shielded target.
            name = "PropsNiMaEmperor";
            theSourcePlayer = players[0];
            this.SourcePlayer = players[0];
            theTargetPlayer = players[1];

            // Pooled instances are reused, so the model is reset to the offset saved in Awake
            // before each fall.
            NiMaEmperor.localPosition = initPos;
            transform.localPosition = Vector3.zero;
            theSourcePlayer.Audio.NiMaEmperor_Release();
            time = PropsSetting.Instance.GetPropsProperty(PropsType.NiMaEmperor, PropsSetting.PropsProperty.EffectiveTime);
            GetComponent<DeadTimeOnFinal>().Dead(time);
            GetComponent<DeadTimeOnFinal>().TheParent = theTargetPlayer.transform;
            NiMaEmperorFalling();
            // Only the target's controlling client applies the effect, so the stun is applied from
            // one client.
            if (theTargetPlayer.IsControlledLocally)
            {
                Props.ApplyEffect(theTargetPlayer);
            }
        }

        public override void OnDespawned(SpawnPool pool)
        {
            
        }

        private void NiMaEmperorFalling()
        {
            StartCoroutine(NiMaEmperorFallingInternal());            
        }

        IEnumerator NiMaEmperorFallingInternal()
        {
            yield return new WaitForSeconds(delayTime);
            StartCoroutine(NiMaEmperorFallingDown(theTargetPlayer));
        }

        IEnumerator NiMaEmperorFallingDown(PlayerController target)
        {
            transform.parent = target.transform;
            // The loop ends when the target is destroyed or when the model is at most 0.5 above
            // it; for example, a target at y=2 stops the model at y≤2.5.
            while (target && NiMaEmperor.position.y > target.transform.position.y + 0.5f)
            {
                // MoveTowards never overshoots; at Speed 10 and a 0.02 s frame, the model moves
                // 0.2 units.
                NiMaEmperor.position = Vector3.MoveTowards(NiMaEmperor.position, target.transform.position, Speed * Time.deltaTime);
                yield return null;
            }
            
            ResourceLoader.ResetPropsEffect(transform, time);
        }
    }
}
