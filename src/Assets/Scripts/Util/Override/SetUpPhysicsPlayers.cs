/*
 * Each frame, for every object tagged Player that has a RaycastCharacterController, sets global
 * gravity and turns off collisions between each ignored layer and layers 0 and 2 and that
 * controller's background, pass-through and climbable layers. Time.timeScale is set every frame
 * even when no player is found.
 */
using UnityEngine;

public class SetUpPhysicsPlayers : MonoBehaviour {

	public float gravity = -12f;
	public float timeScale = 1.2f;
	public int[] ignoreColliderLayers = new int[]{ 2 };
	// Update is called once per frame
	void Update () {
	
		GameObject[] allplayers = GameObject.FindGameObjectsWithTag("Player");

		foreach(GameObject _player in allplayers)
		{
			RaycastCharacterController PlayerMS = _player.GetComponent<RaycastCharacterController>();
			if(PlayerMS)
			{
				Physics.gravity = new Vector3(0,gravity,0);
				foreach(int c in ignoreColliderLayers)
				{
					Physics.IgnoreLayerCollision(0, c);
					Physics.IgnoreLayerCollision(2, c);
					Physics.IgnoreLayerCollision(PlayerMS.backgroundLayer,c);
					Physics.IgnoreLayerCollision(PlayerMS.passThroughLayer,c);
					Physics.IgnoreLayerCollision(PlayerMS.climableLayer,c);
				}
			}
		}
		Time.timeScale = timeScale;
		
	}
}
