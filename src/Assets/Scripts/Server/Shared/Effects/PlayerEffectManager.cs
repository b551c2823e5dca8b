/*
 * Keeps one player's active effects in two lists, each locked separately: ordinary effects and
 * buffers. Applying an effect first runs SustainingProps buffers on it. The effect is then refused
 * when its final time is zero or less, unless forced. Buffers go straight into their own list.
 * Other effects must pass every existing effect's veto, then replace whichever existing effects
 * allow it, and are then started. ProcessEffect runs ReleasingProps buffers without storing the
 * effect. CheckCurrentEffect prunes expired entries. StartEffects starts buffers added earlier.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Server.Shared.Effects
{
    public class PlayerEffectManager
    {
        public PlayerEffectManager()
        {
            BufferEffects = new List<PlayerEffectBuffer>();
            PlayerEffectsList = new List<IPlayerEffect>();
        }

        /// <summary>
        /// Buffers are kept apart, so they are never consulted through CanAcceptNewEffect or
        /// CanBeOverriden.
        /// </summary>
        protected List<PlayerEffectBuffer> BufferEffects { get; private set; }

        protected List<IPlayerEffect> PlayerEffectsList { get; private set; }

        /// <summary>
        /// Set once by StartEffects and never cleared in this class.
        /// </summary>
        protected bool EffectsStarted { get; private set; }

        /// <summary>
        /// Expiry is not checked here, so an expired entry still counts until CheckCurrentEffect
        /// removes it.
        /// </summary>
        public virtual bool HasEffect(PlayerEffectType type)
        {
            lock (PlayerEffectsList)
            {
                for (int i = 0; i < PlayerEffectsList.Count; i++)
                {
                    if (PlayerEffectsList[i].Type == type)
                    {                    
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Removes every entry of the type. The loop runs backward so removals do not shift entries
        /// not yet visited.
        /// </summary>
        public virtual void ResetCurrentEffect(PlayerEffectType type)
        {
            lock (PlayerEffectsList)
            {
                for (int i = PlayerEffectsList.Count - 1; i >= 0; i--)
                {
                    if (PlayerEffectsList[i].Type == type)
                    {
                        this.ResetEffectInternal(PlayerEffectsList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Should run periodically. StartEffects must come first: an unstarted, non-whole-game
        /// buffer reports not effective and would be removed here.
        /// </summary>
        public virtual void CheckCurrentEffect()
        {
            lock (PlayerEffectsList)
            {
                for (int i = PlayerEffectsList.Count - 1; i >= 0; i--)
                {
                    if (!PlayerEffectsList[i].IsEffective)
                    {
                        this.ResetEffectInternal(PlayerEffectsList[i]);
                    }
                }
            }

            lock (BufferEffects)
            {
                for (int i = BufferEffects.Count - 1; i >= 0; i--)
                {
                    if (!BufferEffects[i].IsEffective)
                    {
                        this.ResetBuffEffectInternal(BufferEffects[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Before StartEffects the buffer waits unstarted. Afterwards it starts at once, so its
        /// clock counts from the moment it is added.
        /// </summary>
        public virtual void AddInitialBufferEffect(PlayerEffectBuffer buf)
        {
            lock (BufferEffects)
            {
                this.BufferEffects.Add(buf);
            }

            if (this.EffectsStarted)
            {
                buf.Start();
            }
        }

        /// <summary>
        /// Buffers that have already started are skipped, so their clocks are not reset.
        /// </summary>
        public virtual void StartEffects()
        {
            lock (BufferEffects)
            {
                for (int i = BufferEffects.Count - 1; i >= 0; i--)
                {
                    if (!BufferEffects[i].EffectStarted)
                    {
                        BufferEffects[i].Start();
                    }
                }

                this.EffectsStarted = true;
            }
        }

        public virtual bool ApplyEffect(IPlayerEffect effect)
        {
            return this.ApplyEffectCore(effect, false);
        }

        public virtual bool ForceApplyEffect(IPlayerEffect effect)
        {
            return this.ApplyEffectCore(effect, true);
        }

        /// <summary>
        /// Only ReleasingProps buffers touch the effect. It is neither stored nor started.
        /// </summary>
        public virtual void ProcessEffect(IPlayerEffect effect)
        {
            this.ApplyBuffers(effect, BufferEffectTrigger.ReleasingProps);
        }

        protected virtual bool ApplyEffectCore(IPlayerEffect effect, bool forceApply)
        {
            // Buffers run before the time check, so they can extend the effect or cut it to zero
            // and cause a refusal.
            this.ApplyBuffers(effect, BufferEffectTrigger.SustainingProps);


            // For example, an EffectiveTime of 0 with no bonuses is refused here. When forced, it
            // goes on to be applied.
            if (effect.FinalEffectiveTime <= 0)
            {
                if (!forceApply)
                {
                    return false;
                }
            }

            bool applied = false;
            // Buffer-typed effects skip both the veto and the override steps and are always added.
            if (effect.Type == PlayerEffectType.Buffer)
            {
                lock (BufferEffects)
                {
                    this.BufferEffects.Add(effect as PlayerEffectBuffer);
                }

                applied = true;
            }
            else
            {
                lock (PlayerEffectsList)
                {
                    applied = true;
                    // Every existing effect can veto. For example, an active Shield refuses a new
                    // Stun, so this returns false and the Stun is never started.
                    if (!forceApply)
                    {
                        for (int i = 0; i < this.PlayerEffectsList.Count; i++)
                        {
                            if (!this.PlayerEffectsList[i].CanAcceptNewEffect(effect))
                            {
                                applied = false;
                                break;
                            }
                        }
                    }

                    if (applied)
                    {
                        // For example, a new Stun removes an existing Speed, Slow, Gliding and
                        // Stun, because each of them allows Stun to override it.
                        for (int i = this.PlayerEffectsList.Count - 1; i >= 0; i--)
                        {
                            if (this.PlayerEffectsList[i].CanBeOverriden(effect))
                            {
                                this.ResetEffectInternal(this.PlayerEffectsList[i]);
                            }
                        }

                        this.ApplyEffectInternal(effect);
                    }
                }
            }

            // Starting only after a successful apply means the duration counts from the moment of
            // application.
            if (applied)
            {
                effect.Start();
            }

            return applied;
        }

        /// <summary>
        /// Hook that runs inside the PlayerEffectsList lock.
        /// </summary>
        protected virtual void ApplyEffectInternal(IPlayerEffect effect)
        {
            this.PlayerEffectsList.Add(effect);
        }

        /// <summary>
        /// Hook that runs inside the PlayerEffectsList lock whenever an effect is removed by type,
        /// by expiry or by override.
        /// </summary>
        protected virtual void ResetEffectInternal(IPlayerEffect effect)
        {
            this.PlayerEffectsList.Remove(effect);
        }

        /// <summary>
        /// Hook that runs inside the BufferEffects lock, but only from CheckCurrentEffect.
        /// </summary>
        protected virtual void ResetBuffEffectInternal(PlayerEffectBuffer buffEffect)
        {
            this.BufferEffects.Remove(buffEffect);
        }

        /// <summary>
        /// Expired buffers that have started are removed directly with RemoveAt, not through
        /// ResetBuffEffectInternal. Unstarted ones stay and wait for StartEffects.
        /// </summary>
        protected virtual void ApplyBuffers(IPlayerEffect effect, BufferEffectTrigger triggerType)
        {
            lock (BufferEffects)
            {
                for (int i = BufferEffects.Count - 1; i >= 0; i--)
                {
                    if (BufferEffects[i].IsEffective)
                    {
                        if (BufferEffects[i].TriggerType == triggerType)
                        {
                            BufferEffects[i].ApplyEffect(effect);
                        }
                    }
                    else
                    {
                        if (BufferEffects[i].EffectStarted)
                        {
                            this.BufferEffects.RemoveAt(i);
                        }
                    }
                }
            }
        }
    }
}
