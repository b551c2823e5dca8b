/*
 * Popup shown after a purchase. It tweens in with the item's icon and an optional count label, and
 * its single button either closes it or, in buy-again mode, asks the shop to rebuy the last item
 * through UIShop.SBuyLastItem.
 */
namespace UI
{
    using UnityEngine;
    using LorvaTo.Ragerun;

    public class UIShopBuyWindow : MonoBehaviour
    {
        [SerializeField]
        private UITweener tween;

        [SerializeField]
        private GameObject root;
        [SerializeField]
        private UISprite icon;
        [SerializeField]
        private UILabel num;
        [SerializeField]
        private UILabel button;

        /// <summary>
        /// Set only through ToggleButton; UIShop sets it to false before each Open.
        /// </summary>
        private bool shouldBuyAgain = false;

        public void ToggleButton(bool buyAgain)
        {
            shouldBuyAgain = buyAgain;
            if (buyAgain)
            {
                button.text = "再买一次";
            }
            else
            {
                button.text = "确  定"; 
            }
        }

        public void ButtonClick()
        {
            if (shouldBuyAgain)
            {
                UIShop.SBuyLastItem();
            }
            else
            {
                Close();
            }
        }

        public void Open(string _icon, float _num)
        {
            GlobalAudioPlay.PlayAudio("ui_buysuccess");

            // Only this overload plays the purchase sound; the count is truncated, e.g. 2.7 shows
            // "x2", and zero or less hides the label.
            Open(_icon, _num > 0 ? ("x" + (int)_num) : null);
        }

        public void Open(string _icon, string text)
        {
            // Restarting from the beginning replays the entrance tween each time the popup opens.
            tween.ResetToBeginning();
            tween.PlayForward();
            UIUtilities.LoadIcon(icon, _icon);

            // A null or empty text hides the count label.
            num.enabled = !string.IsNullOrEmpty(text);
            num.text = text;
            root.SetActive(true);
        }

        public void Close()
        {
            root.SetActive(false);
        }
    }
}
