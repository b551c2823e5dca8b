/*
 * A series tab used by both UIMap and UIMapShow. Every live tab subscribes to the static
 * OnSeletedCallBack. Clicking a tab tells both views to switch series, then broadcasts its id so
 * each tab restyles itself as selected or unselected.
 */
using UnityEngine;

namespace UI
{
    public class UIMapSeriesItem : MonoManager
    {
        private static UICallBack OnSeletedCallBack;
        public UISprite background;
        public UILabel names;
        private string id;
        private const string SELETE_BACKGROUND = "Atlas004_049";
        private const string NOSELETE_BACKGROUND = "Atlas004_046";
        private static Color SELECT_COLOR = new Color(147.0f / 255.0f, 45.0f / 255.0f, 28.0f / 255.0f);
        public void Init(string _id, string _name)
        {
            id = _id;
            names.text = _name;
        }
        /// <summary>
        /// Used for the tab that starts out selected, since the broadcast only happens on a click.
        /// </summary>
        public void InitFrist(string _id, string _name)
        {
            Init(_id, _name);
            background.spriteName = SELETE_BACKGROUND;
            names.effectStyle = UILabel.Effect.None;
            names.color = SELECT_COLOR;
        }
        public void OnMapSeleted()
        {
            UIMap.SOnChangeSeries(id);
            // Both views are told; the forwarder of whichever view is not open returns without
            // acting.
            UIMapShow.SOnChangeSeries(id);
            if (OnSeletedCallBack != null)
            {
                OnSeletedCallBack(id);
            }
        }
        protected override void fcStart()
        {
            base.fcStart();
            // Subscribed in fcStart and removed in fcOnDestroy, so destroyed tabs drop out of the
            // static delegate.
            OnSeletedCallBack += OnSeletedAndCheckIsSelf;
        }
        protected override void fcOnDestroy()
        {
            OnSeletedCallBack -= OnSeletedAndCheckIsSelf;
            base.fcOnDestroy();
        }
        void OnSeletedAndCheckIsSelf(object[] _os)
        {
            // The broadcast carries the clicked tab's id as its only argument.
            string t = _os[0].ToString();
            if (id.Equals(t))
            {
                names.effectStyle = UILabel.Effect.None;
                names.color = SELECT_COLOR;
            }
            else
            {
                names.effectStyle = UILabel.Effect.Shadow;
                names.color = Color.white;
            }
            background.spriteName = id.Equals(t) ? SELETE_BACKGROUND : NOSELETE_BACKGROUND;
        }
    }
}
