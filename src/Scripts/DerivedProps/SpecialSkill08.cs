/*
 * Instant props for skill 08 that targets its own user and spawns its platform at (-100, 50, 0)
 * from that player's position; ApplyEffect does nothing, and the legacy HitAnimation shows the WOW
 * effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	public class SpecialSkill08 : InstantProps
	{
		public override PropsType Type
		{
			get { return PropsType.SpecialSkill08; }
		}
		
		public override void SelectTargets(IList<PlayerController> allPlayers)
		{
			SelectMyself(allPlayers);
		}
		
		public override void Release()
		{
			//根据挂载点生成在目标点上
			
			SourcePlayer.ReleasePropsAt(PropsType.SpecialSkill08, TargetPlayers[0].transform.position + new Vector3(-100,50,0), this, TargetPlayers[0]);
			// Usage rises only when the source player is IsMine.
			if (SourcePlayer.IsMine)
			{
				Global.IncreaseSinglePropsUsage();
			}
		}
		
		public override void ApplyEffect(PlayerController target)
		{
		}
		
		[System.Obsolete("该方法已过时，请使用 HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)")]
		public override void HitAnimation(PlayerController target, float effectiveTime)
		{
			this.ShowWOW(target);
		}
	}
}
