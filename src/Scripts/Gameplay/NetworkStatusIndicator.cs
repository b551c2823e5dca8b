/*
 * Debug ping label for network games. On each DoUpdate it buckets Photon's ping into five levels
 * and rewrites the text only when the level changes. Awake destroys the object outside network
 * debug sessions.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class NetworkStatusIndicator : FrameRateMonoBehaviour 
{
    public static string[] LevelsText = {"<100ms", "<200ms", "<500ms", "<1000ms", ">1000ms"};

    public TextMesh text;
    public int LastLevel;

	void Awake () 
    {
	    // Destroy is deferred, so the rest of Awake still runs, and text must be assigned even on
	    // objects being removed.
	    if(!GameManager.IsNetworkGame || !Debug.isDebugBuild)
        {
            Destroy(gameObject);
        }

        LastLevel = 0;
        text.text = LevelsText[LastLevel];
	}

    protected override void DoUpdate()
    {
        int ping = PhotonNetwork.GetPing();
        int level = GetPingLevel(ping);

        if (level != LastLevel)
        {
            LastLevel = level;
            text.text = LevelsText[LastLevel];
        }
    }

    /// <summary>
    /// Each bound is exclusive: 99 ms gives 0, 150 ms gives 1 and 1000 ms gives 4. Levels index
    /// LevelsText directly.
    /// </summary>
    int GetPingLevel(int ping)
    {
        int level = 0;
        if (ping < 100)
        {
            level = 0;
        }
        else if (ping < 200)
        {
            level = 1;
        }
        else if (ping < 500)
        {
            level = 2;
        }
        else if (ping < 1000)
        {
            level = 3;
        }
        else
        {
            level = 4;
        }

        return level;
    }
}
