/*
 * Glue pool trigger. Each character is handled at most once per spawn, and only locally
 * controlled, unshielded players get the prop effect. OnSpawned clears the record, so a pooled
 * instance triggers again when reused.
 */
using LorvaTo.Server.Shared;

using UnityEngine;
using System.Collections.Generic;

namespace LorvaTo.Ragerun
{
    public class PropsGluePoolPlatform : PropsPlatform
    {
        PlayerController targetplayer;
        private List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();

        public override void OnSpawned(System.Collections.Generic.List<PlayerController> players)
        {
            playerList.Clear();
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (!playerList.Contains(character))
            {
                // The character is recorded before the local and shield checks, so a shielded or
                // remote player is ignored for the rest of this spawn.
                playerList.Add(character);
                targetplayer = character.gameObject.GetComponent<PlayerController>();
                if (targetplayer.IsControlledLocally && !targetplayer.IsShielded)
                {
                    Props.ApplyEffect(targetplayer);

                }
            }
        }
    }
}
