using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

/// <summary>
/// What the game keeps between scenes: the room and map of the next race, its AI players, and the race's
/// ranks and results.
/// </summary>
public static class Global
{
    public static readonly Color SELECT_COLOR = new Color(147.0f / 255, 45.0f / 255, 28.0f / 255);

    private static string currentMap;
    private static AIInfo[] ais;
    private static int aiCount = -1;

    static Global()
    {
        Ranks = new List<Player>();
        Results = new List<MomoPlayerGameResult>();
        RoleCharacters = new Dictionary<string, string>();
        CurrentGameDifficulty = GameDifficulty.Idot;
    }

    #region Room

    /// <summary>The room the player is in (the local room in a single game).</summary>
    public static NetworkRoom CurrentRoom
    {
        get { return global::NetworkRoom.Instance; }
    }

    /// <summary>The name of the network room joined last.</summary>
    public static string NetworkRoom { get; set; }

    public static bool IsNetworkGame { get; set; }
    public static bool IsNoobGame { get; set; }
    public static bool IsNoobItem { get; set; }

    /// <summary>The id of the player whose object is being spawned: the PlayerController reads it in Awake.</summary>
    public static string NextSpawningPlayerId { get; set; }

    /// <summary>My starting position in the room (1 to 4).</summary>
    public static int InitialPosition { get; set; }

    #endregion

    #region AI

    public static AIInfo[] AIs
    {
        get { return ais; }
        set { ais = value; }
    }

    public static int AICount
    {
        get { return aiCount < 0 ? 0 : aiCount; }
        set { aiCount = value; }
    }

    public static bool IsAICountSet
    {
        get { return aiCount >= 0; }
    }

    public static bool HasAI
    {
        get { return (ais != null && ais.Length > 0) || aiCount > 0; }
    }

    public static GameDifficulty CurrentGameDifficulty { get; set; }

    public static bool IsAutoTestMode { get; set; }
    public static int AutoTestCount { get; set; }

    public static void StopAutoTest()
    {
        IsAutoTestMode = false;
        AutoTestCount = 0;
    }

    #endregion

    #region Map

    /// <summary>The map of the next race, as "01_02": series "01", map "02".</summary>
    public static string CurrentMap
    {
        get { return currentMap; }
        set
        {
            currentMap = value;
            LastMapSetTime = System.DateTime.Now;
        }
    }

    public static System.DateTime LastMapSetTime { get; private set; }

    public static bool IsCurrentMapSet
    {
        get { return !string.IsNullOrEmpty(currentMap); }
    }

    /// <summary>Whether the player chose a random map (the map window's "random").</summary>
    public static bool IsRandomMap
    {
        get { return "random".Equals(currentMap, System.StringComparison.OrdinalIgnoreCase); }
    }

    public static string CurrentMapName
    {
        get { return currentMap == null ? string.Empty : currentMap; }
    }

    public static string CurrentMapSeries
    {
        get
        {
            if (string.IsNullOrEmpty(currentMap))
            {
                return string.Empty;
            }
            int i = currentMap.IndexOf('_');
            return i > 0 ? currentMap.Substring(0, i) : currentMap;
        }
    }

    #endregion

    #region Race results

    /// <summary>The players of the race just finished, in the order of their ranks.</summary>
    public static List<Player> Ranks { get; private set; }

    public static List<MomoPlayerGameResult> Results { get; set; }

    /// <summary>The character each role of the race plays, by role id.</summary>
    public static Dictionary<string, string> RoleCharacters { get; private set; }

    public static int SinglePropsUsage { get; private set; }
    public static int GroupPropsUsage { get; private set; }
    public static int BuffPropsUsage { get; private set; }

    public static void IncreaseSinglePropsUsage()
    {
        SinglePropsUsage++;
    }

    public static void IncreaseGroupPropsUsage()
    {
        GroupPropsUsage++;
    }

    public static void IncreaseBuffPropsUsage()
    {
        BuffPropsUsage++;
    }

    #endregion

    #region Characters and text

    /// <summary>True when the code names a skin of a character rather than the character itself.</summary>
    public static bool IsSkinCode(string code)
    {
        return !string.IsNullOrEmpty(code) && MomoClient.Instance != null && MomoClient.Instance.SkinsDB.ContainsKey(code);
    }

    /// <summary>The character a skin dresses; a character's own code is returned as it is.</summary>
    public static string GetOriginalCodeFromSkinCode(string code)
    {
        MomoPlayerCharacterSkin skin;
        if (!string.IsNullOrEmpty(code) && MomoClient.Instance != null && MomoClient.Instance.SkinsDB.TryGetValue(code, out skin))
        {
            return skin.OriginalCode;
        }
        return code;
    }

    /// <summary>The text in black, in the colour code of the UI labels.</summary>
    public static string GetBlackStringFormat(string text)
    {
        return "[000000]" + text + "[-]";
    }

    #endregion

    /// <summary>Forgets the race: ranks, results, AI players and props usage.</summary>
    public static void Clear()
    {
        Ranks.Clear();
        Results = new List<MomoPlayerGameResult>();
        RoleCharacters.Clear();
        ais = null;
        aiCount = -1;
        IsNoobGame = false;
        IsNoobItem = false;
        NextSpawningPlayerId = null;
        SinglePropsUsage = 0;
        GroupPropsUsage = 0;
        BuffPropsUsage = 0;
    }

    /// <summary>Destroys every child of the transform.</summary>
    public static void DestroyChild(Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        foreach (Transform child in parent)
        {
            Object.Destroy(child.gameObject);
        }
    }
}
