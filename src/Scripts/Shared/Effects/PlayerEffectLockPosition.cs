/*
 * Shared position-lock effect type. It reports LockPosition as its type and accepts any new
 * effect. Only another position-lock effect, or one whose type value is 0, can replace it.
 */
using System;
using UnityEngine;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectLockPosition : PlayerEffect
    {
        public PlayerEffectLockPosition (float effectiveTime) : base(effectiveTime)
        {
        }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.LockPosition;
            }
        }

        public override bool CanBeOverriden (LorvaTo.Server.Shared.IPlayerEffect effect)
        {
            if (effect.Type == this.Type || effect.Type == 0)
                return true;
            return false;
        }

        public override bool CanAcceptNewEffect (LorvaTo.Server.Shared.IPlayerEffect effect)
        {
            return true;
        }

    }

}
