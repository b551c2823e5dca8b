/*
 * NiMaShield prop that the user casts on itself. ApplyEffect builds a shield effect for the
 * configured EffectiveTime and adds it to the target. HitAnimation spawns the shield prop at the
 * player and parents it there, and ResetAnimation returns the PropsNiMaShieldPlatform found under
 * the player. Release defers to the base release and, on the owning client, increments the
 * buff-prop usage counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using PathologicalGames;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsNiMaShield : InstantProps
    {
        private PropsNiMaShieldPlatform pnsp;

        public override PropsType Type
        {
            get { return PropsType.NiMaShield; }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            SelectMyself(allPlayers);
        }

        public override void Release()
        {
            base.Release();
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseBuffPropsUsage();
            }
        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildShieldEffect(
                PropsSetting.Instance.GetPropsProperty(PropsType.NiMaShield, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.NiMaShield, SourcePlayer);
        }

        public override void HitAnimation(PlayerController player, float effectiveTime)
        {
            // The spawned shield is parented to the player and zeroed, and DeadTimeOnFinal is
            // given the same parent.
            var niMaShield = ResourceLoader.LoadProps(PropsType.NiMaShield, player.transform.position);
            niMaShield.GetComponent<DeadTimeOnFinal>().TheParent = player.transform;
            niMaShield.parent = player.transform;
            niMaShield.localPosition = Vector3.zero;
        }

        public override void ResetAnimation(PlayerController player)
        {
            // Only the first shield platform under the player is found and returned.
            pnsp = player.GetComponentInChildren<PropsNiMaShieldPlatform>();
            if (pnsp != null)
            {
                if (ResourceLoader.IsSpawned(pnsp.transform))
                {
                    ResourceLoader.ResetPropsEffect(pnsp.transform);
                }
                pnsp = null;
            }
        }
    }
}
