/*
 * Builds the loading screen on scene start by instantiating the "LoadingVC" UI prefab as a child
 * of this object, at zero local position and unit scale.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class LoadingScene : MonoBehaviour
{
    void Start()
    {
        GameObject _load = Instantiate(ResourceLoader.LoadUIPlane("LoadingVC")) as GameObject;
        _load.transform.parent = transform;
        _load.transform.localPosition = Vector3.zero;
        _load.transform.localScale = Vector3.one;
    }
}
