/*
 * A OneTimeProtection effect that any new non-buffer effect replaces and that never blocks one.
 * IsUsed ends it early regardless of time.
 */
using System;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectProtection : PlayerEffect
    {
        public PlayerEffectProtection(float effectiveTime) : base(effectiveTime) { }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.OneTimeProtection;
            }
        }

        protected bool IsUsed = false;
        public override bool IsEffective
        {
            get
            {
                // When IsUsed is true the effect reports not effective, so CheckCurrentEffect
                // removes it.
                if (IsUsed)
                {
                    return false;
                }
                return base.IsEffective;
            }
        }

        public override bool CanBeOverriden(IPlayerEffect effect)
        {
            // Always true, so applying any ordinary effect removes an active protection.
            return true;
        }

        public override bool CanAcceptNewEffect(IPlayerEffect effect)
        {
            return true;
        }
    }
}
