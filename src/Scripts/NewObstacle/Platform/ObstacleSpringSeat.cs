using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	public class ObstacleSpringSeat : PassiveProps
    {
		#region public property

		/// <summary>
		/// Type of this prop
		/// </summary>
		public override PropsType Type
		{
			get { return PropsType.SpringSeat; }
		}

		#endregion
		#region public function

		/// <summary>
		/// Stores a reference to the platform it is in
		/// </summary>
		public ObstacleSpringSeat(PassivePropsPlatform platform) : base(platform)
		{
           
		}

        /// <summary>
        /// hit execute if player frist hit the spring seat , it will jump 
        /// </summary>
        /// <param name="target"></param>
        /// <param name="effectiveTime"></param>
        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            // This cast throws if the platform is not an ObstacleSpringSeatPlatform.
            ObstacleSpringSeatPlatform p = (ObstacleSpringSeatPlatform)Platform;
            p.SpringNow(target);
        }
        #endregion
    }
}
