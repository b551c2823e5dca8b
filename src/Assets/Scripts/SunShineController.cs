/*
 * On start, attaches this object to the main camera at the camera's own position.
 */
using UnityEngine;
using LorvaTo.Ragerun;
public class SunShineController : MonoBehaviour {

    public SunShineController() { }
    // Use this for initialization
    void Start () {
        transform.parent = Camera.main.transform;
        transform.localPosition = Vector3.zero;

	}
}
