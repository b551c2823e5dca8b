/*
 * Oil patch on the ground that applies its prop's effect to players who touch it. OnSpawned picks
 * one of two oil sprites by whether the first listed player is in the local group. It also
 * schedules removal after 10 seconds and, after one second, drops the self-protection that ignores
 * SourcePlayer. DoAction runs only for locally controlled players and skips the source's group and
 * any player already hit, remembering each hit player. OnDespawned hides the sprites, restores
 * self-protection and clears the hit list, so a pooled instance starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

namespace LorvaTo.Ragerun
{
    public class PropsOilPlatform : PropsPlatform
    {
        public tk2dSpriteAnimator tkAnimator;


        public tk2dSpriteAnimator[] oils;
        private DeadTimeOnFinal dtof;
        private List<PlayerController> Players;
        private tk2dSpriteAnimator oilAnim;
        /// <summary>
        /// While this is true, DoAction ignores SourcePlayer; it is set back to true on despawn.
        /// </summary>
        private bool selfProtected = true;
        public List<PlayerController> playerList = new List<PlayerController>();

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            PlayerController player = character.gameObject.GetComponent<PlayerController>();
            // Only the client controlling the touching player applies the effect.
            if (player != null && player.IsControlledLocally)
            {
                // Even after self-protection ends, IsMyGroup still excludes SourcePlayer, because
                // a player always shares its own group.
                if (selfProtected && ReferenceEquals(SourcePlayer, player))
                {
                    return;
                }

                if (!ReferenceEquals(playerList, player) && !playerList.Contains(player) && !IsMyGroup(player))
                {
                    Props.ApplyEffect(player);
                    playerList.Add(player);
                }
            }
        }

        public override void OnSpawned(List<PlayerController> players)
        {
            Players = players;
            
            if (SetPropsColor(players))
            {
                if (dtof == null)
                {
                    dtof = GetComponent<DeadTimeOnFinal>();
                }
                // The patch lasts 10 seconds, whatever the Oil EffectiveTime.
                dtof.Dead(10f);
                oilAnim.Play();
                StartCoroutine(DisableSelfProtection());
            }
        }

        /// <summary>
        /// Both branches return true, so OnSpawned always starts the timer; oils[0] is used for the
        /// local group and oils[1] otherwise, so at least two sprites are needed.
        /// </summary>
        private bool SetPropsColor(List<PlayerController> players)
        {
            if (players[0].IsMyGroup)
            {
                oils[0].gameObject.SetActive(true);
                oilAnim = oils[0];
                return true;
            }
            else
            {
                oils[1].gameObject.SetActive(true);
                oilAnim = oils[1];
                return true;
            }
        }

        public override void OnDespawned(SpawnPool pool)
        {
            selfProtected = true;
            for (int i = 0; i < oils.Length; i++)
            {
                oils[i].gameObject.SetActive(false);
            }
            playerList.Clear();
        }

        private IEnumerator DisableSelfProtection()
        {
            yield return new WaitForSeconds(1f);
            selfProtected = false;
        }
    }
}
