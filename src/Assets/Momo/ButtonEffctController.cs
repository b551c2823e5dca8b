/*
 * Plays every animator in buttonEffects together, then deactivates them 0.7 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ButtonEffctController : MonoBehaviour
{
    public List<tk2dSpriteAnimator> buttonEffects;

    public void ShowEffect()
    {
        // Uses the first animator as the indicator, so a call that arrives while it is still
        // playing is ignored. The list must hold at least one element.
        if (buttonEffects[0].IsPlaying(buttonEffects[0].CurrentClip))
            return;
        // Cancels a hide that is still pending before restarting, so the 0.7-second timer counts
        // from this call. This works by name because the coroutine is started by name.
        StopCoroutine("HideEffectInternal");
        for (int i = 0; i < buttonEffects.Count; i++)
        {
            buttonEffects[i].gameObject.SetActive(true);
            buttonEffects[i].Play();
        }

        StartCoroutine("HideEffectInternal");
    }

    IEnumerator HideEffectInternal()
    {
        yield return new WaitForSeconds(0.7f);
        for (int i = 0; i < buttonEffects.Count; i++)
        {
            buttonEffects[i].gameObject.SetActive(false);
        }
    }
}
