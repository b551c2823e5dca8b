/*
 * Plays a timed two-logo splash and then switches to the main UI. Start begins the StartSplash
 * coroutine and also schedules GotoUI through Invoke as a fallback. The coroutine waits, fades
 * logo1 out, optionally fades logo2 in, holds it and fades it out, then calls GotoUI.
 * ForceJumpToUI sets forceStop, which ends the fade loops early.
 */
#pragma warning disable 168
using System.Collections;
using UnityEngine;
using LorvaTo.Client;
using UI;
using LorvaTo.Ragerun;

public class Splash : MonoBehaviour {
	
	public float startUpDelay;
	
	public float logo1Time;
	public float logo2Time;
	public float logo2HoldTime;
	
	public UIPanel logo1;
	public UIPanel logo2;

    private bool forceStop;
    private MusicSwitch musicSwitcher;

	private void Start()
	{
        GameObject obj = GameObject.Find("UI Root");
        if (obj)
        {
            this.musicSwitcher = obj.GetComponent<MusicSwitch>();
        }
        this.StartCoroutine(this.StartSplash());
        // The fallback time adds every stage plus 0.5 s. For example, delay 1, logo1Time 1,
        // logo2Time 0.5 and hold 2 give 5.5 s. Whichever path reaches GotoUI first destroys this
        // object, which also stops the other path.
        this.Invoke("GotoUI", (this.startUpDelay + this.logo1Time + this.logo2Time * 2f + this.logo2HoldTime + 0.5f));
    }

    private IEnumerator StartSplash()
    {
        float alphaStep = 0.05f;
        if (this.startUpDelay > 0f)
        {
            yield return new WaitForSeconds(this.startUpDelay);
        }
        while ((this.logo1.alpha > 0f) && !this.forceStop)
        {
            // The per-frame step makes a fade from 1 to 0 last about logo1Time seconds. The clamp
            // keeps alpha from going below 0.
            alphaStep = (Time.deltaTime / this.logo1Time) * 1f;
            float newAlpha = this.logo1.alpha - alphaStep;
            if (newAlpha < 0f)
            {
                newAlpha = 0f;
            }
            this.logo1.alpha = newAlpha;
            yield return null;
        }
        // The second logo stages run only when this client flag is set.
        if (MomoClient.IsTorrovelSplashEnabled)
        {
            while ((this.logo2.alpha < 1f) && !this.forceStop)
            {
                alphaStep = (Time.deltaTime / this.logo2Time) * 1f;
                float newAlpha = this.logo2.alpha + alphaStep;
                if (newAlpha > 1f)
                {
                    newAlpha = 1f;
                }
                this.logo2.alpha = newAlpha;
                yield return null;
            }
            if ((this.logo2HoldTime > 0f) && !this.forceStop)
            {
                yield return new WaitForSeconds(this.logo2HoldTime);
            }
            while ((this.logo2.alpha > 0f) && !this.forceStop)
            {
                alphaStep = (Time.deltaTime / this.logo2Time) * 1f;
                float newAlpha = this.logo2.alpha - alphaStep;
                if (newAlpha < 0f)
                {
                    newAlpha = 0f;
                }
                this.logo2.alpha = newAlpha;
                yield return null;
            }
        }
        this.GotoUI();
    }

    public void ForceJumpToUI()
    {
        if (!this.forceStop)
        {
            // Only sets the flag. The fade loops stop on their next check, but a WaitForSeconds
            // already running finishes first.
            this.forceStop = true;
        }
    }

    private void GotoUI()
    {
        UIManager.SStartUI();
        // DestroyImmediate removes the splash in the same frame that the UI starts.
        UnityEngine.Object.DestroyImmediate(base.gameObject);
    }
}
