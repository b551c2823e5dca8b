/*
 * One cell of the map picker grid. fcCreat fills the icon and name from a MomoMapData, or hides
 * the root for an empty padding cell. When the map has an activity, it adds one badge per entry
 * from MomoMap.GetActivity. Clicking a filled cell reports its map id to UIMap.
 */
using UnityEngine;
using LorvaTo.Client;

namespace UI
{
    public class UIMapItem : MonoManager
    {
        private const string MAP_ACTIVITY_FORMAT = "Atlas006_99{0}";
        private const string BLUE_NAME_BACKGROUND = "Atlas006_020";
        private const string RED_NAME_BACKGROUND  = "Atlas006_021";
        public GameObject root;
        public UISprite mapIcon;
        public UILabel mapName;
        public GameObject activity;
        public GameObject activityMode;
        public UILabel activityName;
        public UISprite activityNameBackground;
		public UIGrid grid;
        MomoMapData data;

        public void fcCreat(MomoMapData _data)
        {
            data = _data;
			if (data == null)
			{
				root.SetActive(false);
				return;
			}
            data = _data;
            gameObject.name = data.DN;
            mapIcon.spriteName = data.ID;
            mapName.text = data.DN;
			MomoMap momomap = MomoMap.GetMomoMap(data.ID);
            if (momomap != null && momomap.IsActivites())
            {
                activity.SetActive(true);
                activityName.text = momomap.activitesName;
				// Each activity entry becomes a sprite named through the format, so entry "3"
				// gives "Atlas006_993".
				string[] aas = momomap.GetActivity();
				for (int i = 0 ; i < aas.Length ; i++)
				{
					GameObject one = Instantiate(activityMode) as GameObject;
					one.SetActive(true);
					one.transform.parent = grid.transform;
					one.transform.localScale = Vector3.one;
					UISprite a = one.GetComponent<UISprite>();
					a.depth = 20;
					a.spriteName = string.Format(MAP_ACTIVITY_FORMAT, aas[i]);
					a.MakePixelPerfect();
                    // The name background is blue when the activity name equals this fixed text
                    // and red otherwise. It is set once per badge, with the same result each time.
                    if (momomap.activitesName.Equals("本周免费"))
                    {
                       activityNameBackground.spriteName = BLUE_NAME_BACKGROUND;
                    }
                    else
                    {
                       activityNameBackground.spriteName = RED_NAME_BACKGROUND;
                    }
				}
                grid.Reposition();
            }
        }
        public void OnSeleted()
        {
            // Padding cells have no data and ignore clicks.
            if (data == null)
            {
                return;
            }
            UIMap.SOnMapButtonClicked(data.ID);
        }
    }
}
