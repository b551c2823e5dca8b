/*
 * Fills the help screen once the view controller is ready: it shows the top bar's return button,
 * which pops this view, then clones the template row once per help entry from config into the grid
 * and repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;

using LorvaTo.Server.Configs;
using LorvaTo.Ragerun;

namespace UI
{
    public class UIHelp : UIViewController
    {
        [SerializeField]
        private GameObject mode;
        [SerializeField]
        private UIGrid grid;

        protected override void StartWhenAllReady()
        {
            // The delegate names ReturnLast as a string, so renaming that method breaks the return
            // button.
            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
            SetList();
        }

        private void SetList()
        {
            if (mode == null)
                return;
            List<string[]> _help = Config.Helps.GetAllHelpData();

            for (int i = 0; i < _help.Count; i++)
            {
                GameObject gobj = (GameObject)Instantiate(this.mode);
                gobj.SetActive(true);
                gobj.transform.parent = grid.transform;
                gobj.transform.localScale = Vector3.one;

                UIHelpItem _item = gobj.GetComponent<UIHelpItem>();
                // Each entry is read as icon, name and description at indices 0 to 2.
                _item.OnSetItem(_help[i][0], _help[i][1], _help[i][2]);
            }

            grid.Reposition();
        }

        private void ReturnLast()
        {
            UIManager.SPopViewController();
        }


    }
}
