/*
 * Handles the falling-clock hit. ApplyEffect stuns the target for the Bigben EffectiveTime.
 * HitAnimation plays the sound for the player's own character and knocks down any player without a
 * shield.
 */
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsBigBen : DelayedProps
    {
        public override PropsType Type { get { return PropsType.Bigben; } }
        protected override string PrefabName { get { return "Bigben"; } }

        public override void Release()
        {

        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effectIce = PlayerEffectFactory.Instance.BuildStunEffect(PropsSetting.Instance.GetPassivePropsProperty(PropsType.Bigben, PropsSetting.PropsProperty.EffectiveTime));
            // Passes Type, which is Bigben, as the props type.
            target.AddEffectByProps(effectIce, Type, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            if (!target.IsShielded)
            {
                if (target.IsMine)
                {
                    target.Audio.PlayMapItemSound(target.transform.position, "abs_bigben");
                }
                target.FallingDown();
            }
        }
    }
}
