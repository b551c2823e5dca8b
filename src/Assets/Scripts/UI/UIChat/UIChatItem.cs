using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Client.Chat;
using LorvaTo.Ragerun;

namespace UI
{
    /// <summary>
    /// 聊天框中的item.
    /// </summary>
    public class UIChatItem : UIScrollItem
    {
        /// <summary>
        /// 共用坐标组.
        /// </summary>
        [SerializeField]
        private Transform root = null;

        /// <summary>
        /// 聊天名称.
        /// </summary>
        [SerializeField]
        private UILabel types = null;

        /// <summary>
        /// 官方身份标识.
        /// </summary>
        [SerializeField]
        private GameObject officical = null;

        /// <summary>
        /// 玩家等级 标识.
        /// </summary>
        [SerializeField]
        private UISprite vipNum = null;

        /// <summary>
        /// The vip root.
        /// </summary>
        [SerializeField]
        private GameObject vipRoot = null;

        /// <summary>
        /// 发送者名字.
        /// </summary>
        [SerializeField]
        private UILabel fromName = null;

        /// <summary>
        /// 发送或接受的文字列表.
        /// </summary>
        [SerializeField]
        private UILabel chatWord = null;

        /// <summary>
        /// 如果是表情的话,就是这里.
        /// </summary>
        [SerializeField]
        private UISprite chatSymbol = null;

        /// <summary>
        /// VIP 位置刻.
        /// </summary>
        [SerializeField]
        private UIAnchor vipAnchor = null;

        /// <summary>
        /// 官方 位置刻.
        /// </summary>
        [SerializeField]
        private UIAnchor offAnchor = null;

        /// <summary>
        /// 玩家名字 位置刻.
        /// </summary>
        [SerializeField]
        private UIAnchor nameAnchor = null;

        /// <summary>
        /// 文字内容 位置刻.
        /// </summary>
        [SerializeField]
        private UIAnchor wordAnchor = null;

        /// <summary>
        /// 表情 位置刻.
        /// </summary>
        [SerializeField]
        private UIAnchor symbolAnchor = null;

        /// <summary>
        /// 碰撞框的上下位置刻.
        /// </summary>
        [SerializeField]
        private UIAnchor topPoint = null;
        [SerializeField]
        private UIAnchor bottomPoint = null;

        /// <summary>
        /// The box collider.
        /// </summary>
        private BoxCollider boxCollider = null;

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public UIChatItemData data
        {
            get
            {
                return (UIChatItemData)this.itemData;
            }
        }

        /// <summary>
        /// On the head clicked.
        /// </summary>
        public void OnHeadChicked()
        {
            if (MomoClient.CurrentPlayer.Id.Equals(data.packageData.From))
            {
                return;
            }

            switch (data.packageData.Type)
            {
                case MomoChatMessageType.World:
                case MomoChatMessageType.Private:
                case MomoChatMessageType.BroadCast:
                    break;
                default:
                    return;
            }

            UIChat.SOpenHeadOpreat(this, chatWord.transform);
        }

        /// <summary>
        /// 查看玩家信息. 通过代理调用查看其他人信息中得函数.
        /// 在 UIChatHead 中定义.
        /// </summary>
        public void OnSeeInfomation()
        {
            UIPlayerInfo.SSetMomoPlayerInfo(data.packageData.From);
            UIManager.SPushViewController("UIPPlayerInfo", true);
            UIChat.SForcedClose();
        }

        /// <summary>
        /// 申请对方 为好友.
        /// 在 UIChatHead 中定义.
        /// </summary>
        public void OnAddFriend()
        {
            MomoCommunication.OnApplyFriend(data.packageData.FromName, data.packageData.FromAvatar);
        }

        protected override void fcSetItem()
        {
            if (boxCollider == null)
            {
                boxCollider = this.pGameObject.GetComponent<BoxCollider>();
            }

            this.pGameObject.name = data.IDScroll.ToString();
            this.SetWordType();
            this.SetPosition();
        }

        /// <summary>
        /// Gets the box collider offset.
        /// </summary>
        /// <returns>The box collider offset.</returns>
        public override Vector3 SelfColliderOffset()
        {
            float boxlux = boxCollider.center.y;
            return new Vector3(0, boxlux, 0);
        }

        /// <summary>
        /// Gets the size of the fcItem self.
        /// </summary>
        /// <returns>The fcItem self size.</returns>
        public override Vector3 fcItemSelfSize()
        {
            float boxlux = boxCollider.size.y;
            return new Vector3(0, -(boxlux - 10.0F), 0);
        }

        /// <summary>
        /// Sets the type of the word.
        /// </summary>
        private void SetWordType()
        {
            this.types.text = data.packageData.TypeName;

            string color = "[003b68]";

            if (data.packageData.IsTorrovel)
            {
                this.vipRoot.SetActive(false);
                this.officical.SetActive(true);
                color = "[ff5400]";
                this.nameAnchor.gameObject.transform.localPosition = new Vector3(-238, this.nameAnchor.gameObject.transform.localPosition.y, 0);
            }
            else
            {
                this.officical.SetActive(false);
                if (data.packageData.VIPGrade > 0)
                {
                    this.vipRoot.SetActive(true);
                    this.vipNum.spriteName = MomoUtility.GetVIPSpriteName(data.packageData.VIPGrade);
                    this.vipNum.MakePixelPerfect();
                    this.nameAnchor.gameObject.transform.localPosition = new Vector3(-200, this.nameAnchor.gameObject.transform.localPosition.y, 0);
                }
                else
                {
                    this.vipRoot.SetActive(false);
                    this.nameAnchor.gameObject.transform.localPosition = new Vector3(-274, this.nameAnchor.gameObject.transform.localPosition.y, 0);
                }
            }


            if (data.packageData.Type == MomoChatMessageType.System)
            {
                color = "[ff0000]";
            }

            if (data.packageData.Type == MomoChatMessageType.BroadCast)
            {
                color = "[ff8400]";
            }

            if (!string.IsNullOrEmpty(data.packageData.FromName))
            {
                this.fromName.text = MomoUtility.GetPlayerChatName(color, data.packageData.FromName, data.packageData.Type != MomoChatMessageType.Room);
            }
            else
            {
                this.fromName.text = string.Empty;
            }

            BoxCollider bc = fromName.GetComponent<BoxCollider>();
            if (bc)
            {
                bc.size = new Vector3(fromName.width, fromName.height, 0);
                bc.center = new Vector3(bc.size.x * 0.5f, bc.size.y * 0.5f, 0);
            }

            string text = data.packageData.GetMessageContent(color + "{0}[-]");
            string textSymbol = MomoCommunication.GetIfSymbol(text);

            if (!string.IsNullOrEmpty(textSymbol))
            {
                this.chatWord.gameObject.SetActive(false);
                this.chatSymbol.gameObject.SetActive(true);
                MomoCommunication.SetChatSymbol(textSymbol, chatSymbol);
                UIUtilities.EnlargeUIWidgetIn(chatSymbol, 50);
            }
            else
            {
                this.chatWord.gameObject.SetActive(true);
                this.chatSymbol.gameObject.SetActive(false);
                this.chatWord.text = text;
            }

            wordAnchor.Working();
            symbolAnchor.Working();
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        private void SetPosition()
        {
            this.topPoint.Working();
            this.bottomPoint.Working();
            this.topPoint.Working();
            this.bottomPoint.Working();
            float topLux, bottomLux;
            Vector3 mCenter;

            topLux = this.topPoint.transform.localPosition.y;
            bottomLux = this.bottomPoint.transform.localPosition.y;
            mCenter = (this.topPoint.transform.localPosition + this.bottomPoint.transform.localPosition) * 0.5F;
            mCenter.x = 0;
            mCenter.z = 0;
            boxCollider.size = new Vector3(750.0F, Mathf.Abs(topLux - bottomLux) + 10.0F, 1.0F);
            boxCollider.center = mCenter;
        }
    }
}
