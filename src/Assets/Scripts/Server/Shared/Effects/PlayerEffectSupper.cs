/*
 * A Super effect with Data 1.0 and ShouldApplyAnimation set. Only a new Super replaces it. While
 * active it refuses every new effect except Gliding, Speed, Shield, Super and EffectBuffer.
 */
using System;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectSupper : PlayerEffect
    {
        public PlayerEffectSupper(float effectiveTime) : base(effectiveTime) 
        {
            Data = 1.0f;
            ShouldApplyAnimation = true;
        }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.Super;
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
            // A Stun or Slow arriving during Super is refused and does not end the Super, unless
            // forced.
            if (effect.Type == PlayerEffectType.Gliding || effect.Type == PlayerEffectType.Speed || effect.Type == PlayerEffectType.Shield || effect.Type == this.Type || effect.Type == PlayerEffectType.EffectBuffer)
            {
                return true;
            }
            return false;
        }
    }
}
