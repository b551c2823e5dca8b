/*
 * Plays the spawn animation of the fire-acceleration effect when taken from a pool: it reads the
 * effect duration from prop settings, runs a grow-and-settle scale tween, then starts the sprite
 * animation.
 */
using UnityEngine;
using PathologicalGames;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;

public class FireAccController : MonoBehaviour
{
    public tk2dSpriteAnimator tkAnimator;

    public tk2dTweenColor TweenColor;

    public tk2dTweenScale TweenScale;

    private float EffectDuration;

    private void init()
    {
        EffectDuration = PropsSetting.Instance.GetPropsProperty(PropsType.FireAcceleration, PropsSetting.PropsProperty.EffectiveTime);
    }

    private void OnSpawned()
    {
        name = "FireAcc";
        init();

        // Tweens From to To over half of the scale Duraction, then To to one over 0.4 of it.
        TweenScale.PlayOnce(Vector3.one);
        // Invoke finds the method by name, and the delay is the color tween's Duraction, not the
        // scale tween's.
        Invoke("PlayBeginningColorAnimation", TweenColor.Duraction);
    }

    private void PlayBeginningScaleAnimation()
    {
        TweenScale.Play(TweenScale.To, Vector3.one, TweenScale.Duraction * 0.5f);
    }

    private void PlayBeginningColorAnimation()
    {
        tkAnimator.Play();
    }

    private void PlayFinishAnimation()
    {
        TweenColor.PlayReverse();
    }
}
