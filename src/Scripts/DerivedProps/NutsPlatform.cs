/*
 * A spinning hazard that, once Falling starts its coroutine, moves toward (x, 0, 0) from its start
 * point and destroys itself once y drops below 1, stunning rival players it touches on the way.
 * Each character is handled at most once per spawn, tracked in playerList, which OnDespawned
 * clears. SpeciallSkill08Platform sets SourcePlayer and FallingSpeed before calling Falling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	public class NutsPlatform : PropsPlatform 
	{
		private PlayerController target;
		private Vector3 targetPos;

		public float FallingPos_X;
		public float FallingSpeed = 10f;
	
		protected override void DoStart()
		{
			// Keeps the starting x and targets y = 0, z = 0; the loop in FallingInternal ends as
			// soon as y falls below 1.
			targetPos = new Vector3(transform.position.x,0,0);
		}

		List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();
		public override void DoAction (RaycastCollider2D collider, RaycastCharacterController2D character)
		{
			if(playerList.Contains(character) == false)
			{
				// The character is recorded before any check, so one that fails the checks below
				// is not tested again until the next despawn.
				playerList.Add(character);

				target = character.gameObject.GetComponent<PlayerController>();
				// Stun applies only on the target's local client, and only to an unfinished,
				// unshielded player other than SourcePlayer and outside its group; SourcePlayer
				// must be set.
				if(SourcePlayer && target.IsControlledLocally && !target.IsFinished && !target.IsShielded
				   && !object.ReferenceEquals(SourcePlayer, target) && target.Player.Group != SourcePlayer.Player.Group)
				{
					if(target.IsControlledLocally) target.Audio.PlaySound("specialskill_Falling_08");
					
					// Stun length is SourcePlayer.SpecialSkill_Data[2]; the effect passes through
					// SourcePlayer.ApplyEffectBuff before it is added to the target.
					IPlayerEffect effect = PlayerEffectFactory.Instance.BuildStunEffect(SourcePlayer.SpecialSkill_Data[2]);
					SourcePlayer.ApplyEffectBuff(effect);
					target.AddEffectByProps(effect, PropsType.SpecialSkill08, SourcePlayer);
				}
			}
		}

		public void Falling()
		{
			StartCoroutine(FallingInternal());
		}

		IEnumerator FallingInternal()
		{
			while(transform.position.y >= 1f)
			{
				// Example: at speed 150 and 60 frames per second, each step covers 2.5 units.
				transform.position = Vector3.MoveTowards(transform.position, targetPos, FallingSpeed * Time.deltaTime);
				yield return null;
			}
			Destroy(this.gameObject);
		}

		protected override void DoUpdate()
		{
			transform.Rotate(Vector3.forward, 10f);
		}

		public override void OnDespawned(SpawnPool pool)
		{
			playerList.Clear();
		}
	}
}
