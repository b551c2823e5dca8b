/*
 * Describes a timed effect on a player: its type, the props that caused it, and a base time that
 * can be lengthened by a percentage and by seconds, with FinalEffectiveTime giving the result.
 * CanBeOverriden and CanAcceptNewEffect decide how a new effect meets the existing ones, which
 * SetEffectContext supplies.
 */
using System.Collections.Generic;

namespace LorvaTo.Server.Shared
{
    public interface IPlayerEffect
    {
        PropsType PropsType { get; set; }
        PlayerEffectType Type { get; }
        bool IsEffective { get; }
        float EffectiveTime { get; }
        float EffectiveTimeIncreasementPercentage { get; }
        float EffectiveTimeIncreasementSeconds { get; }
        float FinalEffectiveTime { get; }
        float Data { get; set; }
        bool ShouldApplyAnimation { get; set; }
        bool EffectStarted { get; }
        bool IsMultiplayerEffect { get; set; }

        void Start();
        void IncreaseEffectiveTimeByPercentage(float percentage);
        void IncreaseEffectiveTimeBySeconds(float seconds);
        bool CanBeOverriden(IPlayerEffect effect);
        bool CanAcceptNewEffect(IPlayerEffect effect);
        void SetEffectContext(ICollection<IPlayerEffect> existingEffects);
    }
}
