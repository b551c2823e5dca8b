/*
 * An acceleration strip platform. It registers with StaticObjectsManager in DoStart and
 * unregisters on destroy. Each character triggers it once per spawn. AI players are skipped when
 * IgnoreAI is set, and only locally controlled players get the effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsAceelerationStripPlatform : PropsPlatform
    {
        [Tooltip("ignore ai player")]
        public bool IgnoreAI = false;


        private PlayerController targetplayer;
        private List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();

        protected override void DoStart()
        {
            StaticObjectsManager.Instance.AddObject(gameObject);
        }

        /// <summary>
        /// Called only from OnDestroy; removes the registration added in DoStart.
        /// </summary>
        void Destroy()
        {
            StaticObjectsManager.Instance.RemoveObject(gameObject);
        }

        void OnDestroy()
        {
            Destroy();
        }

        /// <summary>
        /// Clearing the list on spawn lets a reused platform affect the same characters again.
        /// </summary>
        public override void OnSpawned(List<PlayerController> players)
        {
            playerList.Clear();
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (!playerList.Contains(character))
            {
                // Recorded before the AI and local checks, so a skipped character isn't checked
                // again until the next spawn.
                playerList.Add(character);
                targetplayer = character.gameObject.GetComponent<PlayerController>();

                if (IgnoreAI)
                {
                    if (targetplayer.IsAI)
                    {
                        return;
                    }
                }

                if (targetplayer.IsControlledLocally)
                {
                    Props.ApplyEffect(targetplayer);
                }
            }
        }
    }
}
