/*
 * Sets the particle renderer's sorting order to 6 once at start, then removes itself.
 */
using UnityEngine;

public class ParticalSystemLayer : MonoBehaviour
{

    private int SortingOrder = 6;

    void Start()
    {
        particleSystem.renderer.sortingOrder = SortingOrder;
        Destroy(this);
    }
}
