/*
 * Photon-aware holder of one player's ranking data that survives scene loads. The name and skin
 * arrays hold four entries. Rank starts at -1, and IsRankSet is true once Rank holds any other
 * value.
 */
using UnityEngine;

public class PlayerRank : Photon.MonoBehaviour
{
    private const int INITIAL_RANK = -1;

    public bool isNet;

    public int PlayerCount;

    public string playerName = string.Empty;

    public string playerId = string.Empty;

    public string MySkin = string.Empty;

    public string[] PlayersName = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };

    public string[] Skins = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };

    public bool[] isMine = new bool[4];

    public int Rank = INITIAL_RANK;

    public bool IsRankSet
    {
        get
        {
            return (Rank != INITIAL_RANK);
        }
    }

    void Start()
    {
        // Keeps the rank data available to scenes loaded after the race.
        DontDestroyOnLoad(transform.gameObject);
    }
}
