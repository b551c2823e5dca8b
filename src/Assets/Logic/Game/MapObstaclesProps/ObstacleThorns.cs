/*
 * Stuns a player who touches the thorns and plays the thorns sound. The platform's contact handler
 * calls ApplyEffect, which stuns the player for the EffectiveTime set for Thorns. HitAnimation
 * only plays the sound.
 */
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class ObstacleThorns : PassiveProps
    {
        public override PropsType Type { get { return PropsType.Thorns; } }

        public ObstacleThorns(PassivePropsPlatform platform)
            : base(platform)
        {
        }

        /// <summary>
        /// Apply thorns effect to target player.
        /// </summary>
        /// <param name="target"></param>
        public override void ApplyEffect(PlayerController target)
        {
            // The base call runs first, before the null check below, so it also receives a null or
            // destroyed target.
            base.ApplyEffect(target);
            // The stun length is read from PropsSetting each time this runs.
            IPlayerEffect effectThorns = PlayerEffectFactory.Instance.BuildStunEffect(PropsSetting.Instance.GetPassivePropsProperty(PropsType.Thorns, PropsSetting.PropsProperty.EffectiveTime));
            // Unity's bool conversion is false for null and for destroyed objects, so the stun is
            // skipped for either.
            if (target)
            {
                target.AddEffectByProps(effectThorns, PropsType.Thorns, SourcePlayer);
            }
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            if (target)
            {
                target.Audio.PlayMapItemSound(target.transform.position, "abs_thorns");
            }
        }
    }
}
