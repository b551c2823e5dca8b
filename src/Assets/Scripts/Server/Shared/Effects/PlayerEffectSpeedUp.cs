/*
 * A Speed effect with Data 0.8 and ShouldApplyAnimation set. Only Slow or Stun replaces it. A
 * second Speed does not remove the first, so two Speed entries can exist together.
 */
using System;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectSpeedUp : PlayerEffect
    {
        public PlayerEffectSpeedUp(float effectiveTime)
            : base(effectiveTime)
        {
            Data = 0.8f;
            ShouldApplyAnimation = true;
        }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.Speed;
            }
        }

        public override bool CanBeOverriden(IPlayerEffect effect)
        {
            if (effect.Type == PlayerEffectType.Slow || effect.Type == PlayerEffectType.Stun)
            {
                return true;
            }

            return false;
        }

        public override bool CanAcceptNewEffect(IPlayerEffect effect)
        {
            return true;
        }
    }
}
