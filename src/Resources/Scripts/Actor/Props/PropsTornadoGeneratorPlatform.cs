/*
 * Platform for the tornado generator. Spawning it needs no setup because PropsTornadoGenerator
 * positions and times its visuals.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 龍捲風發生器的平台
    /// </summary>
    public class PropsTornadoGeneratorPlatform : PropsPlatform {

        public override void OnSpawned(List<PlayerController> players)
        {
        }
    }
}
