/*
 * Holds the shared state of the friend-application screen; the static instance lets row items
 * reach it through SOnItemOpreat, which does nothing while no screen exists.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;


namespace UI
{
    public partial class UIApplyFriend : UIViewController
    {
        #region 变量
        static UIApplyFriend instance;

        public UIScrollList scroll;
        public GameObject select;
        static Color SELECT_COLOR = new Color(147.0f / 255, 45.0f / 255, 28.0f / 255);
        public UIInput inputName;

        public UILabel[] listSelect;
        #endregion

        #region 方法
        public static void SOnItemOpreat(UIApplyFriendItem _fitem, int _count)
        {
            if (instance == null)
            {
                return;
            }
            instance.OnItemOpreat(_fitem, _count);
        }
        #endregion

        #region 事件

        /// <summary>
        /// Handler given to the top bar's return button; it pops this view controller.
        /// </summary>
        void ReturnLast()
        {
            UIManager.SPopViewController();
        }
        #endregion
    }
}
