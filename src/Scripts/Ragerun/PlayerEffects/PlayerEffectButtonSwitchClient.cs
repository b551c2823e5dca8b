/*
 * Client-side button-switch effect from a prop. Apply plays the release sound and the stun emoji
 * for FinalEffectiveTime, swaps the on-screen buttons and records the prop. Reset removes the
 * prop, resets its animation and restores the buttons.
 */
using System;
using UnityEngine;
using DG.Tweening;
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;

namespace LorvaTo.Ragerun
{
	public class PlayerEffectButtonSwitchClient : PlayerEffectButtonSwitch, IPlayerPropsEffect
	{
		public PlayerEffectButtonSwitchClient(float effectiveTime)
			: base(effectiveTime)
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
            player.Audio.MentalDisturbance_Release();
			player.Emoji.StunEffect(FinalEffectiveTime);

			// Only the local player's effect moves the shared ButtonsManager buttons; Reset
			// restores them under the same IsMine check.
			if (player.IsMine)
				ButtonsManager.Instance.SwitchButtonsPos(0);

            if (SourceProps != null)
            {
                player.Player.AddEffectiveProps(SourceProps.Type);
            }
		}

		public void Reset(PlayerController player)
		{
            if (SourceProps != null)
            {
                player.Player.RemoveProps(SourceProps.Type);
                SourceProps.ResetAnimation(player);
            }


			if (player.IsMine)
				ButtonsManager.Instance.ResetButtonPos();
		}
	}
}
