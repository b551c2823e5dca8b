/*
 * Runs the character shop list. When the view is ready it fetches the current player's details,
 * fills the scroll list with every Character-category item, and wires the top-bar return button to
 * pop the view. Row widgets call the static S* methods, which forward to the one enabled instance
 * held in Instance. Buying passes checks, then a confirmation dialog, then a BuyCharacter
 * coroutine; selecting an owned character starts SelectItem. The row being acted on is kept in
 * currentItem so that the dialog callbacks and the OnMomo* handlers can read it later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UnityEngine;

namespace UI
{
    public class UICharacter : UIViewController
    {
        public UIScrollList scrollList;
        /// <summary>
        /// Static, so it can be set before this view exists; UICharacterContent stores a character
        /// Id here just before pushing the character shop.
        /// </summary>
        public static int focusItemId;

        /// <summary>
        /// Success popup opened by OnMomoBoughtItem with the bought character's image.
        /// </summary>
        [SerializeField] private UICharacterBuyWindow buyShow;
        
        /// <summary>
        /// Row last acted on. OnGoldBuy, OnDiamondBuy and OnSelect write it, and the confirmation
        /// callbacks and OnMomo* handlers read it later, so a newer click before a reply replaces
        /// the row they will use.
        /// </summary>
        private UICharacterItem currentItem;
        /// <summary>
        /// Set in fcOnEnable and cleared in fcOnDisable, so it is non-null only while a UICharacter
        /// view is enabled.
        /// </summary>
        private static UICharacter Instance;

        #region 静态跳转方法

        /// <summary>
        /// Static entry points for row widgets: each does nothing when no view is enabled and
        /// otherwise forwards to the instance method of the same name.
        /// </summary>
        public static void SOnOpenInformation(UICharacterItem _item)
        {
            if(Instance == null)
            {
                return;
            }
            Instance.OnOpenInformation(_item);
        }

        public static void SOnGoldBuy(UICharacterItem _item)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.OnGoldBuy(_item);
        }

        public static void SOnDiamondBuy(UICharacterItem _item)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.OnDiamondBuy(_item);
        }

        public static void SOnSelect(UICharacterItem _item)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.OnSelect(_item);
        }

        #endregion

        #region 实例跳转方法
        /// <summary>
        /// Opens the detail page in buy mode for this row's character.
        /// </summary>
        public void OnOpenInformation(UICharacterItem _item)
        {
            UICharacterContent.OpenWithBuy(_item.data.packageData);
        }

        /// <summary>
        /// Checks run in order, and any failure stops before a request: an owned item ends
        /// silently, a false CheckPaymentAmount ends, and a coin balance below FinalCost shows an
        /// error. Example: 50 coins against a cost of 80 shows the not-enough-coins dialog; 100
        /// coins goes on to a confirmation whose callback is SureGoldBuyCB.
        /// </summary>
        public void OnGoldBuy(UICharacterItem _item)
        {
            currentItem = _item;

            if (MomoClient.CurrentPlayer.IsMyItem(currentItem.data.packageData.Id))
            {
                return;
            }
            
            int _cost = currentItem.data.packageData.FinalCost;
            if(!CheckPaymentAmount(_item.data.packageData.FinalPaymentType, _cost))
            {
                return;
            }
            if (MomoClient.Instance.CurrentUser.PlayerInfo.Coins < _cost)
            {
                string _error = string.Format(GUIMessages.FailBuyItemFormat, GUIMessages.DialogNoEnoughCoins);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, _error, null);
                return;
            }       
            
            // Price text is the coin noun immediately followed by the cost, with no separator.
            string _s1 = string.Format("{0}{1}", GUIMessages.NounCoins, _cost);
            this.SureBuy(_s1, new DialogWindow.DialogWindowButtonCallBack(this.SureGoldBuyCB));
        }

        /// <summary>
        /// Same order of checks as OnGoldBuy, but against the diamond balance, ending in a
        /// confirmation whose callback is SureDiamondBuyCB.
        /// </summary>
        public void OnDiamondBuy(UICharacterItem _item)
        {
            currentItem = _item;

            if (MomoClient.CurrentPlayer.IsMyItem(currentItem.data.packageData.Id))
            {
                return;
            }
            
            int _cost = currentItem.data.packageData.FinalCost;
            if (!CheckPaymentAmount(_item.data.packageData.FinalPaymentType, _cost))
            {
                return;
            }
            if (MomoClient.Instance.CurrentUser.PlayerInfo.Diamonds < _cost)
            {
                string _error = string.Format(GUIMessages.FailBuyItemFormat, GUIMessages.DialogNoEnoughDiamond);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, _error, null);
                return;
            }
            string _s1 = string.Format("{0}{1}", GUIMessages.NounDiamonds, _cost);
            SureBuy(_s1, SureDiamondBuyCB);
        }

        #endregion

        #region UIViewController

        protected override void fcAwake()
        {
            base.fcAwake();
            GameAnalytics.PublishEvent("ui_shop_enter");
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();
            // Makes this view the target of the static S* methods.
            UICharacter.Instance = this;
        }

        protected override void fcOnDisable()
        {
            // Cleared before the base call, so static calls made while the view is hidden do
            // nothing.
            UICharacter.Instance = null;
            base.fcOnDisable();
        }

        /// <summary>
        /// Shows a loading overlay and waits for the current player's details; StartWhenAllReady
        /// closes that overlay.
        /// </summary>
        protected override IEnumerator WaitForData()
        {
            UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingChatacterParts);
            yield return base.StartCoroutine(MomoClient.Instance.GetUserDetails(this, MomoClient.CurrentPlayer.Id));
        }

        protected override void StartWhenAllReady()
        {
            UILoading.Close();
            scrollList.CleanOnDisabled(false);
            SetChatacterList();
            // The return button calls ReturnLast by name, which pops this view.
            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
        }

        #endregion

        #region 确认购买

        /// <summary>
        /// Runs from the confirmation dialog. It opens a waiting overlay, records the purchase
        /// event and starts BuyCharacter by coins with the row's Id as a string and its NeedUnlock
        /// flag; OnMomoBoughtItem or OnMomoBuyItemFailed close the overlay.
        /// </summary>
        private void SureGoldBuyCB(DialogWindow.ButtonType buttonType)
        {
            //金币
            UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingBuyItemInProgress);
            GameAnalytics.BoughtMomoPlayerItem(currentItem.data.packageData);
            base.StartCoroutine(MomoClient.Instance.BuyCharacter(this, MomoPlayerItemPaymentType.ByCoins, currentItem.data.packageData.Id.ToString(), currentItem.data.packageData.NeedUnlock));
        }

        private void SureDiamondBuyCB(DialogWindow.ButtonType buttonType)
        {
            //钻石
            UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingBuyItemInProgress);
            GameAnalytics.BoughtMomoPlayerItem(currentItem.data.packageData);
            base.StartCoroutine(MomoClient.Instance.BuyCharacter(this, MomoPlayerItemPaymentType.ByDiamonds, currentItem.data.packageData.Id.ToString(), currentItem.data.packageData.NeedUnlock));
        }

        /// <summary>
        /// Fills the confirmation format's slots 0, 1 and 2 with the price text, category text and
        /// item name, and shows it with OK and Cancel.
        /// </summary>
        private void SureBuy(string _s1, DialogWindow.DialogWindowButtonCallBack _cb)
        {
            string _itemCategory = GetItemCategoryText(currentItem.data.packageData.CategoryId);
            string _itemName = currentItem.data.packageData.Name;

            string _format = GUIMessages.DialogBuyItemConfirmationFormat;
            string _message = string.Format(_format, _s1, _itemCategory, _itemName);
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, _message, _cb);
        }

        private string GetPaymentUnitText(MomoPlayerItemPaymentType type)
        {
            if (type == MomoPlayerItemPaymentType.ByCoins)
            {
                return GUIMessages.NounCoins;
            }
            else
            {
                return GUIMessages.NounDiamonds;
            }
        }

        /// <summary>
        /// Character maps to the character noun and UnlockCoins to the coin noun; any other
        /// category gives an empty string, which leaves that slot blank in the message.
        /// </summary>
        private string GetItemCategoryText(int categoryId)
        {
            if (categoryId == (int)MomoPlayerItemCategory.Character)
            {
                return GUIMessages.NounCharacter;
            }
            if (categoryId == (int)MomoPlayerItemCategory.UnlockCoins)
            {
                return GUIMessages.NounCoins;
            }
            return string.Empty;
        }

        #endregion

        #region 其他界面方法
        private void ReturnLast()
        {
            UIManager.SPopViewController();
        }

        #endregion

        #region 初始化列表项

        /// <summary>
        /// Takes every item in the database, keeps those in the Character category and sorts them
        /// with List.Sort, so the items' own comparison decides the order. An item in that category
        /// that is not a MomoPlayerCharacterItem makes the cast throw.
        /// </summary>
        private IList<MomoPlayerCharacterItem> GetDataList()
        {
            //根据物品类型筛选满足本界面的物品
            List<MomoPlayerCharacterItem> _characterList = new List<MomoPlayerCharacterItem>();
            IList<MomoPlayerItem> _items = MomoClient.Instance.ItemsDB.GetAllItems();
            foreach (MomoPlayerItem _item in _items)
            {
                if(_item.IsCategory(MomoPlayerItemCategory.Character))
                {
                    _characterList.Add((MomoPlayerCharacterItem)_item);
                }
            }
            _characterList.Sort();
            return _characterList;
        }

        /// <summary>
        /// Rebuilds the scroll list: one UICharacterItemData per sorted character, in that order,
        /// then one more entry built from a string instead of an item, so the list holds the
        /// character count plus one.
        /// </summary>
        private void SetChatacterList()
        {
            this.scrollList.fcSetActive(true);
            this.scrollList.fcClean();
            IList<MomoPlayerCharacterItem> _characters = this.GetDataList();
            List<IUIScrollItemData> _list = new List<IUIScrollItemData>();
            for (int i = 0; i < _characters.Count; i++)
            {
                UICharacterItemData data = new UICharacterItemData(_characters[i]);
                _list.Add(data);
            }
            _list.Add(new UICharacterItemData("unkonw"));
            this.scrollList.fcSetListData(_list);
        }

        #endregion

        #region 外部更新方法
        /// <summary>
        /// Asks each row currently in the list to refresh its status; each child is cast to
        /// UICharacterItem, so the list must contain only those.
        /// </summary>
        private void UpdateItemsStatu()
        {
            List<UIScrollItem> _items = scrollList.fcGetListChild();
            for (int i = 0; i < _items.Count; i++)
            {
                UICharacterItem _item = (UICharacterItem)_items[i];
                _item.UpdateStatu();
            }
        }

        /// <summary>
        /// Only a character whose status is Have starts a SelectItem request; a null row or any
        /// other status does nothing.
        /// </summary>
        public void OnSelect(UICharacterItem _item)
        {
            this.currentItem = _item;
            if(currentItem == null)
            {
                return;
            }
            if(currentItem.data.packageData.itemStatu == MomoPlayerCharacterItem.eCharacterItemStatu.Have)
            {                
                UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingSelectItemInProgress);
                base.StartCoroutine(MomoClient.Instance.SelectItem(this, currentItem.data.packageData.Id));
            }
        }
        #endregion

        #region Momo返回结果
        
        /// <summary>
        /// Plays the select voice found by the character's Code, closes the overlay opened in
        /// OnSelect and refreshes every row, not just the clicked one.
        /// </summary>
        protected void OnMomoSelectedItem()
        {
            GlobalAudioPlay.PlayAudio(ResourceLoader.LoadPersonalAudio(currentItem.data.packageData.Code, "audio_selectRole"));
            UILoading.Close();
            UpdateItemsStatu();
        }

        protected void OnMomoSelectItemFailed(MomoRequestResult result)
        {
            UILoading.Close();
            string _error = string.Format(GUIMessages.FailSetCharacterFormat, MomoClient.Instance.ReturnErrorMessage(result));
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, _error, null);
        }

        protected void OnMomoBoughtItem(MomoPlayerItemPaymentInfo payment)
        {
            UILoading.Close();
            // Re-reads the now-owned character from the player by Id and rebuilds the row's data
            // from it, then pushes that data into the scroll list so the row shows its new status.
            MomoPlayerCharacterItem _character = MomoClient.CurrentPlayer.GetMyCharacterByID(currentItem.data.packageData.Id);
            currentItem.itemData = new UICharacterItemData(_character);
            currentItem.fcSetItem(_character);
            scrollList.fcUpdataOneData(currentItem.data);
            buyShow.Open(currentItem.data.packageData.Image);
        }

        protected void OnMomoBuyItemFailed(MomoRequestResult result)
        {
            UILoading.Close();
            string _error = string.Format(GUIMessages.FailBuyItemFormat, MomoClient.Instance.ReturnErrorMessage(result));
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, _error, null);
        }
        #endregion
    }
}
