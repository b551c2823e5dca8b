/*
 * Handles the list and the actions of UIApplyFriend. listChannel picks the data source: channel 0
 * reads the match list, channels 1 and 2 produce an empty list, and any other value leaves the
 * list unchanged. SetPlayersList pairs players two per row, moves the selection marker, then
 * clears and refills the scroll. On start the return button is wired and the channel-0 list is
 * loaded. Tapping a row half sends an application to that player, hides its button and removes the
 * player from the match list.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using LorvaTo.Client;

namespace UI
{
    public partial class UIApplyFriend : UIViewController
    {
        #region 变量
        int currentData;
        UIApplyFriendItem currentItem;
        /// <summary>
        /// -1 means no channel has been loaded, so the first OnNearMatch is not skipped by its
        /// same-channel check.
        /// </summary>
        int listChannel = -1;
        #endregion

        #region 属性
        #endregion

        #region 方法
        void SetPlayersList()
        {
            List<MomoCommunication.Communication> temps = new List<MomoCommunication.Communication>();
            switch (listChannel)
            {
                case 0:
                    temps = MomoCommunication.GetMatchs();
                    break;
                    
                case 1:
                    break;

                case 2:
                    break;

                default:
                    return;
            }

            List<IUIScrollItemData> datas = new List<IUIScrollItemData>();
            // Pairs consecutive entries; an odd count leaves the last row with a null second slot,
            // so 5 players give rows (0,1), (2,3) and (4,null).
            for (int i = 0; i < temps.Count; i += 2)
            {
                if (i + 1 < temps.Count)
                {
                    datas.Add(new UIApplyFriendItemData(temps[i], temps[i + 1]));
                }
                else
                {
                    datas.Add(new UIApplyFriendItemData(temps[i], null));
                }
            }
            SetSelectChannel();
            scroll.fcClean();
            scroll.fcSetListData(datas);
        }

        void SetSelectChannel()
        {
            // Clamped so -1 or an out-of-range channel highlights the first or last tab. The
            // chosen tab gets the fixed color and no shadow, and the rest get white with a shadow.
            int currentSelect = Mathf.Clamp(listChannel, 0, listSelect.Length - 1);
            select.transform.position = listSelect[currentSelect].transform.position;
            for (int i = 0; i < listSelect.Length; ++i)
            {
                if (i == currentSelect)
                {
                    listSelect[i].effectStyle = UILabel.Effect.None;
                    listSelect[i].color = SELECT_COLOR;
                }
                else
                {
                    listSelect[i].effectStyle = UILabel.Effect.Shadow;
                    listSelect[i].color = Color.white;
                }
            }
        }


        /// <summary>
        /// instance is set in Awake, so rows can route taps before StartWhenAllReady runs.
        /// </summary>
        protected override void fcAwake()
        {
            base.fcAwake();
            instance = this;
        }
        protected override void StartWhenAllReady()
        {
            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
            OnNearMatch();
        }
        protected override void fcOnDestroy()
        {
            instance = null;
            base.fcOnDestroy();
        }
        #endregion

        #region 事件
        /// <summary>
        /// On channel 0 it sends a friend request with the player's name and head and shows a
        /// confirmation; other channels send nothing. In every case the button is hidden and the
        /// player is removed from the match list by id, so the chosen slot must not be null.
        /// </summary>
        public void OnItemOpreat(UIApplyFriendItem _fitem, int _count)
        {
            currentData = _count;
            currentItem = _fitem;
            switch(listChannel)
            {
                case 0:
                    MomoCommunication.OnApplyFriend(_fitem.data.packageData[_count].name, _fitem.data.packageData[_count].head);
                    DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.NetworkSendApplyFriendFormat, _fitem.data.packageData[_count].name));
                    break;

                case 1:
                    break;
                    
            }
            currentItem.opreat[currentData].SetActive(false);
            MomoCommunication.RemoveOneMatch(_fitem.data.packageData[_count].id);
        }

        /// <summary>
        /// Reloads only when switching from another channel; a repeated tap on channel 0 is
        /// ignored.
        /// </summary>
        public void OnNearMatch()
        {
            if (listChannel == 0)
            {
                return;
            }
            listChannel = 0;
            SetPlayersList();
        }

        /// <summary>
        /// Empty input shows a dialog and sends nothing; otherwise a request goes out by the typed
        /// name with an empty head.
        /// </summary>
        public void OnApplySomeFriend()
        {
            if (string.IsNullOrEmpty(inputName.value))
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputName, true);
                return;
            }
            MomoCommunication.OnApplyFriend(inputName.value, string.Empty);
        }
        #endregion
    }
}
