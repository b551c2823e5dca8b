/*
 * Full-screen darkening overlay run through a static instance: SStartShow fades the material alpha
 * up to 0.85, holds it for the given seconds, fades it to 0 and hides the object. Start registers
 * the instance and hides it, so calls before Start runs are ignored.
 */
using UnityEngine;

namespace LorvaTo.Ragerun
{
public class PlayerSpecialSkillBlackBackground : MonoBehaviour
{
	static PlayerSpecialSkillBlackBackground Instance;

	public MeshRenderer	renderer;
	bool	isStart = false;
	bool isShow = false;

	Color	currentcolor = Color.black;

	static float showTime;

	public static void SStartShow (float _time)
	{
		if(Instance == null)
		{
			return;
		}
		Instance.StartShow ();
		showTime = _time;
	}

	public void StartShow()
	{
		this.gameObject.SetActive(true);
		isStart = true;
		isShow = true;
		// Alpha resets to 0 only at 1 or above; a call during a fade continues from the current
		// alpha.
		if(currentcolor.a >= 1)
		{
			currentcolor.a = 0;
		}
	}

	void Start ()
	{
		Instance = this;
		this.gameObject.SetActive(false);
	}

	void Update ()
	{
		if(!isStart)
		{
			return;
		}

		if(isShow)
		{
			Show ();
		}
		else
		{
			Hide ();
		}

	}

	void OnDestroy()
	{
		Instance = null;
	}

	void Show()
	{
		currentcolor.a += Time.deltaTime;
		renderer.material.color = currentcolor;
		if(currentcolor.a >= 0.85f)
		{
			isStart = false;
			isShow = false;
			// Update idles until StartHide sets isStart with isShow false, which starts the
			// fade-out.
			Invoke ("StartHide", showTime);
		}
	}

	void StartHide()
	{
		isStart = true;
	}

	void Hide()
	{
		currentcolor.a -= Time.deltaTime;
		renderer.material.color = currentcolor;
		if(currentcolor.a <= 0)
		{
			isStart = false;
			isShow = false;
			this.gameObject.SetActive(false);
		}
	}
}
}
