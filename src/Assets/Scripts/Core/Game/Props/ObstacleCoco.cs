/*
 * Defines a coconut obstacle prop that, when applied to a player, plays a hit sound at their
 * position and adds a stun effect, passing along the prop's source player.
 */
using UnityEngine;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class ObstacleCoco : DelayedProps
    {
        public override PropsType Type { get { return PropsType.Coco; } }

        protected override string PrefabName { get { return "Coco"; } }

        public override void Release()
        { }

        public override void ApplyEffect(PlayerController target)
        {
            // A null target gets neither the sound nor the stun.
            if (target != null)
            {
                target.Audio.PlayMapItemSound(target.transform.position, "abs_coco_hit");

                // The stun duration comes from the Coco passive prop's EffectiveTime setting.
                IPlayerEffect effect = PlayerEffectFactory.Instance.BuildStunEffect(PropsSetting.Instance.GetPassivePropsProperty(PropsType.Coco, PropsSetting.PropsProperty.EffectiveTime));
                target.AddEffectByProps(effect, PropsType.Coco, SourcePlayer);
            }
        }
    }
}
