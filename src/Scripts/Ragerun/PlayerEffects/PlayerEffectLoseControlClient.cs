/*
 * Client-side lose-control effect. Apply turns off player input, shows the stun emoji for
 * FinalEffectiveTime and, when a source item is set, marks that item type as effective on the
 * player. Reset removes that mark, restarts the item's animation and turns input back on. The
 * source item comes from SetSourceProps and may stay null.
 */
using System;
using LorvaTo.Server.Shared.Effects;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectLoseControlClient : PlayerEffectLoseControl, IPlayerPropsEffect
    {
        public PlayerEffectLoseControlClient (float effectiveTime) : base(effectiveTime)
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
            player.SetInputEnabled(false);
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

            player.SetInputEnabled(true);
        }
    }
}
