/*
 * When disabled during play while its GameObject is still active and a WowCameraController exists,
 * it moves under that controller's transform, turns itself and its camera back on, and deactivates
 * its GameObject.
 */
using UnityEngine;

public class AutoResume : MonoBehaviour {
	
	void OnDisable ()
	{
		 if (Application.isPlaying && gameObject.activeSelf && WowCameraController.Instance)
        {
			transform.parent = WowCameraController.Instance.transform;
			enabled = true;
			camera.enabled = true;
			gameObject.SetActive(false);
		}
	}
}
