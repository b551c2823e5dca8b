/*
 * Wraps an achievement for the scroll lists and copies its id into IDData. IDScroll is not set
 * here.
 */
using UnityEngine;
using LorvaTo.Client;

namespace UI
{
    public class UIAchieveItemData : IUIScrollItemData
    {
        #region SET_VALUE
        public MomoAchieve packageData;
        #endregion

        public UIAchieveItemData(MomoAchieve _data)
        {
            packageData = _data;
            IDData = _data.id;
        }

        #region IUIScrollItemData
        public int IDScroll
        {
            get;
            set;
        }

        public string IDData
        {
            get;
            set;
        }
        #endregion
    }
}
