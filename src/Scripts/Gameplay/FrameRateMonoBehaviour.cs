using UnityEngine;

/// <summary>
/// Monobehaviour that only updates a certain number of times per second.
/// Intended to avoid excessive updates on objects that don't need
/// high responsiveness.
/// </summary>
public class FrameRateMonoBehaviour : MonoBehaviour
{
    public int FrameRate = 5;

    private int frameCount;

    void Update()
    {
        // With FrameRate 5, DoUpdate runs on the first Update and then on every 5th. FrameRate 0
        // throws DivideByZeroException.
        if( (frameCount++%FrameRate)==0 )
        {
            frameCount = 1;
            DoUpdate();
        }
    }

    protected virtual void DoUpdate()
    {}
}
