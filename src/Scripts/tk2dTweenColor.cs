/*
 * Fades a tk2dSprite's color between two colors, once, there and back, or in a loop. Start takes
 * the sprite from the same object and copies From and To into private fields, so later edits to
 * From and To do not reach the tweens. Each play method runs only while isSpriteActive holds.
 * TweenColorInternal lerps every frame for the given duration, then runs its callback and raises
 * OnTweenColorFinishedEvent, so a ping-pong raises the event twice and a loop raises it once per
 * pass.
 */
using UnityEngine;
using System.Collections;
public class tk2dTweenColor : MonoBehaviour
{
    public Color From = Color.white;
    public Color To = Color.white;
    public float Duraction = 1.0f;
    public float Acc = 1.0f;
    public bool PlayPingPongOnStart = false;
    public bool PlayOnceOnStart = false;
    public bool Loop;
    Color _from;
    Color _to;
    public tk2dSprite tkSprite;

    /// <summary>
    /// On the tween color finished delgate.
    /// </summary>
    public delegate void OnTweenColorFinishedDelgate();

    /// <value>The on tween finished event.</value>
    public event OnTweenColorFinishedDelgate OnTweenColorFinishedEvent;

    /// <summary>
    /// Determine whether is the sprite inactive from the component or it's parent.
    /// </summary>
    /// <value><c>true</c> if is the sprite inactive from the component or it's parent;; otherwise, <c>false</c>.</value>
    private bool isSpriteActive
    {
        // Checks only activeSelf on the parent and on the sprite, not whether their own ancestors
        // are active.
        get
        {
            if (this.transform.parent != null)
            {
                if (this.transform.parent.gameObject.activeSelf && this.tkSprite.gameObject.activeSelf)
                {
                    return true;
                }
            }
            else
            {
                if (this.tkSprite && this.tkSprite.gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }
    }

    void Start()
    {
        tkSprite = this.GetComponent<tk2dSprite>();
        _from = From;
        _to = To;

        if (PlayPingPongOnStart)
        {
            PlayPingPong();
        }

        if (PlayOnceOnStart)
        {
            PlayOnce();
        }

		if (Loop)
		{
			PlayLoop();
		}
    }

    public void PlayOnce()
    {
        if (isSpriteActive)
        {
            TweenColor(_from, _to);
        }
    }

    public void PlayLoop()
    {
        if (isSpriteActive)
        {
            // The callback resets the color and starts a new pass; the loop ends once
            // isSpriteActive turns false.
            TweenColor(_from, _to, () => {
                tkSprite.color = _from;
                PlayLoop();
            });
        }
    }

    public void PlayReverse()
    {
        if (isSpriteActive)
        {
            TweenColor(_to, _from);
        }
    }

    public void PlayPingPong()
    {
        if (isSpriteActive)
        {
            StartCoroutine(TweenColorInternal(_from, _to, Duraction * 0.5f, () => { TweenColor(_to, _from, Duraction * 0.5f); }));
        }
    }

    void TweenColor(Color from, Color to, float duraction)
    {
        if (isSpriteActive)
        {
            StartCoroutine(TweenColorInternal(from, to, duraction, null));
        }
    }

    void TweenColor(Color from, Color to)
    {
        if (isSpriteActive)
        {
            StartCoroutine(TweenColorInternal(from, to, Duraction, null));
        }
    }

    void TweenColor(Color from, Color to, System.Action callback)
    {
        if (isSpriteActive)
        {
            StartCoroutine(TweenColorInternal(from, to, Duraction, callback));
        }
    }

    IEnumerator TweenColorInternal(Color from, Color to, float duraction, System.Action callback)
    {
        float time = 0;
        while (time < duraction)
        {
            time += Time.deltaTime;
            // t = time × Acc × Duraction / duraction. A full tween gives time × Acc, so with
            // Duraction 2 and Acc 1 the color arrives at 1 s and then holds. A half-length leg
            // with Duraction 1 gives time × 2 and arrives at 0.5 s.
            tkSprite.color = Color.Lerp(from, to, time * Acc * Duraction / duraction);
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }

        if (OnTweenColorFinishedEvent != null)
        {
            OnTweenColorFinishedEvent();
        }
    }
}
