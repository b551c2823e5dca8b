/*
 * Applies SortingOrder to this particle system's renderer on every editor update and once when
 * play starts. After that first application in play mode, the component removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticalSortingOrder : MonoBehaviour 
{
    public int SortingOrder = 4;

    void Start()
    {
        particleSystem.renderer.sortingOrder = SortingOrder;
        if(Application.isPlaying)
        {
            // Runs after the assignment above, so play mode still gets the order once.
            Destroy(this);
        }
    }

    void Update()
    {
        particleSystem.renderer.sortingOrder = SortingOrder;
    }
}
