/*
 * A map gallery view with purchasing, built from series tabs and rows of five map items that
 * include maps not yet owned. Selecting an item through the static SOnSeleteMap makes it current.
 * ShowCurrentMap then shows what is needed to unlock it: a VIP level, a prerequisite map, a price,
 * a medal, or a closed notice. Buying goes through a confirm dialog to MomoMap.OnMomoBuyMap, and
 * on success both the panel and the item are refreshed.
 */
using UnityEngine;
using LorvaTo.Client;
using System.Collections.Generic;
using LorvaTo.Server.Configs;
using LorvaTo.Ragerun;

namespace UI
{
    public class UIMapShow : UIViewController
    {
        private static Color SELECT_COLOR = new Color(147.0f / 255.0f, 45.0f / 255.0f, 28.0f / 255.0f);
        private static UIMapShow instance;
        public UIGrid gridMaps;
        public UIGrid gridSeries;

        public GameObject must;
        public UILabel mustMap;

        public GameObject unlockBuy;
        public UILabel unlockBuyNumber;
        public UISprite unlockBuyType;

        public GameObject unlockTitle;
        public UISprite unlockTitleIcon;
        public UILabel unlockTitleContent;


        public GameObject modeMaps;
        public GameObject modeSeries;
        UIMapShowItem current;

        
        Vector3 baseListLocalPos;

        public UIMapShow()
        {
        }
        /// <summary>
        /// Static and separate from UIMap's own series field, so each view remembers its own choice
        /// across openings.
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
        public static void SOnSeleteMap(UIMapShowItem _map)
        {
            if (instance == null)
            {
                return;
            }
            instance.OnSeleteMap(_map);
        }
        public void ReturnLast()
        {
            UIManager.SPopViewController();
        }
        public void OnChangeSeries(string _series)
        {
			// A series change clears the selection, so the unlock panels hide.
			current = null;
            series = _series;
			CreatChild();
            ShowCurrentMap();
        }
        public void OnSeleteMap(UIMapShowItem _map)
        {
            current = _map;
            ShowCurrentMap();
        }
        public void OnBuyMap()
        {
            // The confirmation text takes the selected map's UCData as the price and DN as the
            // name.
            string t = string.Format(GUIMessages.DialogBuyItemConfirmationFormat, current.data.UCData, current.data.DN, string.Empty);
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,
            t, SureBuyOneMap);
        }
        protected override void StartWhenAllReady()
        {
            CreatSeries();
			CreatChild();
        }
        protected override void fcOnEnable()
        {
            base.fcOnEnable();
            // Each time the view is enabled, the top bar's return button is shown and wired to
            // ReturnLast.
            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
        }
        protected override void fcStart()
        {
            base.fcStart();
            baseListLocalPos = gridMaps.transform.localPosition;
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
            // Unlike UIMap, every series gets a tab here.
            foreach (KeyValuePair<string, string> kvp in s)
            {
                GameObject oneSerie = Instantiate(modeSeries) as GameObject;
                oneSerie.SetActive(true);
                oneSerie.transform.parent = gridSeries.transform;
                oneSerie.transform.localScale = Vector3.one;
                UIMapSeriesItem mapSerieItem = oneSerie.GetComponent<UIMapSeriesItem>();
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
            UIPanel t = gridMaps.gameObject.GetComponent<UIPanel>();
            t.RePosition();
            List<MomoMapData> maps = Config.Maps.GetMaps(series);
            // There is no ownership filter here, and the inner loop always fills five slots. The
            // last row is therefore padded with empty items: 12 maps give three rows with three
            // empty cells.
            for (int i = 0; i < maps.Count; )
			{
				GameObject oneGrid = new GameObject();
				oneGrid.transform.parent = gridMaps.transform;
				oneGrid.transform.localScale = Vector3.one;
                for (int j = 0; j < 5; j++, i++)
                {
                    GameObject one = Instantiate(modeMaps) as GameObject;
                    one.SetActive(true);
                    one.transform.parent = oneGrid.transform;
                    one.transform.localScale = Vector3.one;
                    one.transform.localPosition = new Vector3(-280 + 140 * j, 0);
                    UIMapShowItem mapItem = one.GetComponent<UIMapShowItem>();
                    if (i < maps.Count)
                    {
                        mapItem.fcCreat(maps[i]);
                    }
                    else
                    {
                        mapItem.fcCreat(null);
                    }
				}
			}
            gridMaps.Reposition();
		}
        void ShowCurrentMap()
        {
            // All three panels are hidden first, so each exit below leaves at most one of them
            // visible.
            must.SetActive(false);
            unlockBuy.SetActive(false);
            unlockTitle.SetActive(false);
            if (current == null)
            {
                return;
            }
            // Owned maps show no unlock information.
            if (MomoMap.IsHavsMap(current.data.ID))
                { return; }
            // A VIP requirement above the player's vipGrade takes priority over every other
            // condition. For example, RVIP "5" with vipGrade 3 shows the VIP title and stops here.
            // An unparsable RVIP is ignored and the checks continue.
            if (!string.IsNullOrEmpty(current.data.RVIP))
            {
                try
                {
                    int t = int.Parse(current.data.RVIP);
                    if (t> MomoClient.CurrentPlayer.vipGrade)
                    {
                        unlockTitle.SetActive(true);
                        unlockTitleContent.text = "解锁购买";
						unlockTitleIcon.LoadVIPIcon(t);
                        return;
                    }
                }
                catch { }
            }
            // A prerequisite map applies only if it exists in config and is not owned. It is
            // ignored when UC is 4, which shows its own closed notice.
            if (!string.IsNullOrEmpty(current.data.RMap) && current.data.UC != 4)
            {
                MomoMapData r = Config.Maps.GetMap(current.data.RMap);
                if (r != null && !MomoMap.IsHavsMap(current.data.RMap))
                {
                    must.SetActive(true);
                    mustMap.text = string.Format(GUIMessages.DialogUnlockMapsFirstFormat, r.DN);
                    return;
                }
            }
            // UC picks the unlock type. Values 1 and 2 are purchases, with the currency icon from
            // MomoMap.GetMapBuyString and UCData as the price. Value 3 shows a medal icon from
            // UCData and 4 shows the closed notice; other values show nothing.
            switch (current.data.UC)
            {
                case 1:
                case 2:
                    
                    unlockBuy.SetActive(true);
                    unlockBuyType.LoadIcon(MomoMap.GetMapBuyString(current.data.UC),false);
                    unlockBuyNumber.text = current.data.UCData.ToString();
                    break;
                case 3:
                    unlockTitle.SetActive(true);
                    unlockTitleContent.text = "地图解锁";
                    unlockTitleIcon.LoadMedalIcon(current.data.UCData);
                    break;
                case 4:
                    must.SetActive(true);
                    mustMap.text = GUIMessages.NounMapClose;
                    break;
                default:
                    break;
            }
        }
        void SureBuyOneMap(DialogWindow.ButtonType _bt)
        {
            // The loading overlay stays up until OnBuyOneMapEnd closes it.
            UILoading.Open();
            MomoMap.OnMomoBuyMap(current.data.ID, OnBuyOneMapEnd);
        }
        void OnBuyOneMapEnd(MomoRequestResult result)
        {
            UILoading.Close();
            // A null result goes to SShowSimpleRequestResult just like a failed one.
            if (result == null || result.IsSuccessful == false)
            {
                DialogWindow.SShowSimpleRequestResult(result);
            }
            else
            {
				// ShowCurrentMap runs again so the now-owned map hides the unlock panels.
				// fcCreat() reloads the item from config so its lock updates.
				ShowCurrentMap();
				current.fcCreat();
            }
        }
    }
}
