using LorvaTo.Server.Shared;
using UnityEngine;

/// <summary>
/// A props box on the map. A player running through it gets a props (a chosen one when GenSpecifyProps is on);
/// the box plays its pick-up animation.
/// </summary>
public class PropsBox : MonoBehaviour
{
    public bool IgnoreAI;
    public bool GenSpecifyProps;
    public PropsType SpecifyPropsType;
    public SkeletonAnimationHelper BoxAnimation;

    public void PlayGetAnimation()
    {
        if (BoxAnimation != null)
        {
            BoxAnimation.PlaySpineAnimationOnce("get");
        }
    }
}
