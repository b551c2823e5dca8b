// Stand-in for the platform-controller asset's Platform2D, the platform a RaycastCharacterController2D ray hits
// (DoAction, ParentOnStand and the Start/Update/Move template come from the asset's Platform under stubs/Engine).
// It is kept with the game's code because the game added OnSpawned(List<PlayerController>), which names the
// game's PlayerController: the props pool calls it with the source and target players when it spawns a props.
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class Platform2D : Platform
{
    /// <summary>The props pool spawned this platform for a props fired by players[0] at players[1].</summary>
    public virtual void OnSpawned(List<PlayerController> players)
    {
    }

    /// <summary>The props pool took this platform back.</summary>
    public virtual void OnDespawned(SpawnPool pool)
    {
    }
}
