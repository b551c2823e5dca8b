using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Client.Chat;

namespace UI
{
    /// <summary>
    /// 头部操作选项卡.
    /// </summary>
    public class UIChatHead : MonoManager
    {
        public UIEventTrigger triggerInfo;
        public UIEventTrigger triggerFriend;

        /// <summary>
        /// Ons the init.
        /// </summary>
        /// <param name="_item">Item.</param>
        /// <param name="_pos">Position.</param>
        public void OnInit(UIChatItem _item, Transform _pos)
        {
            if (_item == null)
            {
                return;
            }

            if (_pos)
            {
                pTransform.position = _pos.position;
            }

            this.fcSetActive(true);
            this.triggerInfo.onClick.Clear();
            this.triggerInfo.onClick.Add(new EventDelegate(_item, "OnSeeInfomation"));

            this.triggerFriend.onClick.Clear();
            this.triggerFriend.onClick.Add(new EventDelegate(_item, "OnAddFriend"));
        }

        public void OnClose()
        {
            this.fcSetActive(false);
        }
    }
}
