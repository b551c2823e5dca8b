using UnityEngine;

/// <summary>
/// Screen shake when add supper potion.(inside the Unit sphere)
/// </summary>
public class ScreenShakeinsideUnitSphere : MonoBehaviour
{
    Transform cam = null;
    Vector3 shake;

    public float elapseTime = 0.5f;
    public float shakeRatio = 0.1f;

    void OnSpawned()
    {
        cam = Camera.main.transform;
        // The timer resets on each spawn so a pooled instance shakes for half a second again.
        elapseTime = 0.5f;
    }

    //each frame chang the camera transfom to shake the screen;
    void Update()
    {

        elapseTime -= Time.deltaTime;
        if (elapseTime > 0)
        {
            shake = Random.insideUnitSphere;
            // Offsets move the camera in x and y, scaled by shakeRatio and added on top of its
            // current position.
            shake.z = 0;
            cam.position += shake*shakeRatio;
        }
        else {
            elapseTime = 0;
        }
    }
}
