/*
 * Instant props for skill 09 aimed at the first-place player of another group: Release spawns it
 * at that player, ApplyEffect sets the stun length by the target's rank, and a hit that takes
 * effect shakes the screen for one second and shows the WOW effect.
 */
using System;
using LorvaTo.Server.Shared;
using UnityEngine;
using System.Collections.Generic;

namespace LorvaTo.Ragerun
{
	public class SpecialSkill09 : InstantProps
	{
		public override PropsType Type
		{
			get { return PropsType.SpecialSkill09; }
		}
		
		public override void SelectTargets(IList<PlayerController> allPlayers)
		{
			this.SelectFirstPlacePlayerOfOtherGroup(allPlayers);
		}
		
		public override void Release()
		{
			//根据挂载点生成在目标点上
			this.SourcePlayer.ReleasePropsAt(PropsType.SpecialSkill09, this.TargetPlayers[0].transform.position, this, TargetPlayers[0]);
			// Base Release runs after the spawn; usage is counted only when the source is IsMine.
			base.Release();
			if (this.SourcePlayer.IsMine)
			{
				Global.IncreaseSinglePropsUsage();
			}
		}
		
		public override void ApplyEffect(PlayerController target)
		{
			// Rank 1 takes the duration at index 0 of the SpecialSkill09 settings and any other
			// rank index 1; both branches otherwise run the same steps.
			if(target.Player.Rank == 1)
			{
				var effect = PlayerEffectFactory.Instance.BuildStunEffect(
					PropsSetting.Instance.GetPropsProperty(
					PropsType.SpecialSkill09)[0]);
				SourcePlayer.ApplyEffectBuff(effect);

				target.AddEffectByProps(effect, PropsType.SpecialSkill09, SourcePlayer);
			}else{
				var effect = PlayerEffectFactory.Instance.BuildStunEffect(
					PropsSetting.Instance.GetPropsProperty(
					PropsType.SpecialSkill09)[1]);
				SourcePlayer.ApplyEffectBuff(effect);

				target.AddEffectByProps(effect, PropsType.SpecialSkill09, SourcePlayer);
			}

		}
		
		public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
		{
			if(effect.IsEffective)
			{
				Transform loader = ResourceLoader.LoadPropsEffect("ScreenShake");
				loader.GetComponent<DeadTimeOnFinal>().Dead(1.0f);
				this.ShowWOW(target);
			}
		}
		
		public override void ResetAnimation(PlayerController player)
		{
		}
	}
}
