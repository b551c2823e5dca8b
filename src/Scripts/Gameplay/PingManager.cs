/*
 * Accumulates how many seconds the Photon ping has spent in each of five ranges and formats the
 * totals as text. Instance is set in Start. ShowPingInfo rebuilds the summary and hands it, with a
 * title, to GameManager's debug display.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class PingManager : MonoBehaviour
{
    public static PingManager Instance;

    private float t0 = 0;
    private float t1 = 0;
    private float t2 = 0;
    private float t3 = 0;
    private float t4 = 0;
        
	void Start ()
    {
        Instance = this;
	}

    string info;

    public string GetSummary()
    {
        info = string.Format("0--100 :{0}s\n100-200: {1}s\n200--500 : {2}s\n500--1000 :{3}s\n>1000 : {4}s",
            NewFloat(t0), NewFloat(t1), NewFloat(t2), NewFloat(t3), NewFloat(t4));
        return info;
    }

    public void ShowPingInfo()
    {
        // Refreshes the info field that the next line reads; the return value itself is not used.
        GetSummary();
        string summary = string.Format("网络状况统计 ：\n{0}",info);
        GameManager.Instance.ShowDebugInfo(summary);
    }

    string NewFloat(float mfloat)
    {
        // Rounds to one decimal, so 12.345 becomes "12.3".
        return mfloat.ToString("0.0");
    }

    // Update is called once per frame
    void Update ()
    {       
	    // Each frame's deltaTime goes to exactly one bucket: up to 100, 101 to 199, 200 to 499,
	    // 500 to 999, and 1000 or more milliseconds.
	    if(PhotonNetwork.GetPing() <= 100)
        {
            t0 += Time.deltaTime;
        }
        else if(PhotonNetwork.GetPing() < 200)
        {
            t1 += Time.deltaTime;
        }
        else if(PhotonNetwork.GetPing() < 500)
        {
            t2 += Time.deltaTime;
        }
        else if(PhotonNetwork.GetPing() < 1000)
        {
            t3 += Time.deltaTime;
        }
        else
        {
            t4 += Time.deltaTime;
        }
	}
}
