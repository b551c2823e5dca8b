using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
    /// <summary>
    /// 简易聊天管理器.
    /// </summary>
    public class UIChatFast : MonoManager
    {
        
        /// <summary>
        /// 表情文字队列.
        /// </summary>
        [SerializeField]
        UIGrid grid = null;

        /// <summary>
        /// 表情模型.
        /// </summary>
        [SerializeField]
        GameObject symbolMode = null;

        private bool isAlreadyInit = false;

        public void OnOpenOpreat()
        {
            fcSetActive(true);
        }

        public void OnCloseOpreat()
        {
            fcSetActive(false);
        }

        /// <summary>
        /// Ons the init.
        /// </summary>
        /// <param name="_fast">FastWord OR FastEmoj.</param>
        public void OnInit(string _fast)
        {
            if (isAlreadyInit)
            {
                return;
            }
            isAlreadyInit = true;

            UIScrollView scroller = grid.gameObject.GetComponent<UIScrollView>();

            string[] strs = ResourceLoader.LoadConfigByListString(_fast);
            for (int i = 0; i < strs.Length; i++)
            {
                GameObject go = Instantiate(symbolMode) as GameObject;
                go.SetActive(true);
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;

                UIChatItemFast fast = go.GetComponent<UIChatItemFast>();
                fast.Init(strs[i], scroller, new UICallBack(OnSendSymbolMessage));
            }

            grid.Reposition();
        }

        private void OnSendSymbolMessage(params object[] _os)
        {
            if (_os == null || _os.Length == 0)
            {
                return;
            }

            OnCloseOpreat();
            string messageSend = _os[0].ToString();
            UIChat.SSendMessage(messageSend);
        }
    }
}
