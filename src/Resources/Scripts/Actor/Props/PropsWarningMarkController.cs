using UnityEngine;

/// <summary>
/// I just want to define how the PropsWarningMark be RigidBody be removed in the Collider2D; So I use a component to handle this; so we need this component the base of RigidBody; yes, we need RigidBody to let Collider2D no more be AllLayer.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]//use the add new component, this help me to auto create the rigitbody.
public class PropsWarningMarkController : MonoBehaviour
{

    public SkeletonAnimationHelper skelAnimationHelper;//Code driven Spine Animation.

    // Use this for initialization
    public void OnSpawned()
    {
        name = "WarningMark";

        // The animation loops until the mark is despawned.
        skelAnimationHelper.PlaySpineAnimationLoop("gantan");
    }

    public void OnDespawned()
    {
        // Despawning moves the mark back under the props pool so it does not stay attached to a
        // player.
        transform.parent = GameManager.Instance.PropsPool.transform;
        transform.localPosition = Vector3.zero;
    }
}
