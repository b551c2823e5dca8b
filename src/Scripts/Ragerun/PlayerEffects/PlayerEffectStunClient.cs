/*
 * Client-side stun effect. Apply shows the stun text for the local player, disables input, stuns
 * the player, shows the stun emoji for FinalEffectiveTime and, when a source item is set, marks it
 * as effective. Reset clears the item mark and animation, calls Stun with 0 and re-enables input.
 */
using System;
using LorvaTo.Server.Shared.Effects;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectStunClient : PlayerEffectStun, IPlayerPropsEffect
    {
        public PlayerEffectStunClient (float effectiveTime) : base(effectiveTime)
        {
        }

        public IProps SourceProps
        {
            get;
            private set;
        }

        public void SetSourceProps (LorvaTo.Server.Shared.IProps source)
        {
            SourceProps = source;
        }

        public void Apply(PlayerController player)
        {
            if(player.IsMine)
            {
                PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.Stun_Txt);
            }

            player.SetInputEnabled(false);
            player.Stun(this.FinalEffectiveTime);
            player.Emoji.StunEffect(this.FinalEffectiveTime);
            if(SourceProps != null)
            {
                player.Player.AddEffectiveProps(SourceProps.Type);
            }
        }

        public void Reset(PlayerController player)
        {
            if(SourceProps != null)
            {
                player.Player.RemoveProps(SourceProps.Type);
                
                SourceProps.ResetAnimation(player);
            }

            // A stun time of 0 ends the stun before input is turned back on.
            player.Stun(0f);
            player.SetInputEnabled(true);
        }
    }
}
