/*
 * Refine prop cast on the user that adds a protection-shield effect for the configured
 * EffectiveTime. Release plays a sound, defers to the base release and, on the owning client,
 * increments the buff usage counter. HitAnimation spawns a short visual at the player that ends
 * after 0.43 seconds, whatever the shield's duration.
 */
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun 
{
    public class PropsRefine : InstantProps 
    {
        public override PropsType Type 
        {
            get { return PropsType.Refine; }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers) 
        {
            SelectMyself(allPlayers);
        }

        public override void Release() 
        {
            SourcePlayer.Audio.Refine_Release();
            base.Release();
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseBuffPropsUsage();
            }
        }

        public override void ApplyEffect(PlayerController target) 
        {
            // The effect is queued on the source with ApplyEffectBuff, then added to the target
            // with AddEffectByProps, the same order the other props use.
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildProtectionShield(
                PropsSetting.Instance.GetPropsProperty(PropsType.Refine, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.Refine, SourcePlayer);
        }

        public override void HitAnimation(PlayerController player, float effectiveTime) 
        {
            var refine = ResourceLoader.LoadProps(PropsType.Refine, player.transform.position);
            refine.GetComponent<DeadTimeOnFinal>().Dead(0.43f);
            refine.parent = player.transform;
            refine.localPosition = Vector3.zero;
        }
    }
}
