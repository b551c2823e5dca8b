using UnityEngine;
[ExecuteInEditMode]
public class TK2DTileMapController : MonoBehaviour
{
    bool ForceBuild;

    // Update is called once per frame
    void Update()
    {
        // Builds once per instance, in edit mode too. The flag is not serialized, so it resets
        // whenever the component is recreated.
        if (!ForceBuild)
        {
            ForceBuild = true;
            GetComponent<tk2dTileMap>().ForceBuild();
        }
    }
}
