/*
 * Scrolls this renderer's main texture horizontally every frame to animate a conveyor surface, in
 * the direction given by isForward. The surface is drawn at sorting order 1.
 */
using UnityEngine;

public class ConveyorLayer : MonoBehaviour {

    [HideInInspector]
	public bool isForward = true;//当前方向
    [HideInInspector]
    public float Speed = 1.0f;



    int SurfaceSortingOrder = 1;


    void Start()
    {
        renderer.sortingOrder = SurfaceSortingOrder;
    }

    void Update()
	{
		UVMove (isForward);
	}

	void UVMove(bool isForward)
    {
        if (isForward)
        {
            UVMoveFoward();
        }
        else
        {
            UVMoveBack();
        }
    }

	void UVMoveBack()
    {
        // Offset x rises by 0.1 × Speed per second and snaps to zero once past 1; at Speed 1 that
        // is about ten seconds per cycle.
        if (renderer.material.mainTextureOffset.x <= 1)
        {
            renderer.material.mainTextureOffset += new Vector2(Time.deltaTime * 0.1f * Speed, 0);
        }
        else
        {
            renderer.material.mainTextureOffset = Vector2.zero;
        }
    }

	void UVMoveFoward()
    {
        // Mirror of UVMoveBack: x falls, and resets to zero once below -1.
        if(renderer.material.mainTextureOffset.x >= -1)
        {
            renderer.material.mainTextureOffset -= new Vector2(Time.deltaTime * 0.1f * Speed, 0);
        }
        else
        {
            renderer.material.mainTextureOffset = Vector2.zero;
        }
    }
}
