/*
 * Fills one row of the new-achievement popup from an achievement id. An unknown id destroys the
 * row. Otherwise the icon is set according to the department type, and the description is shown.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
    public class UIAchieveGetNewItem : MonoManager
    {
        #region SETIN_UNITY
        [SerializeField]
        private UISprite icon;
        [SerializeField]
        private UILabel content;
        #endregion

        public void OnSetItem(string _achieve)
        {
            MomoAchieve data = MomoAchieve.GetAchieveById(_achieve);
            if (data == null)
            {
                // With no data, the row removes its own object.
                Destroy(pGameObject);
                return;
            }
            switch (data.dpType)
            {
                // Accumulation icons are loaded through LoadIcon; other types use the icon as a
                // sprite name, enlarged to fit 60.
                case MomoAchieve.eDepartType.Accumulation:
                    UIUtilities.LoadIcon(icon, data.icon);
                    break;
                default:
                    {
                        icon.spriteName = data.icon;
                        UIUtilities.EnlargeUIWidgetIn(icon, 60);
                    }
                    break;
            }
            content.text = data.des;
        }
    }
}
