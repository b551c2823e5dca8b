using UnityEngine;

/// <summary>
/// Screen shake when hited by rocket.(Be Top and down)
/// </summary>
public class ScreenShakeTopAndDown : MonoBehaviour
{
    Transform cam = null;
    Vector3 shake;

    public float elapseTime = 1f;
    public float shakeRatio = 10f;

    void OnSpawned()
    {
        cam = Camera.main.transform;
        // The timer resets on each spawn so a pooled instance shakes for a full second again.
        elapseTime = 1f;
    }

    //each frame chang the camera transfom to shake the screen;
    void Update()
    {

        elapseTime -= Time.deltaTime;
        if (elapseTime > 0)
        {
            shake = Random.insideUnitSphere;
            // Only y is displaced. Each frame adds a new random offset on top of the camera's
            // current position.
            shake.x = 0;
            shake.z = 0;
            cam.position += shake * shakeRatio;
        }
        else
        {
            elapseTime = 0;
        }
    }
}
