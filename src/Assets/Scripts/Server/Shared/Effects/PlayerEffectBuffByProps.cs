/*
 * A buffer that picks its targets by PropsType instead of effect type. Only effects whose
 * PropsType equals TargetProps gain the configured percentage and seconds. The targetEffectType
 * handed to the base is stored but not checked here, and SpecialEffect is not called.
 */
namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectBuffByProps : PlayerEffectBuffer
    {
        public PlayerEffectBuffByProps(PropsType targetProps, PlayerEffectType targetEffectType, BufferEffectTrigger triggerType, bool wholeGameEffect, float effectiveTime, float otherEffectTimeIncreasementPercentage, float otherEffectTimeIncreasementSeconds)
            : base(targetEffectType, triggerType, wholeGameEffect, effectiveTime, otherEffectTimeIncreasementPercentage, otherEffectTimeIncreasementSeconds)
        {
            TargetProps = targetProps;
        }

        public PropsType TargetProps { get; private set; }

        public override void ApplyEffect(IPlayerEffect effect)
        {
            // An effect whose PropsType was never set holds the enum's default value. It matches
            // only when TargetProps is that same default.
            if (effect.PropsType == TargetProps)
            {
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
}
