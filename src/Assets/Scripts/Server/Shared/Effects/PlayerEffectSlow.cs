/*
 * A Slow effect whose Data is 0.35. A new Slow, EffectBuffer, Stun, Super or Speed replaces it,
 * and it never blocks new effects.
 */
using System;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectSlow : PlayerEffect
    {
        public PlayerEffectSlow(float effectiveTime) : base(effectiveTime) 
        {
            Data = 0.35f;
        }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.Slow;
            }
        }

        public override bool CanBeOverriden(IPlayerEffect effect)
        {
            // For example, applying a Speed ends an active Slow right away.
            if (effect.Type == this.Type || effect.Type == PlayerEffectType.EffectBuffer || effect.Type == PlayerEffectType.Stun || effect.Type == PlayerEffectType.Super || effect.Type == PlayerEffectType.Speed)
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
