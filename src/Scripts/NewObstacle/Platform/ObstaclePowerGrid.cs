using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	/// <summary>
	/// Class for representing the PowerGrid Prop
	/// </summary>
	public class ObstaclePowerGrid : PassiveProps
	{
		#region public property

		/// <summary>
		/// Type of this prop
		/// </summary>
		public override PropsType Type
		{
			get { return PropsType.PowerGrid; }
		}

		#endregion

		#region public function

		/// <summary>
		/// Stores a reference to the platform it is in
		/// </summary>
		public ObstaclePowerGrid(PassivePropsPlatform platform) : base(platform)
		{

		}

		/// <summary>
		/// Applies the prop effect on the specified target player
		/// </summary>
		/// <param name="target">The player getting hit</param>
		public override void ApplyEffect(PlayerController target)
		{
			
            // The base effect is applied before the stun is built.
            base.ApplyEffect(target);
            //set the player effect to :stun
            IPlayerEffect playerEffect = PlayerEffectFactory.Instance.BuildStunEffect(PropsSetting.Instance.GetPassivePropsProperty(PropsType.PowerGrid, PropsSetting.PropsProperty.EffectiveTime));
            if (target)
            {
                // Credits this.SourcePlayer, and only a non-null target receives the stun.
                target.AddEffectByProps(playerEffect, PropsType.PowerGrid, this.SourcePlayer);
            }
		}

		/// <summary>
		/// Hit animation
		/// </summary>
		/// <param name="target">The player getting hit</param>
		public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            if (target)
            {
                target.Audio.PlayMapItemSound(target.transform.position, "abs_powergrid");
            }

		}

		#endregion
	}
}
