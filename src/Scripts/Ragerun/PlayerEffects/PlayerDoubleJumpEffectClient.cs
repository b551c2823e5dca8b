/*
 * Client-side double-jump effect from a prop. Apply disables the player's double jump and records
 * the prop as effective. Reset re-enables it and clears the prop, unless an IronBallChain effect
 * is still among the current effects.
 */
using System;
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;

namespace LorvaTo.Ragerun
{
public class PlayerDoubleJumpEffectClient : PlayerEffectDoubleJump, IPlayerPropsEffect
{
    public PlayerDoubleJumpEffectClient(float effectiveTime) : base(effectiveTime)
    {
        ShouldApplyAnimation = true;
    }

    //重写动画播放条件 
    private bool CheckShouldAnimationOrReset()
    {

        // True means reset the prop. An IronBallChain effect among CurrentExitingEffects makes it
        // false and also clears ShouldApplyAnimation, which nothing here sets back to true.
        bool flag = true;

        if (CurrentExitingEffects.Count == 0)
            return flag;

        foreach (var cur in CurrentExitingEffects)
        {
            var curEffect = cur as IPlayerPropsEffect;
            if (curEffect != null && curEffect.SourceProps != null)
                if (curEffect.SourceProps.Type == PropsType.IronBallChain)
                {

                    ShouldApplyAnimation = false;
                    flag = false;
                    break;
                }

        }

        return flag;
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
		player.DisableDoubleJump();

		if (SourceProps != null)
		{
			player.Player.AddEffectiveProps(SourceProps.Type);
		}

	}

	public void Reset(PlayerController player)
	{
		player.EnableDoubleJump();

		//这里判断是否在本同类型的道具的动画播放周期内
		if (CheckShouldAnimationOrReset() && SourceProps != null)
		{
			SourceProps.ResetAnimation(player);
			player.Player.RemoveProps(SourceProps.Type);
		}

	}
}
}
