/*
 * A single-use buffer. The first effect passed to ApplyEffect, of any type, gains the configured
 * time bonuses, and the buffer then marks itself used. After that IsEffective is false, so
 * PlayerEffectManager drops it, either while applying buffers or in CheckCurrentEffect.
 */
namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectBuffOneTime : PlayerEffectBuffer
    {
        public PlayerEffectBuffOneTime(PlayerEffectType targetEffectType, BufferEffectTrigger triggerType, bool wholeGameEffect, float effectiveTime, float otherEffectTimeIncreasementPercentage, float otherEffectTimeIncreasementSeconds)
            : base(targetEffectType, triggerType, wholeGameEffect, effectiveTime, otherEffectTimeIncreasementPercentage, otherEffectTimeIncreasementSeconds)
        {
        }

        public override void ApplyEffect(IPlayerEffect effect)
        {
            if (OtherEffectTimeIncreasementPercentage != 0)
            {
                effect.IncreaseEffectiveTimeByPercentage(OtherEffectTimeIncreasementPercentage);
            }

            if (OtherEffectTimeIncreasementSeconds != 0)
            {
                effect.IncreaseEffectiveTimeBySeconds(OtherEffectTimeIncreasementSeconds);
            }

            // Set even when both amounts are zero, so any call uses up the buffer.
            this.Used = true;
        }

        private bool Used = false;
        public override bool IsEffective
        {
            get
            {
                // A whole-game buffer also stops being effective once used, because the base's
                // true is combined with !Used.
                return base.IsEffective && !this.Used;
            }
        }
    }
}
