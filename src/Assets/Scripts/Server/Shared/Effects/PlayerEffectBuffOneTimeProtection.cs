/*
 * A single-use buffer for the six listed types: Blind, ButtonSwitch, DoubleJump, LoseControl, Slow
 * and Stun. The first effect of one of those types has its time adjusted by the configured
 * amounts, and the buffer is then used up. Effects of other types pass through without consuming
 * it.
 */
using System;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectBuffOneTimeProtection : PlayerEffectBuffer
    {
        public PlayerEffectBuffOneTimeProtection(PlayerEffectType targetEffectType, BufferEffectTrigger triggerType, bool wholeGameEffect, float effectiveTime,
            float otherEffectTimeIncreasementPercentage, float otherEffectTimeIncreasementSeconds)
            : base(targetEffectType, triggerType, wholeGameEffect, effectiveTime, otherEffectTimeIncreasementPercentage, otherEffectTimeIncreasementSeconds)
        {
        }

        public override void ApplyEffect(IPlayerEffect effect)
        {
            // With a percentage of -1, coeff becomes 0 and FinalEffectiveTime 0.
            // PlayerEffectManager then refuses an unforced effect when this buffer ran as a
            // SustainingProps trigger.
            if (PlayerEffectType.Blind == effect.Type || PlayerEffectType.ButtonSwitch == effect.Type || PlayerEffectType.DoubleJump == effect.Type || PlayerEffectType.LoseControl == effect.Type || PlayerEffectType.Slow == effect.Type || PlayerEffectType.Stun == effect.Type)
            {
                if (OtherEffectTimeIncreasementPercentage != 0)
                {
                    effect.IncreaseEffectiveTimeByPercentage(OtherEffectTimeIncreasementPercentage);
                }

                if (OtherEffectTimeIncreasementSeconds != 0)
                {
                    effect.IncreaseEffectiveTimeBySeconds(OtherEffectTimeIncreasementSeconds);
                }

                // Once used, IsEffective turns false, so the manager removes the buffer.
                Used = true;
            }
        }
        private bool Used = false;

        public override bool IsEffective
        {
            get
            {
                return base.IsEffective && !Used;
            }
        }
    }
}
