/*
 * A deceleration strip platform. It registers with StaticObjectsManager while it exists, and each
 * character triggers it once per spawn. Only a locally controlled player without a shield gets the
 * effect.
 */
using System.Collections.Generic;

namespace LorvaTo.Ragerun
{
    public class PropsDecelerationStripPlatform : PropsPlatform
    {
        private List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();

        protected override void DoStart()
        {
            StaticObjectsManager.Instance.AddObject(gameObject);
        }

        void Destroy()
        {
            StaticObjectsManager.Instance.RemoveObject(gameObject);
        }

        void OnDestroy()
        {
            Destroy();
        }

        public override void OnSpawned(List<PlayerController> players)
        {
            // Clearing the list on spawn lets a reused strip affect the same characters again.
            playerList.Clear();
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (!playerList.Contains(character))
            {
                // The character is recorded before the checks, so a shielded or remote contact is
                // not checked again this spawn.
                playerList.Add(character);

                var playerController = character.gameObject.GetComponent<PlayerController>();
                if (playerController != null && playerController.IsControlledLocally && !playerController.IsShielded)
                {
                    Props.ApplyEffect(playerController);
                }
            }
        }
    }
}
