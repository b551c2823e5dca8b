/*
 * Pops up a purchase-success panel. Open plays a sound, restarts the tween from its beginning,
 * loads the character texture named by the argument into the icon at pixel-perfect size and shows
 * the root; Close hides the root.
 */
using UnityEngine;
using LorvaTo.Ragerun;

namespace UI
{
    public class UICharacterBuyWindow : MonoBehaviour
    {
        [SerializeField]
        private UITweener tween;
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private UITexture icon;

        public void Open(string _icon)
        {
            GlobalAudioPlay.PlayAudio("ui_buysuccess");
            tween.ResetToBeginning();
            tween.PlayForward();
            icon.mainTexture = ResourceLoader.LoadCharacterTexture(_icon);
            icon.MakePixelPerfect();
            root.SetActive(true);
        }

        public void Close()
        {
            root.SetActive(false);
        }
  
    }
}
