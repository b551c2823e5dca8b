/*
 * A ghost prop that gives the hit player one effect picked at random from a pool, and plays a
 * ghost sound in HitAnimation. ApplyEffect builds seven effects with the configured Ghost
 * duration, each tagged with the prop type it is reported under. It then adds the chosen effect to
 * the target, with the target itself as the source.
 */
using System.Collections.Generic;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	public class ObstacleGhost : PassiveProps
    {
		#region public property

		/// <summary>
		/// Type of this prop
		/// </summary>
		public override PropsType Type
		{
			get { return PropsType.Ghost; }
		}

		#endregion

		#region public function
		/// <summary>
		/// Pool of candidate effects. It is a field and is not cleared, so every ApplyEffect call
		/// adds seven entries and later picks draw from all of them.
		/// </summary>
		List<EffectPropsTable> GhostEffectList = new List<EffectPropsTable>();
		/// <summary>
		/// Stores a reference to the platform it is in
		/// </summary>
		public ObstacleGhost(PassivePropsPlatform platform) : base(platform)
		{

		}



		/// <summary>
		/// Apply player effect on the target player
		/// </summary>
		/// <param name="target">The player getting hit</param>
		public override void ApplyEffect(PlayerController target)
		{
			float effectiveTime = PropsSetting.Instance.GetPassivePropsProperty(PropsType.Ghost, PropsSetting.PropsProperty.EffectiveTime);
			base.ApplyEffect(target);
            
            IPlayerEffect playerEffect = PlayerEffectFactory.Instance.BuildBlindEffect(effectiveTime);
            GhostEffectList.Add(new EffectPropsTable(playerEffect,PropsType.Blinder));

			playerEffect = PlayerEffectFactory.Instance.BuildButtonSwitchEffect(effectiveTime);
            GhostEffectList.Add(new EffectPropsTable(playerEffect,PropsType.MentalDisturbance));

			// Double jump is added twice here, so on a first call it has 2 of 7 chances.
			playerEffect = PlayerEffectFactory.Instance.BuildDoubleJumpEffect(effectiveTime);
            GhostEffectList.Add(new EffectPropsTable(playerEffect, PropsType.IronBallChain));

			playerEffect = PlayerEffectFactory.Instance.BuildStunEffect(effectiveTime);
            GhostEffectList.Add(new EffectPropsTable(playerEffect,PropsType.Ghost));

			playerEffect = PlayerEffectFactory.Instance.BuildSlowEffect(effectiveTime);
            GhostEffectList.Add(new EffectPropsTable(playerEffect,PropsType.GluePool));

			playerEffect = PlayerEffectFactory.Instance.BuildLoseControlEffect(effectiveTime);
            GhostEffectList.Add(new EffectPropsTable(playerEffect,PropsType.Ghost));

			playerEffect = PlayerEffectFactory.Instance.BuildDoubleJumpEffect(effectiveTime);
            GhostEffectList.Add(new EffectPropsTable(playerEffect, PropsType.IronBallChain));

            // Random.Range with int arguments excludes the upper bound, giving an index from 0 to
            // Count - 1.
            int i = UnityEngine.Random.Range(0,GhostEffectList.Count);
            target.AddEffectByProps(GhostEffectList[i].playerEffect,GhostEffectList[i].ptype,target);
		}

		/// <summary>
		/// Hit animation
		/// </summary>
		/// <param name="target">The player getting hit</param>
		public override void HitAnimation(PlayerController target, float effectiveTime)
		{
            // No sound is played when the target is null.
            if (target)
            {
                target.Audio.PlayMapItemSound(target.transform.position, "abs_ghost");
            }

		} 

		#endregion

        /// <summary>
        /// Pairs an effect with the prop type passed to AddEffectByProps; several entries carry
        /// another prop's type rather than Ghost.
        /// </summary>
        private class EffectPropsTable 
        {
    
            public IPlayerEffect playerEffect;
            public PropsType ptype;

            public EffectPropsTable(IPlayerEffect _iplayerEffect,PropsType _ptype)
            {
                this.playerEffect = _iplayerEffect;
                this.ptype = _ptype;
            }
        }
	}
}
