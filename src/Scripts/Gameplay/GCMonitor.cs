using UnityEngine;

/// <summary>
/// Counts the garbage collections per second, for the speed display of debug builds.
/// </summary>
public class GCMonitor : MonoBehaviour
{
    public static float rate;
    public static float maxRate;

    private int lastCount;
    private float elapsed;

    void Start()
    {
        lastCount = System.GC.CollectionCount(0);
    }

    void Update()
    {
        elapsed += Time.unscaledDeltaTime;
        if (elapsed < 1f)
        {
            return;
        }
        int count = System.GC.CollectionCount(0);
        rate = (count - lastCount) / elapsed;
        if (rate > maxRate)
        {
            maxRate = rate;
        }
        lastCount = count;
        elapsed = 0f;
    }
}
