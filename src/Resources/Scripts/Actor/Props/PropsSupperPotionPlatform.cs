/*
 * Names the spawned potion object SupperPotion and records its owner. On DoWork it stuns, through
 * the item's ApplyEffect, only unshielded players from another group.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 神速藥水的平台
    /// </summary>
    public class PropsSupperPotionPlatform : PropsPlatform {
        
        private float effectiveTime;
        private PlayerController theSourcePlayer;

        public override void OnSpawned(List<PlayerController> players)
        {
            this.name = "SupperPotion";
            // DoWork reads the group from this player, so OnSpawned must run first.
            theSourcePlayer = players[0];
        }

        public override void OnDespawned(SpawnPool pool)
        {
        }

        /// <summary>
        /// 接受MicroPlatform传进来的targetplayer. 确认该platform对targetPlayer是否施加效果. 效果函数Props.ApplyEffect(targetplayer);
        /// </summary>
        /// <param name="targetplayer"></param>
        public void DoWork(PlayerController targetplayer)
        {
           if(theSourcePlayer.Player.Group != targetplayer.Player.Group && !targetplayer.IsShielded)
           {
                Props.ApplyEffect(targetplayer);
           }
        }
    }
}
