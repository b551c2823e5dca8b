/*
 * Delayed props for skill 04: Release spawns it at the source player's own position, ApplyEffect
 * stuns a target for SourcePlayer.SpecialSkill_Data[1] and credits the stun to this props and its
 * source, and HitAnimation shows the WOW effect only when the stun took effect.
 */
using UnityEngine;
using PathologicalGames;
using LorvaTo.Server.Shared;


namespace LorvaTo.Ragerun
{
	public class SpecialSkill04 : DelayedProps
	{
		public override PropsType Type 
		{
			get { return PropsType.SpecialSkill04; }
		}
		
		protected override string PrefabName 
		{
			get { return "SpecialSkill04"; }
		}
		
		public override void Release ()
		{
			this.SourcePlayer.ReleaseProps(PropsType.SpecialSkill04, this.SourcePlayer.transform.position, this);
		}
		
		public override void ApplyEffect (PlayerController target)
		{
			IPlayerEffect effect = PlayerEffectFactory.Instance.BuildStunEffect(SourcePlayer.SpecialSkill_Data[1]);
			target.ApplyEffectBuff(effect);
			
			target.AddEffectByProps(effect, PropsType.SpecialSkill04, SourcePlayer);
		}
		
		public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
		{
			if (effect.IsEffective)
			{
				this.ShowWOW(target);
			}
		}
	}
}
