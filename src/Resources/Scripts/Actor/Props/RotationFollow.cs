using UnityEngine;

/// <summary>
/// Follows the local rotation of a parent transform, or keeps the world rotation fixed when not following.
/// </summary>
public class RotationFollow : MonoBehaviour
{
    [HideInInspector]
    public Transform Parent;

    public bool isFollow = true;

    void Update()
    {
        if (Parent && isFollow)
        {
            transform.localRotation = Parent.localRotation;
        }
        // When not following, the world rotation is forced to identity every frame, whether or not
        // Parent is set.
        if (!isFollow)
        {
            transform.rotation = Quaternion.identity;
        }
    }
}
