/*
 * Animates a transform's local scale between two vectors with coroutines, always forcing z to 1.
 * Start copies From and To into the private pair, so tweens started before Start run between zero
 * vectors. Play, PlayReverse, PlayOnce and PlayLoop all go through TweenScaleInternal, which lerps
 * each frame, then runs an optional callback and raises the completion event. PlayOnce grows then
 * shrinks back over half the duration each, and PlayLoop restarts itself from its callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class tk2dTweenScale : MonoBehaviour
{
    public Vector3 From;
    public Vector3 To;

    private Vector3 _from;
    private Vector3 _to;

    public float Duraction = 1f;
    public bool PlayOnStart = true;
    public float Acc = 1f;
    public bool Loop;

    #region Event Define

    public delegate void OnTweenScaleAnimationCompeletedDelegate();

    public event OnTweenScaleAnimationCompeletedDelegate OnTweenScaleAnimationCompeletedEvent;

    #endregion Event Define

    private void Start()
    {
        _from = new Vector3(From.x, From.y, 1);
        _to = new Vector3(To.x, To.y, 1);

        if (PlayOnStart)
        {
            Play();
        }
        if (Loop)
        {
            // PlayOnce's two legs each take half of Duraction, so repeating every Duraction starts
            // a new cycle as the last ends.
            InvokeRepeating("PlayOnce", 0, Duraction);
        }
    }

    public void Play()
    {
        TweenScale(_from, _to);
    }

    public void PlayLoop()
    {
        // Snaps back to _from and calls itself from the callback, so the loop has no end of its
        // own.
        TweenScale(_from, _to, () => { transform.localScale = _from; PlayLoop(); });
    }

    public void PlayReverse()
    {
        TweenScale(_to, _from);
    }

    public void PlayOnce()
    {
        StartCoroutine(TweenScaleInternal(_from, _to, Duraction * 0.5f, () =>
        {
            TweenScale(_to, _from, Duraction * 0.5f);
        }));
    }

    public void PlayOnce(Vector3 newTo)
    {
        StartCoroutine(TweenScaleInternal(_from, _to, Duraction * 0.5f, () =>
        {
            // The second leg ends at newTo instead of returning to From, and takes 0.4 rather than
            // 0.5 of Duraction.
            TweenScale(_to, newTo, Duraction * 0.4f);
        }));
    }

    public void Play(Vector3 from, Vector3 to, float duraction)
    {
        TweenScale(from, to, duraction);
    }

    private void TweenScale(Vector3 from, Vector3 to, float duraction)
    {
        StartCoroutine(TweenScaleInternal(from, to, duraction));
    }

    private void TweenScale(Vector3 from, Vector3 to)
    {
        StartCoroutine(TweenScaleInternal(from, to, Duraction));
    }

    private void TweenScale(Vector3 from, Vector3 to, Action callback)
    {
        StartCoroutine(TweenScaleInternal(from, to, Duraction, callback));
    }

    private IEnumerator TweenScaleInternal(Vector3 from, Vector3 to, float duraction, Action callback = null)
    {
        float time = 0;
        while (time < duraction)
        {
            time += Time.deltaTime;
            // The factor scales by Acc * Duraction / duraction; e.g. Duraction 2, Acc 1, a leg of
            // 1 s gives t = 2 * time, reaching to at 0.5 s and holding there, clamped, until 1 s.
            transform.localScale = Vector3.Lerp(from, to, time * Acc * Duraction / duraction);
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
        // Raised after every leg, so PlayOnce raises it twice.
        if (OnTweenScaleAnimationCompeletedEvent != null)
        {
            OnTweenScaleAnimationCompeletedEvent();
        }
    }
}
