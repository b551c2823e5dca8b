/*
 * Quicksand trigger. Each character is recorded once in playerList, and its PlayerController is
 * added to players, whether or not it is shielded or local. Only locally controlled, unshielded
 * players get the prop effect. PropsQuickSand removes entries from players when a stun ends.
 * playerList is never cleared here, so a character can trigger this instance only once.
 */
using System.Collections.Generic;
using UnityEngine;
namespace LorvaTo.Ragerun
{
    public class PropsQuickSandPlatform : PassivePropsPlatform
    {
        PlayerController targetplayer;
        public SkeletonAnimationHelper skeletonAnimationHelper;
        public Transform point;

        public float StunTime = 100f;
        public List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();

        [HideInInspector]
        public List<PlayerController> players = new List<PlayerController>();

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (!playerList.Contains(character))
            {
                PlayerController targetplayer = character.GetComponent<PlayerController>();
                playerList.Add(character);
                // Added before the local and shield checks, so the idle check in PropsQuickSand
                // also waits for players that were not affected.
                players.Add(targetplayer);
                if (targetplayer.IsControlledLocally && !targetplayer.IsShielded)
                {
                    Props.ApplyEffect(targetplayer);
                }
            }
        }
    }
}
