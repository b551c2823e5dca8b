/*
 * PlayerEffect keeps the timing every effect shares. It combines EffectiveTime with accumulated
 * percentage and seconds bonuses into FinalEffectiveTime, records the game time when Start is
 * called, and reports IsEffective while the elapsed time stays within that final duration.
 * PlayerEffectBuffer is an effect whose ApplyEffect changes another effect's bonuses.
 * PlayerEffectManager calls it on incoming effects whose type matches, and WholeGameEffect keeps
 * it effective with no timer.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Server.Shared.Effects
{
    public abstract class PlayerEffect : IPlayerEffect
    {
        /// <summary>
        /// Both bonuses start at zero, so FinalEffectiveTime equals EffectiveTime until a buffer
        /// raises or lowers it.
        /// </summary>
        public PlayerEffect(float effectiveTime)
        {
            this.EffectiveTime = effectiveTime;
            this.EffectiveTimeIncreasementPercentage = 0;
            this.EffectiveTimeIncreasementSeconds = 0;
        }

        public PropsType PropsType { get; set; }

        public abstract PlayerEffectType Type { get; }

        /// <summary>
        /// Reads UnityEngine.Time.time, so the effect clock is scaled game time and the Unity
        /// runtime must be present.
        /// </summary>
        protected float CurrentGameTime
        {
            get
            {
                return UnityEngine.Time.time;
            }
        }

        private float effectStartedTime;
        /// <summary>
        /// Returns false before Start. After Start it is true while elapsed time is at most
        /// FinalEffectiveTime, with the boundary included. For example, started at 10 with a final
        /// time of 3, it is effective through 13. FinalEffectiveTime is re-read on every check, so
        /// a bonus added after Start extends a running effect.
        /// </summary>
        public virtual bool IsEffective
        {
            get
            {
                if (this.EffectStarted)
                {
                    if ((this.CurrentGameTime - this.effectStartedTime) <= this.FinalEffectiveTime)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }


        public float EffectiveTime { get; private set; }
        public float EffectiveTimeIncreasementPercentage { get; private set; }
        public float EffectiveTimeIncreasementSeconds { get; private set; }

        public float FinalEffectiveTime
        {
            get
            {
                float result;
                // Percentage is a fraction, and bonuses add rather than multiply. For example,
                // EffectiveTime 4 with percentage 0.5 and seconds 1 gives 4*1.5+1 = 7. Two +0.5
                // bonuses give coeff 2. A percentage of -1 or lower gives 0 whatever the seconds
                // bonus.
                float coeff = 1f + EffectiveTimeIncreasementPercentage;
                if (coeff > 0f)
                    result = EffectiveTime * coeff + EffectiveTimeIncreasementSeconds;
                else
                    result = 0;

                return result;
            }
        }

        public float Data { get; set; }

        public bool ShouldApplyAnimation { get; set; }

        public bool EffectStarted { get; private set; }

        /// <summary>
        /// Calling Start again restarts the clock from the current game time.
        /// </summary>
        public void Start()
        {
            this.effectStartedTime = this.CurrentGameTime;
            this.EffectStarted = true;
        }

        public bool IsMultiplayerEffect { get; set; }

        /// <summary>
        /// Calls accumulate, and negative values shorten the effect.
        /// </summary>
        public void IncreaseEffectiveTimeByPercentage(float percentage)
        {
            this.EffectiveTimeIncreasementPercentage += percentage;
        }

        public void IncreaseEffectiveTimeBySeconds(float seconds)
        {
            this.EffectiveTimeIncreasementSeconds += seconds;
        }

        /// <summary>
        /// When this returns true for an incoming effect, PlayerEffectManager removes this effect
        /// as the new one is applied.
        /// </summary>
        public abstract bool CanBeOverriden(IPlayerEffect effect);

        /// <summary>
        /// The default false vetoes every new non-buffer effect in PlayerEffectManager.ApplyEffect
        /// unless it is forced. Subclasses override it to let others in.
        /// </summary>
        public virtual bool CanAcceptNewEffect(IPlayerEffect effect)
        {
            return false;
        }

        protected ICollection<IPlayerEffect> CurrentExitingEffects;
        public void SetEffectContext(ICollection<IPlayerEffect> existingEffects)
        {
            this.CurrentExitingEffects = existingEffects;
        }
    }

    /// <summary>
    /// Type is always Buffer. That is how PlayerEffectManager routes these into its separate buffer
    /// list instead of checking them against other effects.
    /// </summary>
    public class PlayerEffectBuffer : PlayerEffect
    {
        public PlayerEffectBuffer(PlayerEffectType targetEffectType, BufferEffectTrigger triggerType, bool wholeGameEffect, float effectiveTime, float otherEffectTimeIncreasementPercentage, float otherEffectTimeIncreasementSeconds)
            : base(effectiveTime)
        {
            this.TargetEffectType = targetEffectType;
            this.TriggerType = triggerType;
            this.WholeGameEffect = wholeGameEffect;
            this.OtherEffectTimeIncreasementPercentage = otherEffectTimeIncreasementPercentage;
            this.OtherEffectTimeIncreasementSeconds = otherEffectTimeIncreasementSeconds;
        }

        /// <summary>
        /// A whole-game buffer counts as effective even before Start and never expires.
        /// </summary>
        public override bool IsEffective
        {
            get
            {
                if (WholeGameEffect)
                {
                    return true;
                }

                return base.IsEffective;
            }
        }

        public override PlayerEffectType Type
        {
            get
            {
                return PlayerEffectType.Buffer;
            }
        }

        public float OtherEffectTimeIncreasementPercentage { get; private set; }
        public float OtherEffectTimeIncreasementSeconds { get; private set; }

        public PlayerEffectType TargetEffectType { get; private set; }
        public bool WholeGameEffect { get; private set; }
        public BufferEffectTrigger TriggerType { get; private set; }

        /// <summary>
        /// Only effects whose Type equals TargetEffectType are touched. Zero amounts are skipped,
        /// and the SpecialEffect hook runs after the time bonuses.
        /// </summary>
        public virtual void ApplyEffect(IPlayerEffect effect)
        {
            if (this.TargetEffectType == effect.Type)
            {
                

                if (this.OtherEffectTimeIncreasementPercentage != 0)
                {
                    effect.IncreaseEffectiveTimeByPercentage(this.OtherEffectTimeIncreasementPercentage);
                }

                if (this.OtherEffectTimeIncreasementSeconds != 0)
                {
                    effect.IncreaseEffectiveTimeBySeconds(this.OtherEffectTimeIncreasementSeconds);
                }

                this.SpecialEffect(effect);
            }
        }

        public override bool CanBeOverriden(IPlayerEffect effect)
        {
            return true;
        }

        protected virtual void SpecialEffect(IPlayerEffect effect) { }
    }
}
