/*
 * At Start, deactivates the GameObject when DisableInNonEditorMode is set. When
 * EnableInDelayedSeconds is positive, it also deactivates the GameObject and schedules Enable by
 * name after that many seconds.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour 
{
	public bool DisableInNonEditorMode;
	public float EnableInDelayedSeconds;

	void Start () 
	{
		if (DisableInNonEditorMode)
		{
			DoDisableInNonEditorMode();
		}

		if (EnableInDelayedSeconds > 0)
		{
			Disable();
			Invoke("Enable" , EnableInDelayedSeconds);
		}
	}

	void DoDisableInNonEditorMode()
	{
		Disable();
	}

	void Disable()
	{
		gameObject.SetActive(false);
	}

	void Enable()
	{
		gameObject.SetActive(true);
	}
}
