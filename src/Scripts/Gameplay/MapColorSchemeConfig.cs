/*
 * Loads the map background named "<CurrentMapSeries>_<scheme>_bg", for example series "forest"
 * with night giving "forest_night_bg". Instance keeps only the first object, but every instance
 * still loads its background.
 */
using UnityEngine;
using System.Text;

public class MapColorSchemeConfig : MonoBehaviour
{
	StringBuilder stringBuilder = new StringBuilder();
	
	public enum MapBGSchemeType{
        common,
        night,
    }
    [Tooltip("Map background Type")]
    public MapBGSchemeType MapBGScheme;
    public static MapColorSchemeConfig Instance;
    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
		stringBuilder.Length = 0;
        stringBuilder.Append(Global.CurrentMapSeries).Append("_").Append(MapBGScheme.ToString()).Append("_").Append("bg");
        LorvaTo.Ragerun.ResourceLoader.LoadMapBackGround(stringBuilder.ToString());
    }
}
