/*
 * A Stun effect. A new Stun or an EffectBuffer effect replaces it, and it lets every new effect
 * through.
 */
using System;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectStun : PlayerEffect
    {
        public PlayerEffectStun(float effectiveTime) : base(effectiveTime) { }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.Stun;
            }
        }

        public override bool CanBeOverriden(IPlayerEffect effect)
        {
            // Applying another Stun swaps the old one for the new one, so the stun duration
            // restarts from that moment.
            if (effect.Type == this.Type || effect.Type == PlayerEffectType.EffectBuffer)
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
