/*
 * Shows one help row: it sets the icon sprite by name, passes 60 to the widget enlarge helper, and
 * fills the name and description labels.
 */
using UnityEngine;

using LorvaTo.Ragerun;

namespace UI
{
    public class UIHelpItem : MonoBehaviour
    {
        [SerializeField]
        private UISprite icon;
        [SerializeField]
        private UILabel names;
        [SerializeField]
        private UILabel des;

        public void OnSetItem(string _icon, string _name, string _des)
        {
            icon.spriteName = _icon;
            UIUtilities.EnlargeUIWidgetIn(icon, 60);
            names.text = _name;
            des.text = _des;
        }



    }
}
