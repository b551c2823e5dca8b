/*
 * Moves the local position toward a target, with a speed that grows over each tween's duration.
 * Start copies From and To into private fields and can start a one-way play, a loop, or both.
 * PlayOnce goes to To and back in two half-length legs. PlayLoop snaps to From after each pass and
 * starts again.
 */
using UnityEngine;
using System.Collections;

public class tk2dTweenPosition : MonoBehaviour
{
    public Vector3 From;
    public Vector3 To;
    public float Duraction = 1.0f;
    public bool PlayOnStart = true;
    public float Acc = 1.0f;
    public bool Loop;
    Vector3 _from;
    Vector3 _to;

    void Start()
    {
        _from = From;
        _to = To;

        if (PlayOnStart)
        {
            Play();
        }

        if (Loop)
        {
            PlayLoop();
        }
    }

    public void Play()
    {
        TweenPosition(_from, _to);
    }

    public void PlayLoop()
    {
        TweenPosition(_from, _to, () =>
        {
            this.transform.localPosition = _from;
            PlayLoop();
        });
    }

    public void PlayReverse()
    {
        TweenPosition(_to, _from);
    }

    public void PlayOnce()
    {
        StartCoroutine(TweenPositionInternal(_from, _to, Duraction * 0.5f, () => { TweenPosition(_to, _from, Duraction * 0.5f); }));
    }

    void TweenPosition(Vector3 from, Vector3 to, float duraction)
    {
        StartCoroutine(TweenPositionInternal(from, to, duraction, null));
    }

    void TweenPosition(Vector3 from, Vector3 to)
    {
        StartCoroutine(TweenPositionInternal(from, to, Duraction, null));
    }

    void TweenPosition(Vector3 from, Vector3 to, System.Action callback)
    {
        StartCoroutine(TweenPositionInternal(from, to, Duraction, callback));
    }

    IEnumerator TweenPositionInternal(Vector3 from, Vector3 to, float duraction, System.Action callback)
    {
        float time = 0;
        while (time < duraction)
        {
            time += Time.deltaTime;
            // Movement starts from the current local position, and the per-frame step is elapsed
            // time × Acc: at Acc 1, a frame at 0.5 s moves up to 0.5 units. After duraction the
            // tween stops, whether or not it has arrived.
            this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition,to, time*Acc);
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
    }
}
