/*
 * A map picker view. Series tabs come from Config.Maps.GetSeries, and the maps of the selected
 * series are laid out in rows of five, listing only maps the player owns. Child items reach the
 * live view through the static SOn forwarders, which do nothing when no instance exists. Picking a
 * map writes Global.CurrentMap, invokes the static UIMapCB and pops the view.
 */
using UnityEngine;
using LorvaTo.Client;
using System.Collections.Generic;
using LorvaTo.Server.Configs;

namespace UI
{
    public class UIMap : UIViewController
    {
        private static Color SELECT_COLOR = new Color(147.0f / 255.0f, 45.0f / 255.0f, 28.0f / 255.0f);
        private static UIMap instance;
        public UIGrid gridMaps;
        public UIGrid gridSeries;

        public GameObject modeMaps;
        public GameObject modeSeries;

        public static UICallBack UIMapCB;
        public UIMap()
        {
        }
		/// <summary>
		/// Static, so the chosen series outlives the view and is selected again the next time the
		/// view opens.
		/// </summary>
		private static string series = string.Empty;
        public static void SOnChangeSeries(string _series)
        {
            if (instance == null)
            {
                return;
            }
            instance.OnChangeSeries(_series);
        }
        public static void SOnMapButtonClicked(string _map)
        {
            if (instance == null)
            {
                return;
            }
            instance.OnMapButtonClicked(_map);
        }
        public void OnExit()
        {
            UIManager.SPopViewController();
        }
        public void OnRandom()
        {
            // Random is passed as the map id "random" through the same path as a real pick.
            OnMapButtonClicked("random");
        }
        public void OnChangeSeries(string _series)
        {
            series = _series;
			CreatChild();
        }
        public void OnMapButtonClicked(string _map)
        {
            Global.CurrentMap = _map;
            if(UIMapCB != null)
                UIMapCB(null);
            OnExit();
        }
        protected override void StartWhenAllReady()
        {
            CreatSeries();
			CreatChild();
        }
        protected override void fcStart()
        {
            base.fcStart();
            // instance is set in fcStart and cleared in fcOnDestroy; these two calls bound when
            // the static forwarders act.
            instance = this;
        }
		protected override void fcOnDestroy()
		{
			instance = null;
			base.fcOnDestroy();
		}
        void CreatSeries()
        {
            Global.DestroyChild(gridSeries.transform);
            Dictionary<string, string> s = Config.Maps.GetSeries();
            foreach(KeyValuePair<string, string> kvp in s)
            {
                // A series for which MomoMap.IsNullSeries is true gets no tab.
                if(MomoMap.IsNullSeries(kvp.Key))
                    continue;
                GameObject oneSerie = Instantiate(modeSeries) as GameObject;
                oneSerie.SetActive(true);
                oneSerie.transform.parent = gridSeries.transform;
                oneSerie.transform.localScale = Vector3.one;
                UIMapSeriesItem mapSerieItem = oneSerie.GetComponent<UIMapSeriesItem>();
                // With no remembered series, the first listed one gets the selected style and
                // becomes the current series. Otherwise only the remembered series gets that
                // style.
                if (string.IsNullOrEmpty(series))
                {
                    mapSerieItem.InitFrist(kvp.Key, kvp.Value);
                    series = kvp.Key;
                }
                else if (series.Equals(kvp.Key))
                {
                    mapSerieItem.InitFrist(kvp.Key, kvp.Value);
                }
                else
                {
                    mapSerieItem.Init(kvp.Key, kvp.Value);
                }
            }
            gridSeries.Reposition();
        }
		void CreatChild()
		{
            Global.DestroyChild(gridMaps.transform);
            List<MomoMapData> maps = Config.Maps.GetMaps(series);
            // i walks the maps and j the five slots of a row; both are advanced by hand inside the
            // loop.
            for (int i = 0; i < maps.Count; )
			{
				GameObject oneGrid = new GameObject();
				oneGrid.transform.parent = gridMaps.transform;
				oneGrid.transform.localScale = Vector3.one;
                for(int j = 0 ; j < 5 ;)
                {
                    // Maps the player does not own are skipped without using a slot, so owned maps
                    // pack together. Once the maps run out nothing is skipped, and the row is
                    // padded with empty items.
                    if((i < maps.Count) && (!MomoMap.IsHavsMap(maps[i].ID)))
                    {
                        i++;
                        continue;
                    }
                    GameObject one = Instantiate(modeMaps) as GameObject;
                    one.SetActive(true);
                    one.transform.parent = oneGrid.transform;
                    one.transform.localScale = Vector3.one;
					// Slots sit at x = -280, -140, 0, 140 and 280.
					one.transform.localPosition = new Vector3(-280 + 140 * j, 0);
					UIMapItem mapItem = one.GetComponent<UIMapItem>();
					// Example: with 7 maps, all owned, row one takes maps 0 to 4. Row two takes
					// maps 5 and 6 plus three empty items for i = 7, 8 and 9.
					if(i < maps.Count)
                    {
						mapItem.fcCreat(maps[i]);
                    }
					else
                    {
						mapItem.fcCreat(null);
                    }
                    j++;
                    i++;
				}
			}
            gridMaps.Reposition();
		}
    }
}
