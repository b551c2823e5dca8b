/*
 * Skill 09 area that, on each spawn, clears its hit list, grows its circle collider from radius 1
 * toward 40 and removes itself after one second, applying the props' effect once per touching
 * character that is locally controlled and unshielded.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

namespace LorvaTo.Ragerun
{
	public class SpecialSkill09Platform: PropsPlatform
	{
		public CircleCollider2D cc2d;
		List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();
		PlayerController theTargetPlayer;
		public override void OnSpawned (List<PlayerController> players)
		{
			playerList.Clear();
			cc2d.radius = 1f;
			ColliderScale();
			GetComponent<DeadTimeOnFinal>().Dead(1.0f);
			// Reads players[1], so the list must hold at least two players.
			GetComponent<DeadTimeOnFinal>().TheParent = players[1].transform;
		}
		
		public override void DoAction (RaycastCollider2D collider, RaycastCharacterController2D character)
		{
			if(playerList.Contains(character) == false)
			{
				playerList.Add(character);
				
				PlayerController currPlayer = character.gameObject.GetComponent<PlayerController>();
				if(currPlayer.IsControlledLocally && !currPlayer.IsShielded )
				{

					Props.ApplyEffect(currPlayer);


				}
			}
		}

		void ColliderScale()
		{
			StartCoroutine(ColliderScaleInternal());
		}
		
		IEnumerator ColliderScaleInternal()
		{
			float delta = 0f;
			while(cc2d.radius < 40f)
			{				
				delta += 0.1f;
				// After the first frame delta is 0.1, so t = 1 and the radius is already 40; the
				// loop then stops.
				cc2d.radius = Mathf.Lerp(1, 40, delta * 10);
				yield return null;
			}
		}
	}
}
