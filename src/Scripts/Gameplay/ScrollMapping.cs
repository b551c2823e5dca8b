/*
 * Scrolls a background layer left at spd whenever the camera moves horizontally faster than 10
 * units per second, and holds it still otherwise.
 */
using UnityEngine;

public class ScrollMapping : MonoBehaviour //视差滚动效果  
{
    public float spd;

    float offset = 0;

    private GameObject mainCamera = null;
    private Vector3 previousOfCamera = new Vector3();
    private Vector3 velocityOfCamera = new Vector3();

    private float tempspd = 0;
    void Start()
    {
        // tempspd keeps the configured speed, because Update sets spd to 0 while the camera is
        // still.
        tempspd = spd;
        mainCamera = Camera.main.gameObject;
    }

    void Update()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main.gameObject;
        }
        else
        {
            // Only zero versus non-zero matters here, so the layer moves left at the same speed
            // whichever way the camera moves.
            if (CalSppeed(mainCamera) == 0)
            {
                spd = 0;
            }
            else
            {
                spd = tempspd;
            }
            LayerMove();
        }
    }
    void LayerMove()
    {
        offset += Time.deltaTime * spd;
        transform.Translate(new Vector3(-spd * Time.deltaTime, 0, 0));
    }

    private int CalSppeed(GameObject obj)
    {
        float TempValue = (obj.transform.position.x - previousOfCamera.x) / Time.deltaTime;
        previousOfCamera = obj.transform.position;
        // Speeds within ±10 units per second count as stopped, which filters out small camera
        // jitter.
        if (Mathf.Abs(TempValue) <= 10f)
        {
            return 0;
        }
        else
        {
            return (int)TempValue;
        }
    }
}
