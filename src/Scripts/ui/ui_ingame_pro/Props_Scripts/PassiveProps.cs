/*
 * Base for props bound to a map platform: applying one tells the target player the prop type and
 * the platform's id, and selecting targets leaves them unlocked. Release throws
 * InvalidOperationException, so these props cannot be released through it.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Ragerun
{
    public abstract class PassiveProps : PropsBase
    {
        #region Constructors

        public PassiveProps(PassivePropsPlatform platform)
        {
            Platform = platform;
        }

        #endregion Constructors

        #region Public Properties

        public PassivePropsPlatform Platform { get; private set; }

        #endregion Public Properties

        #region Public Methods

        public override void ApplyEffect(PlayerController target)
        {
            // Reads the platform id on each call, so Platform must be set by the constructor
            // before use.
            target.ApplyPassiveProps(Type, Platform.PlatformId);
        }

        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            IsTargetLocked = false;
        }

        public override void Release()
        {
            throw new InvalidOperationException();
        }

        #endregion Public Methods
    }
}
