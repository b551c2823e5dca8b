/*
 * Client-side shield effect. Apply plays the shield release sound, shows the shield text only for
 * the local player, and starts the emoji speed effect for FinalEffectiveTime. When SetSourceProps
 * was called first, Apply moves that prop type from held to effective, and Reset removes it and
 * resets its animation.
 */
using UnityEngine;
using System;
using LorvaTo.Server.Shared.Effects;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectShieldClient : PlayerEffectShield, IPlayerPropsEffect
    {
        public PlayerEffectShieldClient(float effectiveTime) : base(effectiveTime)
        {
        }

        public IProps SourceProps
        {
            get;
            private set;
        }

        public void SetSourceProps(IProps source)
        {
            SourceProps = source;
        }

        public void Apply(PlayerController player)
        {
            player.Audio.NiMaShield_Release();

            if(player.IsMine)
            {
                PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.Shield_Txt);
            }
            player.Emoji.SpeedEffect(this.FinalEffectiveTime);
           
            if(SourceProps != null)
            {
                player.Player.RemoveProps(SourceProps.Type);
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
        }
    }
}
