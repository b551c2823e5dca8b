/*
 * A buffer that lengthens only effects flagged IsMultiplayerEffect, whatever their type. After the
 * time bonuses it runs the SpecialEffect hook, as the base does.
 */
namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectBuffMultiplayer : PlayerEffectBuffer
    {
        public PlayerEffectBuffMultiplayer(PlayerEffectType targetEffectType, BufferEffectTrigger triggerType, bool wholeGameEffect, float effectiveTime, float otherEffectTimeIncreasementPercentage, float otherEffectTimeIncreasementSeconds)
            : base(targetEffectType, triggerType, wholeGameEffect, effectiveTime, otherEffectTimeIncreasementPercentage, otherEffectTimeIncreasementSeconds)
        {
        }

        public override void ApplyEffect(IPlayerEffect effect)
        {
            // IsMultiplayerEffect defaults to false. An effect gets this bonus only if whoever
            // creates it sets the flag.
            if (effect.IsMultiplayerEffect)
            {
                if (OtherEffectTimeIncreasementPercentage != 0)
                {
                    effect.IncreaseEffectiveTimeByPercentage(OtherEffectTimeIncreasementPercentage);
                }

                if (OtherEffectTimeIncreasementSeconds != 0)
                {
                    effect.IncreaseEffectiveTimeBySeconds(OtherEffectTimeIncreasementSeconds);
                }
                this.SpecialEffect(effect);
            }
        }
    }
}
