/*
 * Drives the alpha of a tk2d sprite. On start it flickers randomly for three seconds, and the
 * public methods fade it in and back out.
 */
using UnityEngine;
using System.Collections;

public class UIOutLine : MonoBehaviour
{
	private const float LONGTIME = 1000f;
	private const float SHORTTIME = 2f;
	private const float STOP = 0f;
	public tk2dSprite _sprite;

	public static UIOutLine Instance;
	// Use this for initialization
	void Start()
	{
		Instance = this;
		_sprite = GetComponent<tk2dSprite>();
		StartCoroutine(Flash(3));
	}
	
	public void UseFlashEffectForLongTime()
	{
		StartCoroutine(FadeNow(2));
	}

	public void CancelFlashEffect()
	{
		StartCoroutine(FadeNow(0));
	}

	IEnumerator FadeNow(float duraction)
	{   
		yield return StartCoroutine(Fade(0,1,duraction));
		yield return StartCoroutine(Fade(1, 0,duraction));
	}

	IEnumerator Fade(float from, float to, float duration)
	{
		// t grows by deltaTime/duration each frame, so duration 2 takes about two seconds each
		// way; a duration of 0 makes the speed infinite, so alpha is set to from once and the loop
		// ends.
		float spped = 1/duration;
		float t = 0f;
		while(t<1)
		{
			var a = Mathf.Lerp(from, to, t);
			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, a);
			yield return null;
			t+=Time.deltaTime*spped;
		}
	}

	IEnumerator Flash(float duration)
	{
		float spped = 1/duration;
		float t = 0f;
		while(t<1)
		{
			var a = Random.Range(0f, 1f);
			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, a);
			yield return null;
			t+=Time.deltaTime*spped;
		}
	}

}
