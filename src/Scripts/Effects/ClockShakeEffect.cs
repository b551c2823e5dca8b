/*
 * Periodically shakes a target transform around a fixed start position. On the first Update it
 * schedules Shake to repeat every TreeManager.HZ seconds. Each call while the parent object is
 * active arms a half-second shake; once the parent is inactive, the call cancels the repetition
 * and clears the flags. While armed, Update jitters the target by a random in-circle offset until
 * the timer runs out, then snaps it back and raises OnObjectShakeFinishEvent.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class ClockShakeEffect : MonoBehaviour {

    [Tooltip("Shake 持续时间")]
    public float elapseTime = 0.5f;
    [Tooltip("Shake 幅度")]
    public float shakeRatio = 0.1f;
    [Tooltip("需要进行Shake的游戏对象")]
    public Transform ObjToShake;

    /// <summary>
    /// Nothing in this class assigns it. The target is offset from this position and returns to it
    /// after each shake.
    /// </summary>
    public Vector3 StartLocalPostion;
    Vector3 shake = new Vector3();
    public bool isTrigger = false;
    public CocoTreeManager TreeManager;

    private bool isShaking = false;
	void StartShake()
	{
        InvokeRepeating("Shake",0,TreeManager.HZ);
    }

    void Shake()
    {
        if (isCocoTreeEnable)
        {
            isShaking = true;
            // A fixed 0.5 s is written before every shake, so the inspector value never drives the
            // countdown.
            elapseTime = 0.5f;
        }
        else
        {
            CancelInvoke("Shake");
            // Clearing isTrigger lets a later Update schedule the repetition again.
            isTrigger = false;
            isShaking = false;
        }
    }

    bool isCocoTreeEnable
    {
        get
        {
            if (transform.parent.gameObject.activeSelf)
            {
                return true;
            }
            return false;
        }
    }
	void  Update (){
		
		if (!isTrigger) {
            isTrigger = true;
            StartShake();
        }

        if (isShaking)
        {
            elapseTime -= UnityEngine.Time.deltaTime;
            if (elapseTime > 0)
            {
                shake = Random.insideUnitCircle;
                // Keeps the offset in the XY plane, so the target's depth is unchanged.
                shake.z = 0;
                ObjToShake.transform.localPosition = StartLocalPostion + (shake * shakeRatio);
            }
            else
            {
                isShaking = false;
                ObjToShake.transform.localPosition = StartLocalPostion;
                // Clamps any negative leftover so the next shake starts only after Shake rearms
                // the timer.
                elapseTime = 0;

                if (OnObjectShakeFinishEvent != null)
                {
                    OnObjectShakeFinishEvent();
                }
            }
        }
            
	}

    //添加Shake完成后调用的事件

    public delegate void OnObjectShakeFinishDelegate();
    public event OnObjectShakeFinishDelegate OnObjectShakeFinishEvent;
}
