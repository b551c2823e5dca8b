/*
 * A prop behind a door switch. Its hit animation toggles the door linked on the switch platform
 * and rotates the switch lever to match. It then shows a wow effect at the platform's wowPoint
 * when one is set. The direction comes from the door's Open flag, which the door's own open and
 * close calls do not change.
 */
using System;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class ObstacleOrganDoorSwitcher : PassiveProps
    {
        #region Constructors (1) 

        public ObstacleOrganDoorSwitcher(PassivePropsPlatform platform)
            : base(platform)
        {
           
        }
        #endregion Constructors 

        #region Properties (1) 

        public override PropsType Type
        {
            get { return PropsType.OrganDoorSwitcher; }
        }

        #endregion Properties 
       
        #region Variables Declaration

        ObstacleOrganDoorPlatform oodp;
        ObstacleOrganDoorSwitcherPlatform oodsp;
        /// <summary>
        /// One-shot guard: after the first hit with a linked door, later hits do nothing.
        /// </summary>
        bool flag = true;

        #endregion

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            oodsp = (ObstacleOrganDoorSwitcherPlatform)Platform;
            oodp = ((ObstacleOrganDoorSwitcherPlatform)Platform).oodp;

            if (oodp != null)
            {
                if (flag)
                {
                    flag = false;
                    // A closed door opens with a door sound for a locally owned player; an open
                    // door closes without sound.
                    if (!oodp.Open)
                    {
                        oodsp.OpenSwitcherDoor();
                        oodp.OrganDoorOpen();
                        if (target.IsMine)
                        {
                            target.Audio.PlayMapItemSound(target.transform.position, "abs_dooropen");
                        }
                    }
                    else
                    {
                        oodsp.CloseDoorSwitcher();
                        oodp.OrganDoorClose();
                    }

                    ObstacleOrganDoorSwitcherPlatform platform = (ObstacleOrganDoorSwitcherPlatform)Platform;
                    if (platform != null && platform.wowPoint != null)
                        GameManager.Instance.ShowWow(platform.wowPoint);
                }
            }
        }
    }
}
