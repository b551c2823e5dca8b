/*
 * Passive prop for the collision door that reports PropsType.FragileObjects. It hands its hit
 * animation to the door platform, which runs the rotation.
 */
using UnityEngine;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class ObstacleCollisionDoor : PassiveProps
    {
        public ObstacleCollisionDoor(PassivePropsPlatform platform)
            : base(platform)
        { }

        public override PropsType Type { get { return PropsType.FragileObjects; } }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            // The cast throws if Platform is not an ObstacleCollisionDoorPlatform.
            ObstacleCollisionDoorPlatform platForm = (ObstacleCollisionDoorPlatform)Platform;
            platForm.CollsionDoorWork(target);
        }
    }
}
