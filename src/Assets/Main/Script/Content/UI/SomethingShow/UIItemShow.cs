/*
 * Shows a resource icon with a count: fcSetShow activates the object, appends the type's suffix to
 * _base for the sprite name and writes "x" plus the number. Example: _base "Icon_", Gold, 3 gives
 * sprite "Icon_Gold" and text "x3".
 */
using UnityEngine;

namespace UI
{
    public class UIItemShow : MonoManager
    {
        public UISprite uisIcon;
        public UILabel uilText;

        public void fcSetShow(int _num, string _base, eSpriteName _sn)
        {
            this.fcSetActive(true);
            string name = string.Empty;
            switch (_sn)
            {
                case eSpriteName.Gold:
                    name = "Gold";
                    break;
                case eSpriteName.Diamond:
                    name = "Diamond";
                    break;
                case eSpriteName.Physical:
                    name = "Physical";
                    break;
                case eSpriteName.Exp:
                    name = "Exp";
                    break;
                default:
                    // Any type other than the four listed destroys the object instead of showing
                    // it.
                    Destroy(this.pGameObject);
                    return;
            }
            this.uisIcon.spriteName = _base + name;
            this.uilText.text = "x" + _num;
        }
    }
}
