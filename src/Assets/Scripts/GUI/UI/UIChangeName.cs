using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
    /// <summary>
    /// Provides the rename screen. fcStart looks up the ChangeName shop item, and StartWhenAllReady
    /// shows the current player name. ChangeName checks for that item and a non-empty input, then
    /// checks the price. If the player can't pay, it offers the diamond shop; otherwise it asks for
    /// confirmation. Only OK on the confirmation opens the loading overlay and starts the
    /// MomoClient.ChangeName coroutine. OnMomoChangeName and OnMomoChangeNameFailed close the
    /// overlay and show a single-button dialog whose button leaves the screen.
    /// </summary>
    public class UIChangeName : UIViewController
    {
        #region INSPECTOR
        public UILabel uilCurrent;
        public UIInput uiiInput;
        #endregion

        /// <summary>
        /// Stays null when no shop item exists; ChangeName then stops with an internal-failure
        /// dialog.
        /// </summary>
        private MomoShopItem item;

        public void ChangeName()
        {
            if (item == null)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.FailInternalProcedures, true);
                return;
            }
            if (string.IsNullOrEmpty(uiiInput.value))
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputName, true);
                return;
            }

            if (string.IsNullOrEmpty(uiiInput.value))
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputName);
                return;
            }

            // CheckPaymentAmount tests the item's pay type and amount; a failed check offers
            // GotoDiamondsShop through an OK/Cancel dialog.
            if (!CheckPaymentAmount(item.PayType, item.PayNum))
            {
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,
                                                string.Format(GUIMessages.DialogNoDiamonToChangeName, item.PayNum),
                                                GotoDiamondsShop);
                return;
            }

            // The message includes the price and the requested new name.
            string msg = string.Format(GUIMessages.DialogConfirmChangeName, item.PayNum, uiiInput.value);
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, msg, Callback);
        }

        private void Callback(DialogWindow.ButtonType buttonType)
        {
            // Any button other than OK closes the dialog without a request.
            if (buttonType == DialogWindow.ButtonType.BUTTON_OK)
            {
                UILoading.Open();
                // The name is read from the input at confirmation time, not when ChangeName ran.
                StartCoroutine(MomoClient.Instance.ChangeName(this, uiiInput.value));
            }
        }

        public void Exit()
        {
            UIManager.SPopViewController();
        }

        /// <summary>
        /// Matches the dialog callback signature so it can be passed as the handler; any button
        /// leaves the screen.
        /// </summary>
        public void Close(DialogWindow.ButtonType buttonType)
        {
            Exit();
        }

        protected override void fcStart()
        {
            // Looked up before base.fcStart runs.
            item = MomoShopItem.GetShopItemData(MomoShopItem.eItemCategory.ChangeName);
            if (item == null)
            {
                Debug.LogError("Unable to find shop item for change name!");
            }
            base.fcStart();
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();
        }

        protected override void StartWhenAllReady()
        {
            uilCurrent.text = string.Format(GUIMessages.DialogChangeNameCurrentFormat, MomoClient.Instance.CurrentUser.PlayerInfo.Name);
        }

        private void OnMomoChangeName()
        {
            UILoading.Close();
            // Lets the player info view refresh the displayed name.
            UIPlayerInfo.SOnChangeName();
            // Both button labels are set to Close before the single-button dialog opens.
            DialogWindow.Instance.SetButtonText(GUIMessages.ButtonClose, GUIMessages.ButtonClose);
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, GUIMessages.DialogChangeNameSuccess, Close);
        }

        private void OnMomoChangeNameFailed(MomoRequestResult result)
        {
            UILoading.Close();
            DialogWindow.Instance.SetButtonText(GUIMessages.ButtonClose, GUIMessages.ButtonClose);
            // The server error text is placed into the failure format string.
            string display = string.Format(GUIMessages.FailChangeNameFormat, MomoClient.Instance.ReturnErrorMessage(result));
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, display, Close);
        }
    }
}
