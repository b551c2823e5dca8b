/*
 * Runs the invite-friends screen. WaitForData fetches the player's invitation code, keeping its
 * reward string, and then the achievement list. StartWhenAllReady shows the return button and
 * fills the labels (SetUI), the InviteFriend achievement rows and the reward icons (SetList). The
 * code input window checks for 1 to 20 characters before sending. A successful use shows the
 * rewards, closes and clears the window, and re-reads the labels. OnInvite shares the player's own
 * code.
 */
using UnityEngine;
using System.Collections;
using LorvaTo.Client;
using System;
using LorvaTo.Ragerun;

namespace UI
{
    public class UIInviteFriends : UIViewController
    {
        #region SET_IN_UNITY
        [SerializeField]
        private UISpriteNumber number;
        [SerializeField]
        private UILabel myCode;
        [SerializeField]
        private UILabel inviteGuy;
        [SerializeField]
        private UIScrollList scroll;
        [SerializeField]
        private GameObject inputWindow;
        [SerializeField]
        private UIInput input;
        [SerializeField]
        private UIGrid grid;
        [SerializeField]
        private GameObject mode;
        [SerializeField]
        private GameObject[] opreats;
        #endregion

        /// <summary>
        /// Stays empty until OnGetMyInvitationCodeEnd succeeds; SetList splits it on ';'.
        /// </summary>
        private string reward = string.Empty;

        #region NGUI_EVENT
        public void OnOpenInputCodeWindow()
        {
            inputWindow.SetActive(true);
        }

        public void OnCloseInputCodeWindow()
        {
            inputWindow.SetActive(false);
            input.value = string.Empty;
            // Puts the placeholder text from config back after clearing the input.
            input.label.text = GlobalString.GetStringFromConfig("UI_INVITE_TITLE_INPUTCODE");
        }

        public void OnUseCode()
        {
            if (string.IsNullOrEmpty(input.value))
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.FailNoInviteCode, true);
                return;
            }
            // Length limit: a 20-character code is sent, a 21-character one is rejected.
            if (input.value.Length > 20)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.FailToLongInviteCode, true);
                return;
            }
            UILoading.Open();
            StartCoroutine(MomoClient.Instance.UseInviteCode(this, input.value, OnUseInviteCodeEnd));
        }

        public void OnInvite()
        {
            // The share text is formatted with the current player's invite code.
            ScreenShotShare.Instance.LocalToShare(GUIMessages.ShareTitleInvite, string.Format(GUIMessages.ShareContentInvite, MomoClient.CurrentPlayer.inviteCode));
        }
        #endregion

        #region SENSOR_START
        protected override System.Collections.IEnumerator WaitForData()
        {
            UILoading.Open();
            // The code request runs first and the achievement list second; the overlay closes
            // after both.
            yield return StartCoroutine(MomoClient.Instance.GetMyInvitationCode(this, OnGetMyInvitationCodeEnd));
            // A null callback: SetList reads the loaded list from MomoAchieve instead.
            yield return StartCoroutine(MomoClient.Instance.GetAchieveList(this, null));
            UILoading.Close();
        }
        #endregion

        #region UIVIEWCONTRALLER
        protected override void StartWhenAllReady()
        {
            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));

            SetUI();
            SetList();
        }
        #endregion

        #region REQUEST_CALLBACKS
        private void OnGetMyInvitationCodeEnd(MomoRequestResult _result)
        {
            // A failed request goes to OnGetDataEnd, and reward keeps its previous value.
            if (_result == null || !_result.IsSuccessful)
            {
                OnGetDataEnd(_result);
                return;
            }
            MomoPlayerAwardInfo awardInfo = (MomoPlayerAwardInfo)_result.ResultObject;
            reward = awardInfo.GetReward();
        }
        #endregion

        #region PRIVATE_FUNCTION
        private void SetUI()
        {
            number.Init(MomoClient.CurrentPlayer.inviteNum);
            myCode.text = MomoClient.CurrentPlayer.inviteCode + GlobalString.GetStringFromConfig("UI_INVITE_BUTTON_SHARE");
            // The invitor label is set only when a code was used; otherwise it keeps its current
            // text.
            if (MomoClient.CurrentPlayer.hasUsedInviteCode)
            {
                inviteGuy.text = string.Format(GUIMessages.LabelMyInvitor, MomoClient.CurrentPlayer.myInvitor);
            }
            // Only the object whose index equals invitestatu is active.
            for (int i = 0; i < opreats.Length; i++)
            {
                opreats[i].SetActive(i == MomoClient.CurrentPlayer.invitestatu);
            }
        }

        private void SetList()
        {
            // The rows reuse UIAchieveItemData, so they draw as UIAchieveItem rows.
            System.Collections.Generic.List<MomoAchieve> achieves = MomoAchieve.GetMyAchieveListByType(MomoAchieve.eAchieveType.InviteFriend);
            System.Collections.Generic.List<IUIScrollItemData> datas = new System.Collections.Generic.List<IUIScrollItemData>();
            for (int i = 0; i < achieves.Count; i++)
            {
                datas.Add(new UIAchieveItemData(achieves[i]));
            }
            scroll.fcSetListData(datas);

            // Each ';'-separated entry becomes one reward item; for example, "a;b;c" gives three
            // items.
            string[] rs = reward.Split(new char[]{';'});
            if (rs == null)
                return;
            for (int i = 0; i < rs.Length; i++)
            {
                GameObject go = Instantiate(mode) as GameObject;
                go.SetActive(true);
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
                UIGiftItemReward rewardItem = go.GetComponent<UIGiftItemReward>();
                // A copy without UIGiftItemReward stays in the grid but is not initialised.
                if (rewardItem != null)
                    rewardItem.Init(rs[i]);
            }

            grid.Reposition();
        }

        private void OnUseInviteCodeEnd(MomoRequestResult _result)
        {
            UILoading.Close();
            if (_result == null || !_result.IsSuccessful)
            {
                // The error text comes from ResultObject when there is one, otherwise it is empty.
                string error = (_result != null && _result.ResultObject != null) ? _result.ResultObject.ToString() : string.Empty;
                DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.FailUseInviteCode, error), true);
            }
            else
            {
                MomoPlayerAwardInfo result = (MomoPlayerAwardInfo)_result.ResultObject;
                // An exception while showing rewards is logged, so the window still closes and the
                // labels refresh.
                try
                {
                    UIGetSomething.Instance.OpenGetSomething(result.GetReward());
                }
                catch
                {
                    DialogWindow.ShowLogError("{Mail} - Result info has some error!");
                }
                OnCloseInputCodeWindow();
                // Re-reads the invite labels from CurrentPlayer.
                SetUI();
            }
        }

        private void ReturnLast()
        {
            UIManager.SPopViewController();
        }
        #endregion
    }
}
