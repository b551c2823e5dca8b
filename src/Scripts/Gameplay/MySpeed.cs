/*
 * Debug readout that writes the local player's horizontal velocity and the GC monitor rates into a
 * TextMesh on each DoUpdate tick. Start destroys the object in both debug and non-debug builds.
 */
using System.Text;

using UnityEngine;

using LorvaTo.Ragerun;

public class MySpeed : FrameRateMonoBehaviour
{
    /// <summary>
    /// Velocity 12.34, rate 0.56 and max 1.2 format as "12 m/s gc0.6/1.2".
    /// </summary>
    private const string Format = "{0:f0} m/s gc{1:f1}/{2:f1}";

    private TextMesh tk2dTM;

    private PlayerController MyPlayer;

    private StringBuilder builder;

    void Start ()
    {
        tk2dTM = GetComponent<TextMesh>();
        if (!Debug.isDebugBuild)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected override void DoUpdate()
    {
        // Looked up lazily because the local player may not exist on the first ticks.
        if (MyPlayer == null)
        {
            MyPlayer = GameManager.Instance.MyPlayer;
        }

        if (MyPlayer != null)
        {
            // Resetting the length reuses the buffer instead of allocating a new one each tick.
            builder.Length = 0;
            builder.AppendFormat(Format, MyPlayer.CharacterController.Velocity.x,GCMonitor.rate,GCMonitor.maxRate);

            tk2dTM.text = builder.ToString();
        }
        else
        {
            tk2dTM.text = "Speed error";
        }
    }
}
