/*
 * On spawn, attaches to the main camera, ping-pongs its colour tween and removes itself after 2.1
 * seconds.
 */
using UnityEngine;

public class SpecialSkillRealseScreenEffect : MonoBehaviour 
{
	public tk2dTweenColor TweenColor;
	void OnSpawned()
	{
		GetComponent<DeadTimeOnFinal>().Dead(2.1f);
		transform.parent = Camera.main.transform;
		transform.localPosition = Vector3.zero;
		this.TweenColor.PlayPingPong();
	}
}
