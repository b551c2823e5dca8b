/*
 * Both public play methods go through Play. Play looks up the SkeletonAnimation if Awake left it
 * unset, and it quietly does nothing when the object has none.
 */
using UnityEngine;

/// <summary>
/// Plays the Spine animations of the object's SkeletonAnimation by name, once or in a loop.
/// </summary>
public class SkeletonAnimationHelper : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;

    void Awake()
    {
        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }
    }

    public void PlaySpineAnimationOnce(string animationName)
    {
        Play(animationName, false);
    }

    public void PlaySpineAnimationLoop(string animationName)
    {
        Play(animationName, true);
    }

    private void Play(string animationName, bool loop)
    {
        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }
        if (skeletonAnimation != null)
        {
            // Setting track 0 replaces whatever animation that track was playing, so a new call
            // cuts off the previous one.
            skeletonAnimation.state.SetAnimation(0, animationName, loop);
        }
    }
}
