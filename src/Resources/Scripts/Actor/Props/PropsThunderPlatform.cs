/*
 * Platform for thunder that does nothing when spawned; the visuals come from
 * PropsThunder.HitAnimation instead.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;

namespace LorvaTo.Ragerun
{
    public class PropsThunderPlatform : PropsPlatform
    {
        /// <summary>
        /// 遊戲場景上PropsPlatform被初始化時執行
        /// </summary>
        /// <param name="players">所有玩家</param>
        public override void OnSpawned(List<PlayerController> players) { }
    }
}
