/*
 * Platform that follows the first listed player and removes itself after five seconds, giving each
 * non-null NutsPlatform that player as source, the player's current x and a random speed from 100
 * to 200, then starting its fall.
 */
using LorvaTo.Server.Shared;
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

namespace LorvaTo.Ragerun
{
	public class SpeciallSkill08Platform : PropsPlatform
	{
		public NutsPlatform[] NutsItems;

		public override void OnSpawned (List<PlayerController> players)
		{
			GetComponent<DeadTimeOnFinal>().Dead(5.0f);
			GetComponent<PositionFollowPro>().TargetTransform = players[0].transform;
			for(int i =0; i <NutsItems.Length; i ++)
			{
				if(NutsItems[i] != null)
				{
					NutsItems[i].SourcePlayer = players[0];
					NutsItems[i].FallingPos_X = players[0].transform.position.x;
					NutsItems[i].FallingSpeed = Random.Range(100f, 200f); 
					NutsItems[i].Falling();
				}
			}
		}



		
	}
}
