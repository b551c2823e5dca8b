/*
 * Client-side blind effect from a prop: Apply shows the stun emoji for FinalEffectiveTime and
 * records the prop as effective; Reset resets the prop's animation and removes it. Both skip the
 * prop steps when no source prop was set.
 */
using System;
using UnityEngine;
using DG.Tweening;
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;

namespace LorvaTo.Ragerun
{
public class PlayerEffectBlinderClient : PlayerEffectBlinder, IPlayerPropsEffect
{
    public PlayerEffectBlinderClient(float effectiveTime)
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
		player.Emoji.StunEffect(FinalEffectiveTime);

        if (SourceProps != null)
        {
            player.Player.AddEffectiveProps(SourceProps.Type);
        }

	}

	public void Reset(PlayerController player)
	{
        if (SourceProps != null)
        {
            SourceProps.ResetAnimation(player);
            player.Player.RemoveProps(SourceProps.Type);
        }
	}
}
}
