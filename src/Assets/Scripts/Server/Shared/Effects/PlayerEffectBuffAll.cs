/*
 * A buffer that lengthens every effect passed to its ApplyEffect by the configured percentage and
 * seconds, whatever that effect's type. The base constructor receives Shield as the target type,
 * but this override never compares it and does not call SpecialEffect.
 */
namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectBuffAll : PlayerEffectBuffer
    {
        public PlayerEffectBuffAll(BufferEffectTrigger triggerType, bool wholeGameEffect, float effectiveTime, float otherEffectTimeIncreasementPercentage, float otherEffectTimeIncreasementSeconds)
            : base(PlayerEffectType.Shield, triggerType, wholeGameEffect, effectiveTime, otherEffectTimeIncreasementPercentage, otherEffectTimeIncreasementSeconds) { }

        public override void ApplyEffect(IPlayerEffect effect)
        {
            // A zero amount leaves the matching bonus untouched.
            if (OtherEffectTimeIncreasementPercentage != 0)
            {
                effect.IncreaseEffectiveTimeByPercentage(OtherEffectTimeIncreasementPercentage);
            }

            if (OtherEffectTimeIncreasementSeconds != 0)
            {
                effect.IncreaseEffectiveTimeBySeconds(OtherEffectTimeIncreasementSeconds);
            }
        }
    }
}
