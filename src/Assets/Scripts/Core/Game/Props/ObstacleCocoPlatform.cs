/*
 * Applies the platform's prop effect to each locally controlled, unshielded player at most once.
 */
using UnityEngine;
using LorvaTo.Server.Shared;
using System.Collections.Generic;

namespace LorvaTo.Ragerun
{
    public class ObstacleCocoPlatform : PropsPlatform
	{
		List<PlayerController> playerList = new List<PlayerController>();

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
			PlayerController player = character.gameObject.GetComponent<PlayerController>();

			// A shielded player is not added to the list, so a later contact can still hit them
			// once the shield is gone.
			if (!playerList.Contains(player) && player.IsControlledLocally && !player.IsShielded)
			{
                playerList.Add(player);
				Props.ApplyEffect(player);
			}
        }
    }
}
