using System;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// Prop whose hit starts the geyser sequence on the platform it belongs to. The target and
    /// effectiveTime are not used.
    /// </summary>
    public class ObstacleGeyserCollecion : PassiveProps
    {
        #region Constructors (1) 

        /// <summary>
        /// Stores reference to the platform it belongs to
        /// </summary>
        /// <param name="platform">The platform this prop belongs to</param>
        public ObstacleGeyserCollecion(PassivePropsPlatform platform)
            : base(platform) { }
        
        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// Tells the type of this prop
        /// </summary>
        public override PropsType Type
        {
            get { return PropsType.ObstacleGeyser; }
        }

        #endregion Properties 

        #region Public Methods (1) 

        /// <summary>
        /// Preapres the animation for collision
        /// </summary>
        /// <param name="target">The player colliding with the prop</param>
        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            // This cast throws InvalidCastException if the prop is attached to any other platform
            // type.
            ObstacleGeyserCollecionPlatform gcp = (ObstacleGeyserCollecionPlatform)Platform;
            gcp.GeyserWork();
        }

        #endregion Public Methods 
    }
}
