/*
 * Keeps a pooled effect object placed on a target transform and returns it to the "PropsPool"
 * spawn pool. On spawn it detaches from any parent, restarts its sprite animation and resets up to
 * two rigidbody controllers, then Update copies the target's position each frame. With LockParent
 * set it instead reparents itself under the target at local origin. Dead schedules the despawn
 * after a delay, and OnDespawned stops following, clears the target and parks the object under the
 * pool's transform.
 */
using LorvaTo.Ragerun;
using PathologicalGames;
using UnityEngine;

public class DeadTimeOnFinal : MonoBehaviour
{
    [Tooltip("The parent of this gameobject,and it used for Following.if there is no RoationFollow.cs,ingore this!")]
    public Transform TheParent;

    public bool LockParent = false;

    [Tooltip("if the effect has tk2danimator,please attach that to this ")]
    public tk2dSpriteAnimator tkAnim;

    [Tooltip("See PropsOil for example")]
    public PropsRigibodyController PropsRigibody;

    public PropsRigibodyController PropsRigibody2;

    private SpawnPool Pool;

    private bool isFollowing;

    public bool SpawnPlayAnim = true;

    /// <summary>
    /// The pool is looked up by name on first use and cached; the despawn is requested only while
    /// the pool still counts this transform as spawned.
    /// </summary>
    public void Dead(float dTime)
    {
        if (Pool == null)
        {
            Pool = PoolManager.Pools["PropsPool"];
        }

        if (Pool.IsSpawned(transform))
        {
            Pool.Despawn(transform, dTime);
        }
    }

    public void OnSpawned()
    {
        // OnDespawned leaves the object parented under the pool, so spawning first moves it back
        // to world space.
        transform.parent = null;
        if (tkAnim != null && SpawnPlayAnim)
        {
            tkAnim.Play();
        }
        if (PropsRigibody != null)
        {
            PropsRigibody.Init();
        }
        if (PropsRigibody2 != null)
        {
            PropsRigibody2.Init();
        }
        isFollowing = true;
    }

    private void Update()
    {
        if (isFollowing && TheParent)
        {
            transform.position = TheParent.position;
        }

        // This runs every frame while both hold, so the reparent and zeroed local position are
        // applied again each frame.
        if (LockParent && TheParent)
        {
            transform.parent = TheParent;
            transform.localPosition = Vector3.zero;
        }
    }

    public void OnDespawned()
    {
        isFollowing = false;
        // Clearing the target keeps a reused instance from following its previous owner until
        // TheParent is set again.
        TheParent = null;

        if (Pool == null)
        {
            Pool = PoolManager.Pools["PropsPool"];
        }

        if (tkAnim != null)
        {
            tkAnim.Stop();
        }

        if (Pool != null && transform != null)
        {
            transform.parent = Pool.transform;
            transform.localPosition = Vector3.zero;
        }
    }
}
