/*
 * Skill 04 platform that parents itself at the first listed player's origin, follows that player,
 * ends after its SpecialSkill_Data[0] seconds, and through DoWork applies its props' effect to
 * locally controlled, unshielded players outside the owner's group.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
namespace LorvaTo.Ragerun
{
	public class SpecialSkill04Platform : PropsPlatform
	{
		public override void OnSpawned (List<PlayerController> players)
		{
			GetComponent<DeadTimeOnFinal>().Dead(players[0].SpecialSkill_Data[0]);
			transform.parent = players[0].transform;
			transform.localPosition = Vector3.zero;
			
			GetComponent<DeadTimeOnFinal> ().TheParent = players[0].transform;
			GetComponent<PositionFollow>().Target = players[0].transform;
			GetComponent<RotationFollow>().Parent = players[0].transform;
		}
		
		public void DoWork(PlayerController player)
		{
			if(player && !IsMyGroup(player)  && !player.IsShielded && player.IsControlledLocally)
			{
				Props.ApplyEffect(player);
			}
		}
		
	}
}
