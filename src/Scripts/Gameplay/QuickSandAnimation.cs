/*
 * Grows the object from nothing to ShownScale over the given time at the target's x and y, then on
 * request shrinks it in 0.2 seconds and hides it.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The quick sand's hint over the jump button: it grows over the target in a given time and shrinks back.
/// </summary>
public class QuickSandAnimation : MonoBehaviour
{
    public Transform Target;

    public Vector3 ShownScale = Vector3.one;

    public void PlayAnimForward(float duration, Action onFinished)
    {
        if (Target != null)
        {
            transform.position = new Vector3(Target.position.x, Target.position.y, transform.position.z);
        }
        gameObject.SetActive(true);
        // Stops a pending shrink, whose callback would otherwise hide the object in the middle of
        // this grow.
        StopAllCoroutines();
        StartCoroutine(Scale(Vector3.zero, ShownScale, duration, onFinished));
    }

    public void PlayAnimBackward()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StopAllCoroutines();
        // Shrinks from the current scale, even when the grow is only half done.
        StartCoroutine(Scale(transform.localScale, Vector3.zero, 0.2f, () => gameObject.SetActive(false)));
    }

    private IEnumerator Scale(Vector3 from, Vector3 to, float duration, Action onFinished)
    {
        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            // Lerp clamps time / duration past 1 on the last frame; a zero duration skips the loop
            // and goes straight to the end.
            transform.localScale = Vector3.Lerp(from, to, time / duration);
            yield return null;
        }
        transform.localScale = to;
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
