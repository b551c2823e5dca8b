/*
 * Slides a sky sprite upward in step with the main camera's progress towards the end of the race.
 * Start finds the GameManager and records the starting positions. Calculate then measures how far
 * the sky's bottom edge lies from the camera's bottom border. While the GameManager is not yet
 * initialized, Update retries Calculate every frame, and Scroll waits until that succeeds.
 */
using UnityEngine;

public class SkyScroller : MonoBehaviour
{
    private GameManager gameManager;

    private float initialDistanceToCameraBottomBorder;
    private Vector3 initialPosition;
    private Vector3 initialLocalPosition;

    private bool initialPositionSet = false;

    void Start()
    {
        FindGameManager();
        GetInitialPositions();
    }

    void Update()
    {
        if (!initialPositionSet)
        {
            Calculate();
        }

        if (!initialPositionSet)
        {
            return;
        }

        Scroll();
    }

    private void Scroll()
    {
        float progressTowardsFinish = gameManager.MainCameraProgressTowardsEndRace;

        // At full progress the sky has moved up by the whole initial distance; at 0.5 progress it
        // has moved by half of it.
        float newYPosition = initialLocalPosition.y + (initialDistanceToCameraBottomBorder * progressTowardsFinish);
        this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, newYPosition, initialLocalPosition.z);
    }

    private void GetInitialPositions()
    {
        initialPosition = this.transform.position;
        transform.position = initialPosition;

        initialLocalPosition = this.transform.localPosition;

        Calculate();
    }

    private void Calculate()
    {
        if (!gameManager.IsInitialized)
        {
            return;
        }
        tk2dSlicedSprite skySprite = this.GetComponent<tk2dSlicedSprite>();

        float bottomToTopDistanceOnPixels = skySprite.dimensions.y;
        // The code treats the position as the vertical centre: a 2000-pixel sprite at 100 pixels
        // per meter is 20 m high, so with a y of 5 its bottom edge is at -5.
        float skyHeigthInMeter = bottomToTopDistanceOnPixels / gameManager.PixelsPerMeter;

        float skyPositionOnYAxis = initialPosition.y - (skyHeigthInMeter / 2);

        initialDistanceToCameraBottomBorder = gameManager.InitialMainCameraPosition.y - (gameManager.MainCameraDimension.y / 2) - skyPositionOnYAxis;

        if (initialDistanceToCameraBottomBorder < 0)
        {
            initialDistanceToCameraBottomBorder *= -1;
        }

        initialPositionSet = true;

        Debug.Log("Initial distance: " + initialDistanceToCameraBottomBorder);
    }

    private void FindGameManager()
    {
        if (gameManager == null)
        {
            gameManager = GameManager.FindGameManager();
        }
    }
}
