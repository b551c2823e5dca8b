/*
 * Shows a pop-up list of friends to pick from and reports the choice through the static onSelecte
 * callback before closing itself. SetList runs once the view is ready. Each row's OnSelected then
 * calls SOnSelected with the friend's id and name. Because onSelecte is cleared when the view is
 * destroyed, a caller has to assign it again each time the view opens.
 */
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Client;

namespace UI
{
    public class UISelecteFriend : UIViewController
    {
        /// <summary>
        /// Invoked with two arguments, the id first and then the name.
        /// </summary>
        public static UICallBack onSelecte;

        private static UISelecteFriend instance;

        public UIScrollList scroll;
        [SerializeField]
        private GameObject content;
        public static void SOnSelected(string _id, string _name)
        {
            if (onSelecte != null)
                onSelecte(_id, _name);
            // The callback fires even when no view instance exists; only the closing step needs
            // one.
            if (instance == null)
                return;
            instance.OnExit();
        }
        public void OnExit()
        {
            UIManager.SPopViewController();
        }
        protected override void StartWhenAllReady()
        {
            instance = this;
            SetList();
        }
        protected override void fcOnDestroy()
        {
            instance = null;
            onSelecte = null;
            base.fcOnDestroy();
        }

        private void SetList()
        {
            List<MomoCommunication.Communication> friends = new List<MomoCommunication.Communication>();
            // Friends are ordered Idle, InRoom, InGame and then Outline, each group in the order
            // GetFriendListByStatu returns it.
            friends.AddRange(MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.Idle));
            friends.AddRange(MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.InRoom));
            friends.AddRange(MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.InGame));
            friends.AddRange(MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.Outline));
            List<IUIScrollItemData> applys = new List<IUIScrollItemData>();
            for (int i = 0; i < friends.Count; i++)
            {
                applys.Add(new UICommunicationData(friends[i]));
            }
            // The content object is shown only when the list is empty.
            content.SetActive(applys.Count == 0);
            scroll.fcClean();
            scroll.fcSetListData(applys);
        }
    }

}
