/*
 * Gives the thorns to each character once: the first contact records the character, and only a
 * locally controlled player receives the effect.
 */
using System.Collections.Generic;

namespace LorvaTo.Ragerun
{
    public class ObstacleThornsPlatform : PassivePropsPlatform
    {

        PlayerController targetplayer;

        public List<RaycastCharacterController2D> PlayerList = new List<RaycastCharacterController2D>();


        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            // The character is recorded before the local-control check. A remote player's contact
            // is therefore used up here without applying anything.
            if (!PlayerList.Contains(character))
            {
                PlayerList.Add(character);
                targetplayer = null;
                targetplayer = character.gameObject.GetComponent<PlayerController>();

                if (targetplayer.IsControlledLocally)
                {
                    this.Props.ApplyEffect(targetplayer);
                }
            }
        }
    }
}
