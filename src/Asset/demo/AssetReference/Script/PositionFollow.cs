/*
 * Every frame, copies the Target's world position onto this object, but only while a Target is
 * assigned.
 */
using UnityEngine;

public class PositionFollow : MonoBehaviour {
	public Transform Target;
	void Update () {
		if (Target)
		{
			transform.position=Target.position;
		}
	}
}
