/*
 * Extends the shared effect manager so that effects implementing IPlayerPropsEffect also act on
 * the stored PlayerController. Each apply or reset override points the effect at the shared
 * PlayerEffectsList through SetEffectContext, then calls its Apply or Reset on the player
 * alongside the base call. ApplyEffectCore also fires the player's effect trigger when the base
 * reports the effect was applied. With a null player, only the base bookkeeping runs.
 */
using System;
using UnityEngine;
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// A client version of Player Effect Manager
    /// manages the Effects' apply and Apply effect trigger
    /// </summary>
    public class PlayerEffectManagerClient : PlayerEffectManager
    {
        public PlayerEffectManagerClient (PlayerController player)
        {
            this.Player = player;
        }

        protected PlayerController Player
        {
            get;
            private set;
        }

        public virtual void ResetCurrentEffect(PlayerEffectType type, PropsType sourcePropsType)
        {
            lock(PlayerEffectsList)
            {
            // Walks backward so that index positions stay valid if the base reset removes an
            // entry; only entries whose effect type and source item type both match are reset.
            for(int i = PlayerEffectsList.Count - 1; i >= 0; i -- )
            {
                IPlayerPropsEffect e = PlayerEffectsList[i] as IPlayerPropsEffect;
                if(PlayerEffectsList[i].Type == type &&
                    e != null &&
                    e.SourceProps != null &&
                    e.SourceProps.Type == sourcePropsType)

                {
                    ResetEffectInternal(PlayerEffectsList[i]);
                }
            }
            }
        }

        protected override bool ApplyEffectCore(IPlayerEffect effect, bool forceApply) {
            // The trigger below fires only when the base accepted the effect, passing its type and
            // final time.
            var hasBeenApplied = base.ApplyEffectCore (effect, forceApply);
            if (hasBeenApplied && this.Player != null) {
                this.Player.PlayerEffectTrigger (effect.Type, effect.FinalEffectiveTime);
            }
            return hasBeenApplied;
        }

        public override void AddInitialBufferEffect(PlayerEffectBuffer buf)
        {
            base.AddInitialBufferEffect(buf);
            IPlayerPropsEffect effect = buf as IPlayerPropsEffect;
            if(this.Player != null && effect != null)
            {
                // Initial buffer effects are given the shared list and applied to the player at
                // once, after the base has recorded them.
                buf.SetEffectContext(PlayerEffectsList);
                effect.Apply(this.Player);
            }
        }

        protected override void ApplyEffectInternal(IPlayerEffect effect)
        {
            // Any exception from Apply or from the base is caught and discarded, so a throw in
            // Apply also skips the base call.
            try
            {
                IPlayerPropsEffect tmp = effect as IPlayerPropsEffect;
                
                if(this.Player != null && tmp != null)
                {
                    effect.SetEffectContext(PlayerEffectsList);
                    tmp.Apply(this.Player);
                }
                
                // On apply, the client Apply runs before the base step; the reset overrides below
                // run the base first and the client Reset after it.
                base.ApplyEffectInternal(effect);
            }
            catch(Exception) {}
        }
       
        protected override void ResetBuffEffectInternal(PlayerEffectBuffer effect)
        {
            IPlayerPropsEffect tmp = effect as IPlayerPropsEffect;
            base.ResetBuffEffectInternal(effect);
            if(this.Player != null && tmp != null)
            {
                effect.SetEffectContext(PlayerEffectsList);
                tmp.Reset(this.Player);
            }
        }

        protected override void ResetEffectInternal (IPlayerEffect effect)
        {
            try
            {
                IPlayerPropsEffect tmp = effect as IPlayerPropsEffect;
                base.ResetEffectInternal(effect);
                if(this.Player != null && tmp != null)
                {
                    effect.SetEffectContext(PlayerEffectsList);
                    tmp.Reset(this.Player);
                }
            }
            catch(Exception) {}
        }
    }
}
