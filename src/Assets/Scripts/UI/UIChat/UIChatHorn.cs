using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Client.Chat;
using LorvaTo.Ragerun;

namespace UI
{
    public class UIChatHorn : MonoManager
    {
        [SerializeField]
        private GameObject buttonSend = null;

        [SerializeField]
        private GameObject buttonBuy = null;

        [SerializeField]
        private GameObject buyTitle = null;

        [SerializeField]
        private UILabel number = null;

        [SerializeField]
        private UIInput input = null;

        [SerializeField]
        private UILabel buyNum = null;
        MomoShopItem item;

        public void Open()
        {
            item = MomoShopItem.GetShopItemData(MomoShopItem.eItemCategory.Hron);
            this.SetHornNumber();
            this.pGameObject.SetActive(true);

            MomoCommunication.OnErrorMessageCome += OnMessageErro;
        }

        public void Close()
        {
            pGameObject.SetActive(false);
            MomoCommunication.OnErrorMessageCome -= OnMessageErro;
        }

        public void SetHornNumber()
        {
            buttonSend.SetActive(false);
            buttonBuy.SetActive(false);
            buyTitle.SetActive(false);

            if (item != null)
            {
                buyNum.text = item.diamond.ToString();
            }

            var count = MomoClient.CurrentPlayer.horn;
                number.text = MomoClient.CurrentPlayer.horn.ToString();
                buttonSend.SetActive(true);
        }

        /// <summary>
        /// Ons the send horn message clicked.
        /// </summary>
        public void OnSendHornMessageClicked()
        {
            string hornMessage = input.value;

            if (string.IsNullOrEmpty(hornMessage))
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogInputCannotNull, true);
                return;
            }


            if (MomoClient.CurrentPlayer.Horn <= 0)
            {
                if (item == null)
                {
                    OnMomoBuyItemFailed(null);
                    return;
                }

                string message = string.Format(GUIMessages.DialogNoenoughHorn, item.PayNum + item.PayTypeCNName, item.effect);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, message, this.OnSureBuyAndSend, null);
            }
            else
            {
                hornMessage = hornMessage.Replace("\n", string.Empty);
                MomoChatService.SendHorn(hornMessage);
                MomoClient.CurrentPlayer.Horn -= 1;
                SetHornNumber();

                input.value = string.Empty;
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogSendHornMessageSuccess);
            }
        }

        private void OnSureBuyAndSend(DialogWindow.ButtonType _bt)
        {
            if (!CheckPayment(item.PayNum))
            {
                Close();
                return;
            }

            UILoading.Open();
            StartCoroutine(MomoClient.Instance.BuyItem(this, item.PayType, item.id, 1));
        }

        private bool CheckPayment(int price)
        {
            if (MomoClient.CurrentPlayer.Diamonds < price)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogNoEnoughAndBuyDiamond);
                UIViewController.GotoDiamondsShop(DialogWindow.ButtonType.BUTTON_OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raises the message erro event.
        /// </summary>
        /// <param name="_mess">Message.</param>
        private void OnMessageErro(MomoChatMessage _mess)
        {
            UILoading.Close();
            MomoClient.CurrentPlayer.Horn += 1;
            this.SetHornNumber();
        }


        /// <summary>
        /// Raises the momo boughted item event.
        /// </summary>
        protected void OnMomoBoughtItem()
        {
            UILoading.Close();
            OnSendHornMessageClicked();
        }

        /// <summary>
        /// Ons the momo buy item failed.
        /// </summary>
        /// <param name="result">Result.</param>
        protected void OnMomoBuyItemFailed(MomoRequestResult result)
        {
            UILoading.Close();
            string error = string.Format(GUIMessages.FailBuyItemFormat, MomoClient.Instance.ReturnErrorMessage(result));
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, error, null);
        }
    }
}
