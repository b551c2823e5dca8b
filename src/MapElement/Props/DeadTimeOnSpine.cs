/*
 * Returns a pooled prop to the "PropsPool" spawn pool after a delay, and on spawn resets its
 * rigidbody controller if one is set.
 */
using PathologicalGames;
using UnityEngine;

public class DeadTimeOnSpine : MonoBehaviour
{
    public float time;

    public SkeletonAnimation SpineAnim;

    public PropsRigibodyController PropsRigibody;

    private SpawnPool Pool;

    public void Dead(float dTime)
    {
        if (Pool == null)
        {
            // Looked up by name once, then reused from the cached field on later calls.
            Pool = PoolManager.Pools["PropsPool"];
        }

        Pool.Despawn(transform, dTime);
    }

    public void OnSpawned()
    {
        if (SpineAnim != null)
        {
        }
        if (PropsRigibody != null)
        {
            PropsRigibody.Init();
        }
    }

    public void OnDespawned()
    {
        if (SpineAnim != null)
        {
        }
    }
}
