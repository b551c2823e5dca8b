/*
 * Drives a player's special-skill cooldown. CDEffectConfig must run first; DelayFade then starts
 * the wait, and PowerFull makes the skill usable at once. For a human player, an iTween value
 * tween shrinks the UIMask scale over CDTime, then the button trigger is enabled and the icon
 * flashes. When the flash ends, the button effect is shown and OnPlayerSpecialSkillCanBeUsedEvent
 * is raised. For an AI player no UI is touched: a coroutine waits CDTime, sets isCanBeUsed and
 * raises the event, and Reset restores the start state for the next cycle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LorvaTo.Ragerun;

public class CDEffect: MonoBehaviour
{
    public delegate void OnPlayerSpecialSkillCanBeUsedDelegate();

    /// <summary>
    /// Backing delegate for OnPlayerSpecialSkillCanBeUsedEvent; it stays null until a handler is
    /// added.
    /// </summary>
    private OnPlayerSpecialSkillCanBeUsedDelegate xx;

    public event OnPlayerSpecialSkillCanBeUsedDelegate OnPlayerSpecialSkillCanBeUsedEvent
    {
        add { xx += value; }
        remove { xx -= value; }
    }

    private Transform UIMask;
    private CircleCollider2D SkillButtonTrigger;
    private GameObject SkillButtonEffect;

    public bool isCanBeUsed;
    private float Speed = 0.005f;

    //注：这里的放缩为了方便统一处理，放大一个像素，否则会遮挡到外圈
    public Vector3 startSize = new Vector3(1.2f, 1.2f, 1.0f);
    public Vector3 targetSize = new Vector3(1.2f, 0.0f, 1.0f);
    public float DeayTime = 10.0f;
    private bool isAI;

    //游戏开始后图标的闪烁提示
    private Tk2DTweenColor TweenColor;

    private TextMesh CDTimer;
    private float CDTime;
    private int tempTime;

    /// <summary>
    /// Copies the cooldown length and AI flag. For a human player it also looks up the shared UI
    /// objects and subscribes the flash-finished handler. An AI player returns early, leaving every
    /// UI field null.
    /// </summary>
    public void CDEffectConfig(PlayerController player)
    {
        CDTime = player.SpecialSkillCDTime;
        isAI = player.IsAI;
       if (isAI)
	        return;
        SkillButtonTrigger = GameManager.Instance.ComponentsCache.SkillButtonTrigger;
        SkillButtonEffect = GameManager.Instance.ComponentsCache.SkillButtonEffect;
        TweenColor = GameManager.Instance.ComponentsCache.TweenColor;
        UIMask = GameManager.Instance.ComponentsCache.UIMask;
        SkillButtonTrigger.enabled = false;
        SkillButtonEffect.SetActive(false);
        // For adding a call-back to tween color
        TweenColor.OnTweenColorFinished += OnFlashAnimationFinished;

    }

    //技能进度条上的技能释放倒计时显示
    private void CDTimerStart()
    {

        if (IsInvoking("CDTimerRunning"))
        {
            CancelInvoke("CDTimerRunning");
        }

        CDTimer.gameObject.SetActive(true);

        // The cast truncates, so a CDTime of 9.7 counts down from 9.
        tempTime = (int)CDTime;

        // Fires at once and then each second; with tempTime 3 the text reads 3s, 2s, 1s, then 0s
        // on the same call that hides it.
        InvokeRepeating("CDTimerRunning", 0, 1);

    }

    private void CDTimerRunning()
    {
        CDTimer.text = tempTime + "s";

        if (tempTime > 0.0f)
        {
            tempTime --;
        }
        else
        {
            tempTime = 0;

            CancelInvoke("CDTimerRunning");

            CDTimer.gameObject.SetActive(false);
        }


    }
    

   

    /// <summary>
    /// Builds the mask tween: Vector3 from startSize (1.2,1.2,1) to targetSize (1.2,0,1), linear
    /// over CDTime, so with CDTime 10 the y scale is 0.6 after 5 seconds. UpdateScale and
    /// OnPlayerSpecialSkillCanBeUsed are named by string as the update and completion callbacks.
    /// </summary>
    private Hashtable getOptions()
    {
        Hashtable opts = new Hashtable();

        opts.Add("from", startSize);
        opts.Add("to", targetSize);
        opts.Add("time", CDTime);
        opts.Add("OnUpdate", "UpdateScale");
        opts.Add("looptype", iTween.LoopType.none);
        opts.Add("easetype", iTween.EaseType.linear);
        opts.Add("oncomplete", "OnPlayerSpecialSkillCanBeUsed");
        return opts;
    }
		
    /// <summary>
    /// Starts the mask tween at once, without the delay coroutine or its AI branch.
    /// </summary>
    public void FadeImmediate()
    {
        FadeUp();
    }

    /// <summary>
    /// 使用了道具后，特殊技能充满
    /// </summary>
    public void PowerFull()
    {
        // Snaps the mask to full, enables the button and flashes the icon, then stops the running
        // mask tween so it cannot rescale the mask or fire its completion later. The event is
        // raised here directly, and OnFlashAnimationFinished raises it again when the flash ends
        // while isCanBeUsed is still true.
        isCanBeUsed = true;

        if (!isAI)
        {
            UIMask.localScale = targetSize;
            SkillButtonTrigger.enabled = true;
            IconFlash();
            iTween.Stop(this.gameObject);
        }
       
        
        if (xx != null)
            xx();


    }



    public void DelayFade()
    {
        StartCoroutine(DelayFadeInternal(0));
    }

    /// <summary>
    /// Returns to the cooldown start state: mask at startSize, trigger off, effect hidden,
    /// isCanBeUsed false; DelayFade must run again for the next cooldown.
    /// </summary>
    public void Reset()
    {
        if (!isAI)
        {
            SkillButtonEffect.SetActive(false);
            SkillButtonTrigger.enabled = false;
            UIMask.localScale = startSize;
            if (SkillButtonEffect.activeInHierarchy)
            	InvokeRepeating("CheckSkillEffectState", 0, 0.2f);
        }
        isCanBeUsed = false;
    }

    /// <summary>
    /// Polled every 0.2 s: hides the button effect while it is active and stops polling once it is
    /// inactive.
    /// </summary>
    private void CheckSkillEffectState()
    {
        if (SkillButtonEffect.activeSelf)
            SkillButtonEffect.SetActive(false);
        else
        {
            CancelInvoke("CheckSkillEffectState");
        }
    }

    /// <summary>
    /// DelayFade passes 0, so the AI or UI branch follows a zero-second wait.
    /// </summary>
    private IEnumerator DelayFadeInternal(float time)
    {
		yield return new WaitForSeconds(time);

		if (isAI)
		{
		    StartCoroutine(DelayTimeEnableSkill(CDTime));
		}
		else
		{
			FadeUp();
		}
    }

    /// <summary>
    /// AI path: no UI, just the timed switch to usable and the event.
    /// </summary>
    private IEnumerator DelayTimeEnableSkill(float cdtime)
    {
		yield return new WaitForSeconds(cdtime);

		isCanBeUsed = true;
		xx();
    }

    private void UpdateScale(Vector3 newScale)
    {
        UIMask.localScale = newScale;
    }

    
    private void FadeUp()
    {
		iTween.ValueTo(this.gameObject, getOptions());
    }

    /// <summary>
    /// Completion callback of the human-path tween: pins the mask at targetSize, enables the
    /// trigger, marks the skill usable and starts the icon flash.
    /// </summary>
    private void OnPlayerSpecialSkillCanBeUsed()
    {
        UIMask.localScale = targetSize;
        SkillButtonTrigger.enabled = true;
        isCanBeUsed = true;
        IconFlash();
    }

	/// <summary>
	/// 技能图标的动画效果
	/// </summary>
	private void IconFlash()
	{

		// Removes an iTween component left on the flash object, if any, before playing the color
		// tween again.
		TweenColor.gameObject.SetActive(true);

		//Animating
		iTween iTweenInstance = TweenColor.GetComponent<iTween>();

		if (iTweenInstance != null)
		{
			Destroy(iTweenInstance);	
		}

		TweenColor.Play();

	}

	/// <summary>
	/// 技能图标的动画播放完毕事件
	/// </summary>
	/// <param name="iconsprite">技能播放完毕时的时的图标</param>
    private void OnFlashAnimationFinished(tk2dSprite iconsprite)
	{
		// Hides the flashed sprite. Only if the skill is still usable (Reset may have run
		// meanwhile) does it show the button effect and raise the event.
		iconsprite.gameObject.SetActive(false);
		
		if (isCanBeUsed)
		{
			SkillButtonEffect.SetActive(true);
			if(xx!=null){
				xx();
			}
		}
			
	}
}
