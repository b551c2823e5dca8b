/*
 * Plays a tk2dSpriteAnimator, optionally when spawned from a pool, and can hide it on start or
 * when a clip finishes. With NeedCullParent, PlayAnim moves the animator's object to the scene
 * root while it plays. The completion handler then puts it back under this object's original
 * parent at zero local offset.
 */
using UnityEngine;
using System;

public class TK2DAnimatorController : MonoBehaviour
{
    [Tooltip("tk2dSpriteAnimator")]
    public tk2dSpriteAnimator anima;
    [Tooltip("this is effective when the item was in PropsPool")]
    public bool PlayOnSpawn;
    [Tooltip("true == disable on Start()")]
    public bool NeedDisableOnStart;
    [Tooltip("true == disable on Animation is finished")]
    public bool NeedDisableOnAnimFinished;
    public bool NeedCullParent;
    Transform itParent;
    void Start()
    {
        // Cached before any detaching, so LockParent can restore it.
        itParent = this.transform.parent;
        // Assigned with =, so this replaces any handler already set on the animator.
        anima.AnimationCompleted = new Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip>(OnAnimationIsFinished);
        if (anima.gameObject.activeSelf && NeedDisableOnStart)
        {
            anima.gameObject.SetActive(false);
            renderer.enabled = true;
        }
    }

    void LockParent()
    {
        anima.transform.parent = itParent;
        anima.transform.localPosition = Vector3.zero;
    }

    void OnSpawned()
    {
        if (PlayOnSpawn)
        {
            anima.gameObject.SetActive(true);
            PlayAnim();
        }
    }

    void OnAnimationIsFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip animClip)
    {
        if (anima.gameObject.activeSelf && NeedDisableOnAnimFinished)
        {
            anima.gameObject.SetActive(false);
        }
        if (NeedCullParent)
        {
            LockParent();
        }
    }

    public void PlayAnim()
    {
        anima.gameObject.SetActive(true);
        if (NeedCullParent)
        {
            anima.transform.parent = null;
        }
        anima.Play();
    }
}
