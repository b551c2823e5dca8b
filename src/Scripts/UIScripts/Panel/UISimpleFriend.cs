/*
 * Shows a friend list panel with an optional AI-game button. When no friend data is cached, it
 * requests the list and draws an empty list in the meantime. It redraws when the request succeeds
 * and shows a failure dialog otherwise. The static Instance lets SShowAIButton toggle the button
 * from outside while the panel is alive.
 */
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Client;

namespace UI
{
    public class UISimpleFriend : UIViewController
    {
        private static UISimpleFriend Instance;
        [SerializeField]
        private GameObject content;
        public UIScrollList scroll;

        public GameObject AIButton;

        protected override void fcAwake()
        {
            base.fcAwake();
            Instance = this;
        }

        protected override void fcOnDestroy()
        {
            base.fcOnDestroy();
            Instance = null;
        }

        public void OnExit()
        {
            UIManager.SPopViewController();
        }

        public static void SShowAIButton(bool show)
        {
            // Does nothing when no panel exists, so the setting is not kept for a panel opened
            // later.
            if(Instance != null)
            {
                Instance.AIButton.SetActive(show);
            }
        }

        //  点击「陪尬聊天」按钮后
        public void SwitchToAIGame()
        {
            // Switches to the AI game before popping this panel.
            UIOnlineGame.SSwitchToAIGame();
            OnExit();
        }


        protected override void StartWhenAllReady()
        {
            if (MomoCommunication.IsNullFriendDatas())
            {
                // The request is started before the empty list is drawn; SetList(false) keeps the
                // empty-list content hidden while the request is pending.
                MomoCommunication.OnGetFriendList(OnGetFriendDataEnd);
                SetList(false);
            }
            else
            {
                SetList(true);
            }
        }

        private void OnGetFriendDataEnd(MomoRequestResult _result)
        {
            // A null result is treated the same as a failed request.
            if (_result != null && _result.IsSuccessful)
            {
                SetList(true);
            }
            else
            {
                DialogWindow.SShowSimpleDialog(LorvaTo.Ragerun.GUIMessages.FailRefreshFriend);
            }
        }

        private void SetList(bool _content)
        {
            List<MomoCommunication.Communication> friends = new List<MomoCommunication.Communication>();
            friends.AddRange(MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.Idle));
            friends.AddRange(MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.InRoom));
            friends.AddRange(MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.InGame));
            friends.AddRange(MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.Outline));
            List<IUIScrollItemData> applys = new List<IUIScrollItemData>();
            for (int i = 0; i < friends.Count; i++)
            {
                applys.Add(new UICommunicationData(friends[i]));
            }
            // The content object appears only for a loaded, empty list: SetList(true) with zero
            // friends shows it, and SetList(false) never does.
            content.SetActive(_content == true && applys.Count == 0);
            scroll.fcClean();
            scroll.fcSetListData(applys);
        }
    }
}
