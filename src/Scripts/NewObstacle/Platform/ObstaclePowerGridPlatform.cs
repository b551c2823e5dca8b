/*
 * Applies the power grid prop's effect to a character the first time it touches the platform, but
 * only when that player is controlled locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTo.Ragerun;
using UnityEngine;


namespace LorvaTo.Ragerun
{
    public class ObstaclePowerGridPlatform : PassivePropsPlatform
    {
        public List<RaycastCharacterController2D> PlayerList = new List<RaycastCharacterController2D>();

        private PlayerController targetplayer;

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            // PlayerList is not cleared here, so a touch by a player not controlled locally also
            // uses up that character's single trigger.
            if (!PlayerList.Contains(character))
            {
                PlayerList.Add(character);
                targetplayer = null;
                targetplayer = character.gameObject.GetComponent<PlayerController>();

                if (targetplayer.IsControlledLocally)
                {
                    Props.ApplyEffect(targetplayer);
                }
            }
        }
    }
}
