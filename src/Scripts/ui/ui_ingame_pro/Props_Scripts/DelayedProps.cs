/*
 * Base for props released at a position rather than applied to targets: selecting targets only
 * marks them locked, and Release hands the prop type, a position and itself to the source player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public abstract class DelayedProps : PropsBase
    {
        protected abstract string PrefabName { get; }

        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            IsTargetLocked = true;
        }

        public override void Release()
        {
            SourcePlayer.ReleaseProps(Type, GetReleasePosition(), this);
        }

        /// <summary>
        /// Defaults to the source player's position; subclasses can release elsewhere.
        /// </summary>
        protected virtual Vector3 GetReleasePosition()
        {
            return SourcePlayer.transform.position;
        }
    }
}
