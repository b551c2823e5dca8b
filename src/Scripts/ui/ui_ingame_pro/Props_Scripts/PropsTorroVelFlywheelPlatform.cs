/*
 * Drives a spawned flywheel. OnSpawned resets per-use state, schedules removal after 10 seconds,
 * takes the source from players[0], and picks a horizontal speed of +200, or -200 when the
 * source's TransferTorroVelFlyWheel flag is set. Spawning also consumes that flag. The first
 * FixedUpdate sets that velocity once, and Move adds torque. DoAction applies the prop effect to
 * each locally controlled player at most once per spawn, excluding the source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PropsTorroVelFlywheelPlatform : PropsPlatform
    {
        private bool speedApplied;
        private PlayerController sourcePlayer;
        private PlayerController targetplayer;
        private bool selfProtected=true;
        public float spd=100f;
        public float axis_x=100f;
        /// <summary>
        /// Players already hit during this spawn. It is cleared on each spawn so reused instances
        /// start fresh.
        /// </summary>
        List<PlayerController> playerList=new List<PlayerController>();
		
        public override void OnSpawned(List<PlayerController> players)
        {
            playerList.Clear();
            selfProtected=true;
            speedApplied = false;
            // Replaces any inspector value for axis_x on every spawn.
            axis_x=200f;
            playerList.Clear();
            GetComponent<DeadTimeOnFinal>().Dead(10f);
            // players must be non-empty, with the releasing player first.
            sourcePlayer = players[0];

            if( sourcePlayer.TransferTorroVelFlyWheel )
            {
                // The flag is cleared as it is read, so it reverses only this one throw.
                sourcePlayer.TransferTorroVelFlyWheel = false;
                axis_x=-200f;
            }

            StartCoroutine(DisableSelfProtection());
            flyForwords();
            sourcePlayer.Audio.TorroVelFlywheel_Release();

        }
		
		public override void DoAction (RaycastCollider2D collider, RaycastCharacterController2D character)
		{
			targetplayer=character.gameObject.GetComponent<PlayerController>();
			if(targetplayer!=null && targetplayer.IsControlledLocally){
                if( selfProtected && ReferenceEquals(SourcePlayer, targetplayer) )
                {
                    return;
                }
				// playerList keeps a player who stays in contact from being hit on every later
				// contact.
				if(!ReferenceEquals(SourcePlayer, targetplayer) && !playerList.Contains(targetplayer)){
					Props.ApplyEffect(targetplayer);
					playerList.Add(targetplayer);
				}
			}
		}
		
        private void flyForwords()
        {

            StartCoroutine(flying());
        }

		System.Collections.IEnumerator DisableSelfProtection()
        {
            // The source is shielded from its own flywheel for the first 2 seconds.
            yield return new WaitForSeconds(2f);
            selfProtected=false;
            
        }
		

	System.Collections.IEnumerator flying() {
        yield return null;
        yield return null;
	}

        protected override void Move()
        {
            // rigidbody2D is Unity's Rigidbody2D shorthand. A constant torque of 100 is added on
            // each call.
            rigidbody2D.AddTorque(100);
        }
        private void FixedUpdate()
        {
            // The initial velocity is set only once. Afterwards physics alone moves the wheel.
            if( !speedApplied )
            {
                rigidbody2D.velocity = new Vector2(axis_x,0f);
                speedApplied = true;
            }
        }
	}	
}
