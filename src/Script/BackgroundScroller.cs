/*
 * At Start, finds the GameManager, records the sprite's starting positions, parents the sprite to
 * the main camera transform, and measures how far its right edge extends past the camera's right
 * border. Scroll uses that distance to slide the sprite left in proportion to race progress, and
 * moves it vertically by YAxisMovementRatio of the camera's vertical travel.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour {
	
	public float YAxisMovementRatio = 0.5f;
	public float x_Offset = 0.0f;
	public float y_Offset = 0.0f;

	GameManager gameManager;
	float initialDistanceToCameraRightBorder;
	Vector3 initialPosition;
	Vector3 initialLocalPosition;
	
	void Start () 
	{
		FindGameManager();
	}
	
	void Update () 
	{
	}
	
	void Scroll()
	{
		float rate = gameManager.MainCameraProgressTowardsEndRace;
		// At progress 0 the sprite keeps its initial local x. At progress 1 it is shifted by the
		// full right-border gap, plus x_Offset.
		float movementOnXAxis = initialLocalPosition.x  + initialDistanceToCameraRightBorder * rate;
		gameObject.transform.localPosition = new Vector3(movementOnXAxis + x_Offset, initialLocalPosition.y, initialLocalPosition.z);
		
		float movementOnYAxis = initialPosition.y + (gameManager.MainCameraPosition.position.y - gameManager.InitialMainCameraPosition.y) * YAxisMovementRatio;
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, movementOnYAxis, initialPosition.z);
	}
	
	void GetInitialPositions()
	{
		// The world position is captured before reparenting. Unity keeps the world position when
		// the parent changes, so only the local position taken afterwards is relative to the
		// camera.
		initialPosition = transform.position;
		transform.parent = gameManager.MainCameraPosition;
		
		initialLocalPosition = transform.localPosition;
		
		tk2dSlicedSprite script = GetComponent<tk2dSlicedSprite>();
		float width = script.dimensions.x / gameManager.PixelsPerMeter;
		float initialRightBorder = initialPosition.x + width / 2;
		
		// Example: 2000 px width at 100 PixelsPerMeter gives 20 m. With the sprite at x = 0, its
		// right edge is at 10. With the camera at x = 0 and 16 wide, the camera's border is at 8,
		// so the gap is 2.
		initialDistanceToCameraRightBorder = initialRightBorder - (gameManager.InitialMainCameraPosition.x + gameManager.MainCameraDimension.x / 2);
	}
	
	void FindGameManager()
	{
		if (!(gameManager))
		{
			gameManager = GameManager.FindGameManager();
		}
		
		GetInitialPositions();
	}
}
