using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LorvaTo.Client;
using LorvaTo.Client.Chat;
using LorvaTo.Ragerun;

namespace UI
{
    /// <summary>
    /// 消息框.
    /// </summary>
    public class UIChat : UIViewController
    {
        /// <summary>
        /// 新消息的最大数量.
        /// </summary>
        private const int MaxNewMessageCount = 99;

        /// <summary>
        /// 聊天频道.
        /// </summary>
        private enum eChatChannel
        {
            /// <summary>
            /// 全部.
            /// </summary>
            All,

            /// <summary>
            /// 大厅.
            /// </summary>
            World,

            /// <summary>
            /// 房间.
            /// </summary>
            Room,
        }

        /// <summary>
        /// 静态实例.
        /// </summary>
        private static UIChat instance = null;

        /// <summary>
        /// 头部的选项.
        /// </summary>
        [SerializeField]
        private UIChatHead headOpreat = null;

        /// <summary>
        /// 红点,代表有新的大厅消息.
        /// </summary>
        [SerializeField]
        private GameObject redPoint = null;

        /// <summary>
        /// 聊天打开时启用的碰撞框.
        /// </summary>
        [SerializeField]
        private BoxCollider bc = null;

        /// <summary>
        /// 操作按钮的碰撞体.
        /// </summary>
        [SerializeField]
        private BoxCollider opreatbc = null;

        /// <summary>
        /// 出现动画.
        /// </summary>
        [SerializeField]
        private UITweener move = null;

        /// <summary>
        /// 左上角那个刻度.
        /// </summary>
        [SerializeField]
        private UIAnchor left = null;

        /// <summary>
        /// 选频道.
        /// </summary>
        [SerializeField]
        private UISelectChannel selecte = null;

        /// <summary>
        /// 输入框.
        /// </summary>
        [SerializeField]
        private UIInput input = null;

        /// <summary>
        /// 用快速对话包.
        /// </summary>
        [SerializeField]
        private UIChatFast fastWord = null;

        /// <summary>
        /// 用快速表情包.
        /// </summary>
        [SerializeField]
        private UIChatFast fastSymbol = null;

        /// <summary>
        /// 喇叭.
        /// </summary>
        [SerializeField]
        private UIChatHorn horn = null;

        /// <summary>
        /// 用滚动链接.
        /// </summary>
        [SerializeField]
        private UIScrollList[] scrolls = null;

        /// <summary>
        /// 每个有新消息的数字提醒.
        /// </summary>
        [SerializeField]
        private UILabel[] newCount = null;

        /// <summary>
        /// 每个链表的数组.
        /// </summary>
        private GameObject[] lists;
        private int[] newChatCount = new int[3]; // No-newing

        /// <summary>
        /// 是否已经打开聊天. 只有聊天已经打开的时候才有关闭一说.
        /// </summary>
        private bool isOpenedChat = false;

        /// <summary>
        /// 是否已经打开了快速对话.
        /// </summary>
        private bool isOpenedFastWord = false;

        /// <summary>
        /// 是否已经打开了快速表情.
        /// </summary>
        private bool isOpenedFastSymbol = false;

        /// <summary>
        /// 当前选择的频道.
        /// </summary>
        private eChatChannel currentSelecte = eChatChannel.World;

        /// <summary>
        /// 开始滚动到顶部.
        /// </summary>
        private bool isOnFastToTop = false;
        private int lastNewMessageCount = 0;
        private string lastNewMessageCountText;
        private StringBuilder builder = new StringBuilder(); // No-newing

        /// <summary>
        /// 发送催促房主的消息.
        /// </summary>
        public static void SSendRoomMasterMessge() { if (instance == null) return; instance.SendRoomMasterMessge(); }

        /// <summary>
        /// 强制关闭聊天内容.
        /// </summary>
        public static void SForcedClose() { if (instance == null) return; instance.OnForcedCloseChat(); }

        /// <summary>
        /// 静态方法发送消息. 其他地方也可以发送消息.
        /// </summary>
        public static void SSendMessage(string _mess) { if (instance == null) return; instance.OnSendMessages(_mess); }

        /// <summary>
        /// 打开头部选项. 
        /// 比较怪的写法.
        /// </summary>
        /// <param name="_item">Item.</param>
        /// <param name="_pos">Position.</param>
        public static void SOpenHeadOpreat(UIChatItem _item, Transform _pos) { if (instance == null) return; instance.OpenHeadOpreat(_item, _pos); }

        /// <summary>
        /// Gets a value indicating whether this <see cref="UI.UIChat"/> has new message.
        /// </summary>
        /// <value>
        ///     <c>true</c> if has new message; otherwise, <c>false</c>.
        /// </value>
        private bool hasNewMessage {
            get {
                int i = 0;
                for (int n = 0; n < newChatCount.Length; n++) {
                    i += newChatCount[n];
                }

                return i != 0;
            }
        }

        public void OpenHeadOpreat(UIChatItem _item, Transform _pos)
        {
            headOpreat.OnInit(_item, _pos);
        }

        /// <summary>
        /// Send the room master urge message.
        /// </summary>
        public void SendRoomMasterMessge()
        {
            if (NetworkUtils.HasJoinedRoom)
            {
                Global.CurrentRoom.SendChatMessage(GUIMessages.DialogRoomMasterUrge);
            }
        }

        protected override void fcAwake()
        {
            base.fcAwake();
            redPoint.SetActive(false);
        }

        public void OnOpenChat()
        {
            if (isOpenedChat)
            {
                this.move.PlayReverse();
                this.OnClose();
                this.opreatbc.center = new Vector3(30, 0, 0);
                this.opreatbc.size = new Vector3(60, 150, 1);
            }
            else
            {
                if (NetworkUtils.HasJoinedRoom)
                {
                    selecte.OnSelectedCount(2);
                }
                else
                {
                    selecte.OnSelectedCount(1);
                }

                redPoint.SetActive(false);
                this.move.PlayForward();
                this.OnOpen();
                this.opreatbc.center = new Vector3(500, 0, 0);
                this.opreatbc.size = new Vector3(1000, 1000, 1);
            }

            this.isOpenedChat = !isOpenedChat;
            bc.enabled = this.isOpenedChat;
        }

        public void OnForcedCloseChat()
        {
            this.isOpenedChat = true;
            this.OnOpenChat();
        }

        public void OnOpenHorn()
        {
            horn.Open();
        }

        public void OnOpenFastWord()
        {
            if (this.isOpenedFastWord)
            {
                fastWord.OnCloseOpreat();
            }
            else
            {
                fastWord.OnOpenOpreat();
                this.fastSymbol.OnCloseOpreat();
                this.isOpenedFastSymbol = false;
            }

            this.isOpenedFastWord = !isOpenedFastWord;
        }

        public void OnOpenFastSymbol()
        {
            if (this.isOpenedFastSymbol)
            {
                fastSymbol.OnCloseOpreat();
            }
            else
            {
                fastSymbol.OnOpenOpreat();
                this.fastWord.OnCloseOpreat();
                this.isOpenedFastWord = false;
            }

            this.isOpenedFastSymbol = !this.isOpenedFastSymbol;
        }

        public void OnSendMessage()
        {
            if (string.IsNullOrEmpty(this.input.value))
            {
                return;
            }

            this.OnSendMessages(this.input.value);
            this.input.value = string.Empty;
        }

        public void OnSendMessages(string _s)
        {
            _s = _s.Trim();
            if (string.IsNullOrEmpty(_s))
            {
                return;
            }

            string error = string.Empty;
            switch (this.currentSelecte)
            {
                case eChatChannel.All:
                case eChatChannel.World:
                    error = MomoCommunication.SendWorldMessage(_s);
                    if (!string.IsNullOrEmpty(error))
                    {
                        DialogWindow.SShowSimpleDialog(error);
                    }
                    break;
                case eChatChannel.Room:
                    if (NetworkUtils.HasJoinedRoom)
                    {
                        Global.CurrentRoom.SendChatMessage(_s);
                    }
                    break;
            }

            this.isOpenedFastWord = false;
            this.isOpenedFastSymbol = false;
        }

        public void OnNewMessageClicked()
        {
            this.isOnFastToTop = true;
        }

        protected override void StartWhenAllReady()
        {
            UIChat.instance = this;
            this.lists = new GameObject[scrolls.Length];
            for (int i = 0; i < this.lists.Length; i++)
            {
                lists[i] = this.scrolls[i].pTransform.parent.gameObject;
            }

            InitSelecte();
            InitMove();
            StartCoroutine(InitTotal());
        }

        protected override void fcOnDestroy()
        {
            MomoCommunication.BreakRoomsLink();
            MomoCommunication.BreakWorldLink();
            base.fcOnDestroy();
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        private void Update()
        {
            if (this.isOnFastToTop)
            {
                StartFastToTop();
            }
        }

        private IEnumerator InitTotal()
        {
            yield return new WaitForSeconds(1);
            InitHallList();
            InitRoomList();
            fastWord.OnInit("ChatFastWord");
            fastSymbol.OnInit("ChatFastSymbol");

            this.InvokeRepeating("CheckNewCount", 1, 1);
        }

        private void InitMove()
        {
            left.Working();
            Vector3 between = move.transform.localPosition - left.transform.localPosition;
            Vector3 from = move.transform.localPosition;
            from.y = 0;
            move.SetFrom(from);
            from += between;
            from.y = 0;
            move.SetTo(from);
        }

        private void InitSelecte()
        {
            selecte.OnInit(new UICallBack(OnSelecteChannel));
        }

        private void InitAllChatList()
        {
            List<MomoChatMessage> worldMsgs = MomoCommunication.GetWorldMessagesAndLink(this.OnWorldMessageCome);
            worldMsgs.AddRange(MomoCommunication.GetRoomMessagesAndLink(this.OnRoomMessageCome));
            InitList(scrolls[0], worldMsgs);
        }

        private void InitHallList()
        {
            InitList(scrolls[1], MomoCommunication.GetWorldMessagesAndLink(this.OnWorldMessageCome));
        }

        private void InitRoomList()
        {
            InitList(scrolls[2], MomoCommunication.GetRoomMessagesAndLink(this.OnRoomMessageCome));
        }

        private void InitList(UIScrollList _sl, List<MomoChatMessage> _lms)
        {
            _sl.CleanOnDisabled(false);
            _sl.fcClean();
            List<IUIScrollItemData> datas = new List<IUIScrollItemData>();
            for (int i = 0; i < _lms.Count; i++)
            {
                UIChatItemData uiData = new UIChatItemData(_lms[i]);
                datas.Add(uiData);
            }

            _sl.fcSetListData(datas);
        }

        private void OnClose()
        {
            for (int i = 0; i < this.lists.Length; i++)
            {
                this.lists[i].SetActive(false);
            }
        }

        private void OnOpen()
        {
            int index = (int)currentSelecte;
            for (int i = 0; i < this.lists.Length; i++)
            {
                lists[i].SetActive(i == index);
            }

            scrolls[index].RefreshListByChat();
        }

        /// <summary>
        /// Starts the fast to top.
        /// </summary>
        private void StartFastToTop()
        {
            int index = (int)currentSelecte;
            if (scrolls[index].isChatTop)
            {
                isOnFastToTop = false;
            }
            else
            {
                scrolls[index].uiScrollView.Scroll(-3.0F);
            }
        }

        private void OnSelecteChannel(params object[] _os)
        {
            if (_os == null || _os.Length == 0)
            {
                return;
            }

            int index = (int)_os[0];
            for (int i = 0; i < this.scrolls.Length; i++)
            {
                if (i == index)
                {
                    this.lists[i].SetActive(true);
                    this.scrolls[i].fcSetListData();
                }
                else
                {
                    this.lists[i].SetActive(false);
                }
            }

            this.currentSelecte = (eChatChannel)index;
            this.ClearCache();
        }

        private void OnWorldMessageCome(MomoChatMessage _mess)
        {
            this.OnUpdateListData(1, _mess);
            if (!this.isOpenedChat)
            {
                redPoint.SetActive(true);
            }
        }

        private void OnRoomMessageCome(MomoChatMessage _mess)
        {
            MomoCommunication.SetRoomMessage(_mess);
            this.OnUpdateListData(2, _mess);
        }

        /// <summary>
        /// Raises the update list data event.
        /// </summary>
        /// <param name="_count">List index.</param>
        /// <param name="_mess">Message.</param>
        private void OnUpdateListData(int _count, MomoChatMessage _mess)
        {
            IUIScrollItemData itemData = new UIChatItemData(_mess);
            this.newChatCount[_count]++;
            this.CheckNewCount();

            this.scrolls[_count].fcUpdataOneDataInTop(itemData);
            this.scrolls[_count].RefreshListByChat();
        }

        private void CheckNewCount()
        {
            int index = (int)currentSelecte;
            if (scrolls[index].isChatTop || newChatCount[index] == 0)
            {
                newChatCount[index] = 0;
                newCount[index].gameObject.SetActive(false);
            }
            else
            {
                var newCount = this.newChatCount[index];
                if (newCount > MaxNewMessageCount)
                {
                    newCount = MaxNewMessageCount;
                }
                if (newCount != lastNewMessageCount)
                {
                    builder.Length = 0;
                    builder.Append(newCount).Append('+');
                    lastNewMessageCountText = builder.ToString();
                    lastNewMessageCount = newCount;
                }
                this.newCount[index].gameObject.SetActive(true);
                this.newCount[index].text = lastNewMessageCountText;
            }
        }

        private void ClearCache()
        {
            this.lastNewMessageCount = 0;
            this.lastNewMessageCountText = null;
        }
    }
}
