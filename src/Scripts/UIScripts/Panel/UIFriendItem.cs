/*
 * Draws one row of the friends list for a friend, applicant or stranger, and routes its buttons to
 * static UIFriend and MomoCommunication calls. fcSetItem rebuilds every widget from the wrapped
 * Communication. It runs again when a status change for the same id arrives, and after a recall.
 * Selection is coordinated through the static onOneClick delegate: every live row subscribes to it
 * in fcStart, so a click on one row re-highlights all rows. The unread marker depends on both
 * packageData.isReaded and the row's own selected flag.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client.Chat;
using LorvaTo.Client;

namespace UI
{
    public class UIFriendItem : UIScrollItem
    {
        #region const
        const string BACKGROUND_SELETE = "Atlas004_038";
        const string BACKGROUND_NOSELETE = "Atlas004_037";
        const string STATUE_STRANGE = "Atlas004_045";
        const string OPREAT_NAME_FORMAT = "UIFriend_Sprite_Opreat{0}";
        #endregion

        #region opreat
        /// <summary>
        /// Shared by all rows: OnSelectItem invokes it with the clicked Communication, and each
        /// subscribed row's OnPlayerClicked compares ids to set or clear its own highlight.
        /// </summary>
        static UICallBack onOneClick = null;
        #endregion

        /// <summary>
        /// Explicit cast of the base itemData, so it throws if the row was given item data of
        /// another type.
        /// </summary>
        public UICommunicationData data { get { return (UICommunicationData)itemData; } }
        [SerializeField]
        private GameObject isReaded;
        public GameObject sure;    //同意好友申请
        public UISprite head;
        public UISprite medal;
        public UISprite statu;
        public UISprite background;
        public GameObject[] opreatShows;
        public GameObject opreatShowCancle;
        public GameObject opreatShowKonw;
        public UILabel names;
        public GameObject opreat;

        #region private
        /// <summary>
        /// Set only by a click whose id matches this row, and cleared on disable; while it is true
        /// the unread marker stays hidden even when a new message arrives.
        /// </summary>
        bool isSeleted = false;

        public void OnSelectItem()
        {
            // Because the row is marked read and selected before the marker is refreshed, the
            // marker is always hidden after a click.
            data.packageData.isReaded = true;
            isSeleted = true;
            isReaded.SetActive(!data.packageData.isReaded && !isSeleted);
            // Runs the handler of every row, this one included, so only rows whose id matches the
            // clicked friend show the selected background.
            if (onOneClick != null)
                onOneClick(data.packageData);
            UIFriend.SSetCurrentSelect(data);
        }
        //打开二级菜单
        public void OnOpenPlayerInfo()
        {
            UIFriend.SOnOpenFriendOpreat(data, new Vector3(medal.transform.position.x, head.transform.position.y, 0));
        }
        //好友开跳
        public void OnOpreat()
        {
            // Priority order: a pending application is handled first (SApplyOpreat with 0, while
            // SureAgreeApply passes 1), a non-friend gets a friend request, and only confirmed
            // friends branch on their status.
            if (MomoCommunication.IsApply(data.packageData.id))
                UIFriend.SApplyOpreat(data.packageData, 0);
            else if (!MomoCommunication.IsMyFriend(data.packageData.id))
                MomoCommunication.OnApplyFriend(data.packageData.name, data.packageData.head);
            else
            {
                switch (data.packageData.peopleInfo.statu)
                {
                case MomoCommunication.eCommunicationPeopleStatu.Outline:
                    {           //好友不在线就召回
                        UIFriend.SCallBackFriend(data.packageData.id);
                        // Redrawn after the recall so the recall button's visibility is checked
                        // again through OnCheckIfCanCallBackFriend.
                        fcSetItem();
                        break;
                    }
                case MomoCommunication.eCommunicationPeopleStatu.Idle:
                    {           //好友处于空闲状态就邀请
                        UIFriend.SInvitationFriend(data.packageData);
                        break;
                    }
                case MomoCommunication.eCommunicationPeopleStatu.InRoom:
                    {           //在房间里
                        UIFriend.SEnterFriendRoom(data.packageData);
                        break;
                    }
                case MomoCommunication.eCommunicationPeopleStatu.InGame:
                    {           //在游戏中
                        // No action is taken for a friend who is in a game.
                        break;
                    }
                }
            }
        }
        public void SureAgreeApply()
        {
            UIFriend.SApplyOpreat(data.packageData, 1);
        }
        protected override void fcSetItem()
        {
            // Each widget is reset first because this method also runs again on the same row after
            // status changes and recalls.
            isReaded.SetActive(!data.packageData.isReaded && !isSeleted);
            this.names.text = data.packageData.name;
            this.head.LoadIcon(data.packageData.head);
            this.medal.LoadMedalIcon(data.packageData.peopleInfo.grade);
            medal.MakePixelPerfect();
            this.background.spriteName = BACKGROUND_NOSELETE;
            this.sure.SetActive(false);
            opreat.gameObject.SetActive(false);
            statu.spriteName = string.Empty;
            // Blacklisted ids stop here, so the row keeps its name and icons but has no status
            // sprite, operation buttons or accept button.
            if (MomoCommunication.IsBlack(this.data.packageData.id))
            {
                return;
            }
            opreat.gameObject.SetActive(true);
            statu.spriteName = data.packageData.peopleInfo.statuName;
            statu.MakePixelPerfect();
            // The status enum's integer value selects which entry of opreatShows is visible; with
            // k = 2 only opreatShows[2] is active, and a value outside the array's range hides
            // them all.
            int k = ((int)data.packageData.peopleInfo.statu);
            for (int i = 0; i < opreatShows.Length; i++)
            {
                opreatShows[i].SetActive(i == k);
                //召回好友
                if (i == 0 && i == k)
                {
                    // Entry 0, when it is the current one, is shown only if the recall check on
                    // peopleInfo.id allows it.
                    opreatShows[i].SetActive(MomoCommunication.OnCheckIfCanCallBackFriend(data.packageData.peopleInfo.id));
                }
            }

            // Both extra buttons are hidden before the applicant and stranger checks, so a row
            // that stops being either one loses them.
            opreatShowCancle.SetActive(false);
            opreatShowKonw.SetActive(false);
            // Applicants get the accept button, the stranger status sprite and the cancel button;
            // other non-friends get the stranger sprite and opreatShowKonw instead.
            if (MomoCommunication.IsApply(this.data.packageData.id))
            {
                this.sure.SetActive(true);
                this.statu.spriteName = STATUE_STRANGE;
                opreatShowCancle.SetActive(true);
            }
            else if (!MomoCommunication.IsMyFriend(this.data.packageData.id))
            {
                this.statu.spriteName = STATUE_STRANGE;
                this.opreatShowKonw.SetActive(true);
            }
        }

        protected override void fcStart()
        {
            base.fcStart();
            // These subscriptions to static events are removed in fcOnDestroy; otherwise the
            // static events would keep calling into destroyed rows.
            MomoCommunication.OnFriendStatuChanged += OnFriendStatuChanged;
            MomoCommunication.OnFriendMessageCome += OnFriendMessageCome;
            onOneClick += OnPlayerClicked;
        }

        protected override void fcOnDestroy()
        {
            MomoCommunication.OnFriendStatuChanged -= OnFriendStatuChanged;
            MomoCommunication.OnFriendMessageCome -= OnFriendMessageCome;
            onOneClick -= OnPlayerClicked;
            base.fcOnDestroy();
        }

        protected override void fcOnDisable()
        {
            // Disabling drops both the highlight and the selected flag, so a row that is enabled
            // again starts unselected.
            background.spriteName = BACKGROUND_NOSELETE;
            isSeleted = false;
            base.fcOnDisable();
        }

        private void OnPlayerClicked(params object[] _os)
        {
            // Expects the Communication passed by OnSelectItem as the first argument.
            MomoCommunication.Communication friend = (MomoCommunication.Communication)_os[0];
            background.spriteName = friend.id.Equals(data.packageData.id) ? BACKGROUND_SELETE : BACKGROUND_NOSELETE;
            isSeleted = friend.id.Equals(data.packageData.id);
        }
        private void OnFriendMessageCome(MomoChatMessage _mess)
        {
            if (_mess == null) return;
            if (data == null)
                return;
            if (data.packageData == null)
                return;
            // Only messages whose sender equals this row's id mark it unread; the marker then
            // shows unless the row is selected.
            if (_mess.From.Equals(data.packageData.id))
            {
                data.packageData.isReaded = false;
                isReaded.SetActive(!data.packageData.isReaded && !isSeleted);
            }
        }
        private void OnFriendStatuChanged(MomoCommunication.Communication _friend)
        {
            if (_friend == null) return;
            if (data == null)
                return;
            if (data.packageData == null)
                return;
            if (_friend.id.Equals(data.packageData.id))
            {
                // Only the status field is copied into the stored Communication before the full
                // redraw.
                data.packageData.peopleInfo.statu = _friend.peopleInfo.statu;
                fcSetItem();
            }
        }
        #endregion
    }
}
