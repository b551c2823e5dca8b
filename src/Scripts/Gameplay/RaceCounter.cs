/*
 * Counts down whole seconds in a coroutine, writing each value to CountText, and then raises
 * OnCountFinishedEvent.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The count-down before a network race: shows the seconds left and tells when it reaches zero.
/// </summary>
public class RaceCounter : MonoBehaviour
{
    public delegate void OnCountFinishedDelegate();

    public event OnCountFinishedDelegate OnCountFinishedEvent;

    public tk2dTextMesh CountText;

    public int SecondsLeft { get; private set; }

    public void StartCount(int seconds)
    {
        // Stopping earlier coroutines makes a second StartCount restart the count instead of
        // running two counts.
        StopAllCoroutines();
        // The object must be active before StartCoroutine, which fails on an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(Count(seconds));
    }

    private IEnumerator Count(int seconds)
    {
        // Example: 3 shows 3, 2, 1 one second apart and finishes after three seconds; 0 or less
        // finishes at once, and SecondsLeft keeps that value.
        for (SecondsLeft = seconds; SecondsLeft > 0; SecondsLeft--)
        {
            if (CountText != null)
            {
                CountText.text = SecondsLeft.ToString();
                CountText.Commit();
            }
            yield return new WaitForSeconds(1f);
        }

        if (OnCountFinishedEvent != null)
        {
            OnCountFinishedEvent();
        }
    }
}
