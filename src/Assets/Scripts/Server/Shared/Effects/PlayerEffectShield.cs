/*
 * A Shield effect. Only a new Shield replaces it. While it is active, it refuses every new effect
 * except Speed, Gliding, Shield, Super and EffectBuffer.
 */
using System;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectShield : PlayerEffect
    {
        public PlayerEffectShield(float effectiveTime) : base(effectiveTime) { }
        
        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.Shield;
            }
        }

        public override bool CanBeOverriden(IPlayerEffect effect)
        {
            if (effect.Type == this.Type)
            {
                return true;
            }

            return false;
        }

        public override bool CanAcceptNewEffect(IPlayerEffect effect)
        {
            // Stun, Slow, Blind and the other disabling types are therefore refused while the
            // shield lasts, unless applied with ForceApplyEffect.
            if (effect.Type == PlayerEffectType.Speed || effect.Type == PlayerEffectType.Gliding || effect.Type == this.Type || effect.Type == PlayerEffectType.Super || effect.Type == PlayerEffectType.EffectBuffer)
            {
                return true;
            }
            return false;
        }
    }
}
