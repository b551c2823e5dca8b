/*
 * Runs the pre-race countdown, then starts the race. MasterStartRace runs RPCStartRace locally,
 * which starts StartDelayRace and StartGameManager. StartGameManager finishes inside its own
 * StartCoroutine call, so game is assigned before StartDelayRace, already paused at its first
 * wait, uses it. The countdown plays the animations no3, no2, no1 and no4 one second apart, then
 * pre-starts the players. After half a second more it starts the race, binds the UI buttons to the
 * local player and removes itself.
 */
using UnityEngine;
using System.Collections;
using LorvaTo.Ragerun;

public class StartRace : Photon.MonoBehaviour {
    public SkeletonAnimationHelper DownCounterAnimHelper;
    public SkeletonAnimationHelper DownCounterBK;
    public AudioController myAudio;
    private GameManager game;

    private bool IsNetworkGame;

    private AudioSource bgm;

	void Awake()
    {
        GameManager.RegisterNetworkMessage(this);
        bgm = GameObject.Find("bgm_race").GetComponent<AudioSource>();
	}

    void OnDestroy()
    {
        GameManager.UnregisterNetworkMessage(this);

        DownCounterAnimHelper = null;
        DownCounterBK = null;
    }

    public void MasterStartRace(bool isNetworkGame)
    {
        // Only this path sets IsNetworkGame; an instance started only by the RPC keeps false and
        // waits the full first second.
        IsNetworkGame = isNetworkGame;
        RPCStartRace(0);
    }

    [RPC]
    void RPCStartRace(int masterPing)
    {
        StartCoroutine(StartDelayRace(masterPing));
        StartCoroutine(StartGameManager());
    }

    IEnumerator StartGameManager()
    {
        game = GameManager.FindGameManager();
        game.FindPlayers();
        game.CalculatePlayerRanks();

        yield break;
    }
	
	IEnumerator StartDelayRace (int masterPing)
    {
        float totalNetworkDelay = 0.0f;

        if (IsNetworkGame)
        {
            // Half the round-trip ping, in milliseconds, shortens the first wait: a 120 ms ping
            // gives 60 and a 0.94 s wait. At 1000 or more the wait is skipped.
            totalNetworkDelay = PhotonNetwork.GetPing() / 2;
			PhotonNetwork.StopBackgroundThreadWhenApplicationPause = false;
            if (Debug.isDebugBuild)
            {
                Debug.Log("My total network delay is " + totalNetworkDelay);
            }
        }

        if (totalNetworkDelay < 1000)
        {
            yield return new WaitForSeconds(1 - (totalNetworkDelay / 1000));
        }

        yield return new WaitForSeconds(1);
        myAudio.CountDown();
        DownCounterBK.gameObject.SetActive(true);
        DownCounterAnimHelper.gameObject.SetActive(true);
        DownCounterAnimHelper.PlaySpineAnimationOnce("no3");
        DownCounterAnimHelper.renderer.enabled = true;
        yield return new WaitForSeconds(1);
        DownCounterAnimHelper.PlaySpineAnimationOnce("no2");
        yield return new WaitForSeconds(1);
        DownCounterAnimHelper.PlaySpineAnimationOnce("no1");
        yield return new WaitForSeconds(1);
        DownCounterAnimHelper.PlaySpineAnimationOnce("no4");
        game.PreStartRaceOnAllPlayers();
        yield return new WaitForSeconds(0.5f);

        if (GameSettings.IsMusicOn)
        {
            bgm.Play();
        }


        Destroy(DownCounterAnimHelper.transform.parent.gameObject);
        game.StartRaceOnAllPlayers();
        GameManager.BindUIButtons(GameManager.Instance.MyPlayer.gameObject);
        Destroy(gameObject, 1);
        this.enabled = false;
    }
}
