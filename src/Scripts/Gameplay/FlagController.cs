/*
 * Doubles the speed of a flag's Spine animation for half a second on each FlagSpeedUp. If no
 * animation is assigned, Start looks for a sibling named "Flag".
 */
using UnityEngine;
using System.Collections;

public class FlagController : MonoBehaviour 
{

    public SkeletonAnimation FlagAnimation;

	void Start () 
    {
        if(FlagAnimation == null)
        {
            Transform flag = transform.parent.FindChild("Flag");
            if(flag)
            {
                FlagAnimation = flag.GetComponent<SkeletonAnimation>();
            }
        }
	}

    public void FlagSpeedUp()
    {
        FlagAnimation.timeScale = 2f;
        StartCoroutine(FlagSpeedUpInternal());
    }

    IEnumerator FlagSpeedUpInternal()
    {
        // A call made during an earlier wait starts a second coroutine, and the first one to
        // finish resets the speed to 1.
        yield return new WaitForSeconds(0.5f);
        FlagAnimation.timeScale = 1f;
    }
}
