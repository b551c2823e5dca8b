/*
 * Plays a one-shot Spine "get" animation and shows its mesh only while the animation runs. The
 * Start and End callbacks set and clear isPlaying, so calls to PlayAnimation during playback are
 * ignored. The End callback hides the mesh again. The handlers are wired in Start, so mr is null
 * until Start has run.
 */
using UnityEngine;
using Spine;

public class PropsBoxEffect : MonoBehaviour {
    public SkeletonAnimation skeletonAnimation;
    private MeshRenderer mr;
    private bool isPlaying;

    void Start ()
    {
        mr = skeletonAnimation.transform.GetComponent<MeshRenderer>();
        skeletonAnimation.state.Start += OnAnimationIsPlaying;
        skeletonAnimation.state.End += OnAnimationCompleted;
    }
	
    public void PlayAnimation()
    {
        if (!isPlaying)
        {
            mr.enabled = true;
            skeletonAnimation.state.SetAnimation(0, "get", false);
        }
    }

    public void OnAnimationIsPlaying(Spine.AnimationState state, int trackIndex)
    {
        isPlaying = true;
    }

    public void OnAnimationCompleted(Spine.AnimationState state, int trackIndex)
    {
        isPlaying = false;
        mr.enabled = false;
    }
}
