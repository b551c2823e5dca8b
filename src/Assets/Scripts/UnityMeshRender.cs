/*
 * Pushes SortingOrder onto the mesh renderer on each edit-mode frame; in play mode it applies the
 * value once in Start, then removes itself.
 */
using UnityEngine;
[ExecuteInEditMode]
public class UnityMeshRender : MonoBehaviour {
 public MeshRenderer meshRender;
 public int SortingOrder = 11;
	// Use this for initialization
	void Start () {
        meshRender.sortingOrder = SortingOrder;
        if (Application.isPlaying)
        {
            Destroy(this);
        }
	}

    void Update()
    {
        meshRender.sortingOrder = SortingOrder;
    }
}
