/*
 * One VIP tile in the level strip: Init loads the level's icon and caption, and SetSelete hands
 * the selected state to MomoUtility.SetTextSelete for the caption.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
    public class UIVIPTop : MonoBehaviour
    {
        const string VIPTQ_FORMAT = "VIP{0}特权";
        [SerializeField]
        UILabel title;
        [SerializeField]
        UISprite icon;

        public void Init(MomoVIP _vip)
        {
            UIUtilities.LoadIcon(icon, _vip.icon);
            title.text = string.Format(VIPTQ_FORMAT, _vip.level);
        }

        public void SetSelete(bool _selete)
        {
            MomoUtility.SetTextSelete(title, _selete);
        }
    }
}
