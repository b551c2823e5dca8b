using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Client.Chat;
using LorvaTo.Ragerun;

namespace UI
{
    /// <summary>
    /// 简易聊天队列基本单位.
    /// </summary>
    public class UIChatItemFast :MonoBehaviour
    {
        /// <summary>
        /// 文字部分.
        /// </summary>
        public UILabel word = null;

        /// <summary>
        /// 表情部分.
        /// </summary>
        public UISprite symbol = null;

        /// <summary>
        /// 文字背景和按钮碰撞.
        /// </summary>
        public UISprite background = null;

        /// <summary>
        /// 表情文字标识符, 用于发送.
        /// </summary>
        private string vs = null;

        /// <summary>
        /// 按钮背景碰撞.
        /// </summary>
        private BoxCollider collider = null;

        /// <summary>
        /// 滚动列表的表情大小.
        /// </summary>
        [SerializeField]
        private int symbolSize = 90;

        /// <summary>
        /// 最大文字宽度.
        /// </summary>
        [SerializeField]
        private int maxWordLength = 0;

        /// <summary>
        /// 文字超出宽度时显示的省略号.
        /// </summary>
        [SerializeField]
        private GameObject point = null;

        /// <summary>
        /// 回调指针, 发送.
        /// </summary>
        private UICallBack cb = null;

        /// <summary>
        /// Init the specified _value and _scroll.
        /// </summary>
        /// <param name="_value">Value.</param>
        /// <param name="_scroll">Scroll.</param>
        public void Init(string _value, UIScrollView _scroll, UICallBack _cb)
        {
            this.cb = _cb;
            UIDragScrollView dragScroll = gameObject.GetComponent<UIDragScrollView>();
            dragScroll.scrollView = _scroll;
            if (!collider)
            {
                collider = gameObject.GetComponent<BoxCollider>();
            }

            string textSymbol = MomoCommunication.GetIfSymbol(_value);

            if (string.IsNullOrEmpty(textSymbol))
            {
                word.pivot = UIWidget.Pivot.Center;
                word.overflowMethod = UILabel.Overflow.ResizeFreely;
                word.text = _value;

                if (this.word.width > this.maxWordLength)
                {
                    this.word.overflowMethod = UILabel.Overflow.ClampContent;
                    this.word.width = this.maxWordLength;
                    this.word.pivot = UIWidget.Pivot.Left;
                    this.word.width = this.maxWordLength - 20;
                    this.point.SetActive(true);
                }
                else
                {
                    this.point.gameObject.SetActive(false);
                }

                collider.size = new Vector3(background.width, background.height, 0);
                collider.center = new Vector3(0, -background.height * 0.5f, 0);
                word.gameObject.SetActive(true);
            }
            else
            {
                symbol.gameObject.SetActive(true);
                MomoCommunication.SetChatSymbol(textSymbol, symbol);
                UIUtilities.EnlargeUIWidgetIn(symbol, symbolSize);
                collider.size = new Vector3(symbolSize, symbolSize, 0);
                collider.center = new Vector3(symbolSize * 0.5F, -symbolSize * 0.5F, 0);
            }

            this.vs = _value;
        }

        public void OnItemClicked()
        {

            if (this.cb != null)
            {
                this.cb(this.vs);
            }
        }
    }
}
