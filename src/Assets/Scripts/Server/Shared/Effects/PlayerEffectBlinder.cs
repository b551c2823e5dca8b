using System;

namespace LorvaTo.Server.Shared.Effects
{
    /// <summary>
    /// Blind is replaced by a new Blind or an EffectBuffer-type effect, and it never blocks new
    /// effects.
    /// </summary>
    public class PlayerEffectBlinder : PlayerEffect
    {
        public PlayerEffectBlinder(float effectiveTime) : base(effectiveTime) { }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.Blind;
            }
        }

        public override bool CanBeOverriden(IPlayerEffect effect)
        {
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
