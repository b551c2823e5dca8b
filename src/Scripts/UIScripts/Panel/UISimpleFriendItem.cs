/*
 * Draws one row of the simple friend panel, whose single action depends on the friend's status:
 * invite when idle, recall when offline. fcSetItem picks which of the two buttons is shown.
 * OnOpreat performs the matching request and confirms it with a dialog. A status-change broadcast
 * for the same id updates the stored status and redraws the row.
 */
using System;
using UnityEngine;
using LorvaTo.Ragerun;

namespace UI
{
    public class UISimpleFriendItem : UIScrollItem
    {
        public UICommunicationData data { get { return (UICommunicationData)itemData; } }
        public GameObject opreatYQ;
        public GameObject opreatCB;
        public UISprite head;
        public UISprite statu;
        public UISprite medal;
        public UILabel names;
        public void OnOpreat()
        {
            // Statuses other than Outline and Idle do nothing, matching fcSetItem, which shows no
            // button for them.
            switch (data.packageData.peopleInfo.statu)
            {
                case LorvaTo.Client.MomoCommunication.eCommunicationPeopleStatu.Outline:
                    {           //好友不在线就召回
                        // The recall is sent with a null completion callback, so the confirmation
                        // dialog appears without waiting for any result.
                        LorvaTo.Client.MomoCommunication.OnCallBackFriend(data.packageData.id, null);
                        DialogWindow.SShowSimpleDialog("已向好友发送唤回消息~");
                        // Redrawing reruns OnCheckIfCanCallBackFriend, which decides whether the
                        // recall button stays visible after the request.
                        fcSetItem();
                        break;
                    }
                case LorvaTo.Client.MomoCommunication.eCommunicationPeopleStatu.Idle:
                    {           //好友处于空闲状态就邀请
                        LorvaTo.Client.MomoCommunication.SendOneInvitationGameSpecialMessage(data.packageData.id);
                        DialogWindow.SShowSimpleDialog("已向好友发送邀请信息~");
                        break;
                    }
            }
        }

        protected override void fcSetItem()
        {
            statu.spriteName = data.packageData.peopleInfo.statuName;
            statu.MakePixelPerfect();
            names.text = data.packageData.name;
            head.LoadIcon(data.packageData.head);
            medal.LoadMedalIcon(data.packageData.peopleInfo.grade);
            medal.MakePixelPerfect();
            // Both buttons are hidden before the switch, so a row whose status changed drops its
            // old button.
            opreatYQ.SetActive(false);
            opreatCB.SetActive(false);
            switch (data.packageData.peopleInfo.statu)
            {
                case LorvaTo.Client.MomoCommunication.eCommunicationPeopleStatu.Idle:
                    {           //好友处于空闲状态就邀请
                        opreatYQ.SetActive(true);
                        break;
                    }
                case LorvaTo.Client.MomoCommunication.eCommunicationPeopleStatu.Outline:
                    {           //好友不在线就召回
                        // An offline friend shows the recall button only when the check on
                        // peopleInfo.id allows it.
                        opreatCB.SetActive(LorvaTo.Client.MomoCommunication.OnCheckIfCanCallBackFriend(data.packageData.peopleInfo.id));
                        break;
                    }
            }
        }

        protected override void fcStart()
        {
            base.fcStart();
            // Paired with the removal in fcOnDestroy so the static event does not keep calling a
            // destroyed row.
            LorvaTo.Client.MomoCommunication.OnFriendStatuChanged += OnFriendStatuChanged;
        }
        protected override void fcOnDestroy()
        {
            LorvaTo.Client.MomoCommunication.OnFriendStatuChanged -= OnFriendStatuChanged;
            base.fcOnDestroy();
        }
        private void OnFriendStatuChanged(LorvaTo.Client.MomoCommunication.Communication _friend)
        {
            if (_friend == null) return;
            if (data == null)
                return;
            if (data.packageData == null)
                return;
            if (_friend.id.Equals(data.packageData.id))
            {
                // Only the status is copied into the stored Communication before the redraw.
                data.packageData.peopleInfo.statu = _friend.peopleInfo.statu;
                fcSetItem();
            }
        }
    }
}
