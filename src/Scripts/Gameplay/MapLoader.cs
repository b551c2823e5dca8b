/*
 * Chooses the map for the current scene and asks ResourceLoader to load it during Awake. The
 * static Maps list is built lazily from three fixed groups, ten names in all. GetRandomMap redraws
 * until the pick differs from Global.CurrentMap. IsTheMap tests MapToLoad by prefix, so "01"
 * matches "01_03".
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Ragerun;

public class MapLoader : MonoBehaviour 
{
    public string MapBackGroundName = string.Empty;

    private static string[] _Maps = null;
    private static readonly string[] Maps_01 = new string[] { "01_01", "01_02", "01_03", "01_04" };
    private static readonly string[] Maps_02 = new string[] { "02_01", "02_02", "02_03", "02_04" };
    private static readonly string[] Maps_03 = new string[] { "03_01", "03_02" };

    public static string MapToLoad = string.Empty;

    public static string[] Maps
    {
        get
        {
            if (_Maps == null)
                InitializeMaps();
            return _Maps;
        }
    }

    public static string GetRandomMap()
    {
        int range;
        string mapToLoad;

        // The integer upper bound is exclusive, so the index runs from 0 to Maps.Length - 1.
        range = UnityEngine.Random.Range(0, Maps.Length);
        mapToLoad = Maps[range];

        // Needs at least one name other than the current map; otherwise the loop keeps drawing.
        while (Global.CurrentMap == mapToLoad)
        {
            range = UnityEngine.Random.Range(0, Maps.Length);
            mapToLoad = Maps[range];
        }

        return mapToLoad;
    }

    public static bool IsTheMap(string map)
    {
        if (MapToLoad.StartsWith(map))
            return true;
        return false;
    }

    private static void InitializeMaps()
    {
        if (_Maps == null)
        {
            List<string> maps = new List<string>(Maps_01);
            maps.AddRange(Maps_02);
            maps.AddRange(Maps_03);
            _Maps = maps.ToArray();
        }
    }



	void Awake () 
    {
        if (!Global.IsNetworkGame && Global.IsRandomMap)
        {
            Global.CurrentMap=GetRandomMap();
        }

        // Without a set map, the fatal error is reported and LoadMapScene still runs with the
        // value MapToLoad already holds.
        if (Global.IsCurrentMapSet)
        {
            MapToLoad = Global.CurrentMap;
        }
        else
        {
            GameManager.Instance.OnFatalError(GameError.NoMapSelected);
        }
        ResourceLoader.LoadMapScene(MapToLoad);
	}
	
	void Start () 
    {

	}
}
