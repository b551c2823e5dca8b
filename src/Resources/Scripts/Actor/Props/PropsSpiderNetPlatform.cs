/*
 * Runs the dropped net. OnSpawned picks one of two animators based on the dropping player's group,
 * gives the net a 10-second lifetime, and starts a one-second window during which the dropping
 * player cannot be caught. DoAction, called on contact, applies the item effect once per player
 * per spawn, on the client that controls that player, and skips the owner's group. OnDespawned
 * restores the self-protection flag and hides both animators ready for the next use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 漁夫網捕的平台道具
    /// </summary>
    public class PropsSpiderNetPlatform : PropsPlatform
    {
        /// <summary>
        /// 漁夫網捕的Tk2D動畫
        /// </summary>
        [Tooltip("the item 0 -> myGroup,and the item 1 -> direnGroup")]
        public tk2dSpriteAnimator[] tkAnimator;

        private DeadTimeOnFinal dtof;

        private tk2dSpriteAnimator spiderNetAnim;   //currently play animation

        /// <summary>
        /// True from spawn until DisableSelfProtection clears it one second later; set back to true
        /// on despawn.
        /// </summary>
        private bool selfProtected = true;                  //have the same meaning for #myselfCanbeenAttack#

        /// <summary>
        /// Players already caught during the current spawn. It is cleared in OnSpawned, so a pooled
        /// net starts each reuse with an empty list.
        /// </summary>
        private List<PlayerController> playerList = new List<PlayerController>();   

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            PlayerController player = character.gameObject.GetComponent<PlayerController>();
            // Contacts are acted on only by the client that controls the touching player.
            if (player != null && player.IsControlledLocally)
            {
                //can not attack on myself. I hate myself
                if (selfProtected && ReferenceEquals(SourcePlayer, player)) {//just a lock for this spider net
                    return;
                }
                //can not attack on my team
                if (playerList.Contains(player) || IsMyGroup(player)) {
                    return;
                }
                playerList.Add(player);//只對每個player施加一次效果，在過了這個網之後。

                Props.ApplyEffect(player);
            }

        }

        public override void OnSpawned(List<PlayerController> players)
        {
            if (dtof == null)
            {
                dtof = this.GetComponent<DeadTimeOnFinal>();
            }
            //檢查玩家的陣營決定漁夫網捕的動畫
            if (players[0].IsMyGroup)
            {
                tkAnimator[0].gameObject.SetActive(true);
                spiderNetAnim = tkAnimator[0];
            }
            else
            {
                tkAnimator[1].gameObject.SetActive(true);
                spiderNetAnim = tkAnimator[1];
            }

            playerList.Clear();

            //网在丢下的时候就可以伤害玩家了需求修改。
            spiderNetAnim.Play();
            // Gives the net a pooled lifetime of 10 seconds from the drop.
            dtof.Dead(10f);
            StartCoroutine(DisableSelfProtection());
        }

        public override void OnDespawned(SpawnPool pool)
        {
            selfProtected = true;
            for (int i = 0; i < tkAnimator.Length; i++)
            {
                tkAnimator[i].gameObject.SetActive(false);
            }
        }

        IEnumerator DisableSelfProtection()
        {
            yield return new WaitForSeconds(1);
            selfProtected = false;
        }
    }
}
