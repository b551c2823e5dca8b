/*
 * A Gliding effect. It is replaced by a new Gliding or by a Stun, but not by an EffectBuffer, and
 * it never blocks new effects.
 */
using System;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectGliding : PlayerEffect
    {
        public PlayerEffectGliding(float effectiveTime) : base(effectiveTime) { }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.Gliding;
            }
        }

        public override bool CanBeOverriden(IPlayerEffect effect)
        {
            // For example, applying a Stun removes an active Gliding.
            if (effect.Type == this.Type || effect.Type == PlayerEffectType.Stun)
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
