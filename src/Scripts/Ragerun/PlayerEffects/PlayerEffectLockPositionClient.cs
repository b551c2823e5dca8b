/*
 * Client-side position-lock effect built on the stun base type's timing. Apply disables input,
 * locks the player's position and shows the stun emoji for FinalEffectiveTime. Reset releases the
 * lock, turns input back on and restarts the source item's animation when SetSourceProps has set
 * one.
 */
using UnityEngine;
using LorvaTo.Server.Shared.Effects;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectLockPositionClient : PlayerEffectStun, IPlayerPropsEffect
    {
        public PlayerEffectLockPositionClient (float effectiveTime) : base(effectiveTime)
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

        public void Apply (PlayerController player)
        {
            if(player.IsMine)
            {
                PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.Stun_Txt);
            }

            player.SetInputEnabled(false);
            player.PositionLock(this.FinalEffectiveTime);
            player.Emoji.StunEffect(this.FinalEffectiveTime);
        }

        public void Reset (PlayerController player)
        {
            if(SourceProps != null)
            {
                SourceProps.ResetAnimation(player);
            }
            // A lock time of 0 releases the lock before input is enabled again.
            player.PositionLock(0f);
            player.SetInputEnabled(true);
        }
    }
}
