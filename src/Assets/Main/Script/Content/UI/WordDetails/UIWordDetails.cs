/*
 * Shows a text panel: OnOpen activates it and sets the label to the given string, and OnClose only
 * hides it, so the text stays until the next OnOpen.
 */
using UnityEngine;

namespace UI
{
    public class UIWordDetails : MonoManager
    {
        [SerializeField]
        private UILabel content;

        public void OnOpen(string _content)
        {
            this.fcSetActive(true);
            this.content.text = _content;
        }

        public void OnClose()
        {
            this.fcSetActive(false);
        }
    }
}
