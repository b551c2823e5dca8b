/*
 * Shop screen controller. One live instance is registered in fcAwake and cleared in fcOnDestroy,
 * and other UI reach it through the static S-prefixed wrappers, which do nothing while no shop
 * exists. Channel buttons call OnChannelChanged, which restyles the tab strip, stores the channel
 * in a static field that outlives the screen, and rebuilds the items in one of two scroll lists.
 * BuyItem checks the payment, may ask for confirmation through a dialog, and then OnSureBuyAndSend
 * starts a MomoClient coroutine. OnMomoBoughtItem and OnMomoBuyItemFailed close the loading
 * overlay and show the result. Recharge goes through the SDK and gifting through its own
 * coroutine.
 */
namespace UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using LorvaTo.Client;
    using LorvaTo.Ragerun;
    using LorvaTo.Server.Configs;
    using LorvaTo.SDK;

    public class UIShop : UIViewController
    {
        [SerializeField]
        private UIShopBuyWindow buyShow;

        public UIScrollList scroll;
        public UIScrollList scroll1;

        public UISprite[] channel;
        public UILabel[] channelName;

        const string CHANNEL_SELETE = "Atlas004_052";
        const string CHANNEL_NOSELETE = "Atlas004_051";

        /// <summary>
        /// Last item picked for purchase or recharge; it is shared by BuyItem, OnSureBuyAndSend,
        /// the result handlers, BuyLastItem and OnRechargeEnd.
        /// </summary>
        private MomoShopItem item;
        /// <summary>
        /// Quantity sent with non-skin purchases in OnSureBuyAndSend.
        /// </summary>
        private int payNum;

        private static UIShop instance;

        [SerializeField]
        private UIShopDetail detail;

        /// <summary>
        /// While a shop exists, the setter routes through OnChannelChanged, which also stores the
        /// value and refreshes the UI; otherwise it only stores the value, so the next shop opens
        /// on that channel.
        /// </summary>
        public static MomoShopItem.eShopItemType lastChannel
        {
            get
            {
                return lastchannel;
            }
            set
            {
                if (!SOnChannelChanged(value))
                {
                    lastchannel = value;
                }
            }
        }
        /// <summary>
        /// Writing this public field directly bypasses the UI refresh done by the property.
        /// </summary>
        public static MomoShopItem.eShopItemType lastchannel = MomoShopItem.eShopItemType.Coin;

        public static void SBuyItem(MomoShopItem _item, int _payNum)
        {
            if (instance == null)
            {
                return;
            }

            instance.BuyItem(_item, _payNum);
        }

        public static void SOnRechange(MomoShopItem _item)
        {
            if (instance == null)
            {
                return;
            }

            instance.OnRechargeApply(_item);
        }

        public static void SBuyLastItem()
        {
            if (instance == null)
            {
                return;
            }

            instance.BuyLastItem();
        }

        public static void SOpenListDetails(string _itemName, string _ders)
        {
            if (instance == null)
            {
                return;
            }

            instance.OpenListDetails(_itemName, _ders);
        }

        public static void SOpenContentDetails(string _itemName, string _content)
        {
            if (instance == null)
            {
                return;
            }

            instance.OpenContentDetails(_itemName, _content);
        }

        public static void SOpenEffectDetails(string _itemName, string _effect, string _times)
        {
            if (instance == null)
            {
                return;
            }

            instance.OpenEffectDetails(_itemName, _effect, _times);
        }

        public static void SOpenSkinDetails(string _name, string _code, string _times)
        {
            if (instance == null)
            {
                return;
            }

            instance.OpenSkinDetails(_name, _code, _times);
        }

        /// <summary>
        /// Returns whether a live shop handled the change, which lets the lastChannel setter fall
        /// back to a plain store.
        /// </summary>
        public static bool SOnChannelChanged(MomoShopItem.eShopItemType _e)
        {
            if (instance == null)
            {
                return false;
            }
            instance.OnChannelChanged(_e);
            return true;
        }

        private static Color CHANNEL_SELECT_COLOR = new Color(0.5764706f, 0.1764706f, 0.10980392f, 1f);

        public static void SOnSendToFriend(string target, string item, LorvaTo.Client.MomoPlayerItemPaymentType _type, int _num)
        {
            if (instance == null)
            {
                return;
            }

            instance.OnSendToFriend(target,item, _type, _num);
        }

        public void OnJBButtonClicked()
        {
            OnChannelChanged(MomoShopItem.eShopItemType.Coin);
        }

        public void OnDJButtonClicked()
        {
            OnChannelChanged(MomoShopItem.eShopItemType.Items);
        }

        public void OnEffectButtonClicked()
        {
            OnChannelChanged(MomoShopItem.eShopItemType.RoomEnterEffect);
        }

        public void OnSkinButtonClicked()
        {
            OnChannelChanged(MomoShopItem.eShopItemType.Skin);
        }

        public void OnGiftPackageButtonClicked()
        {
            OnChannelChanged(MomoShopItem.eShopItemType.GiftPackage);
        }

        public void OnDiamondButtonClicked()
        {
            OnChannelChanged(MomoShopItem.eShopItemType.Diamond);
        }

        public void OnLeft()
        {
            // Both lists scroll together because only the one matching the channel holds items.
            scroll.uiScrollView.Scroll(-3.0f);
            scroll1.uiScrollView.Scroll(-3.0f);
        }

        public void OnRight()
        {
            scroll.uiScrollView.Scroll(3.0f);
            scroll1.uiScrollView.Scroll(3.0f);
        }

        /// <summary>
        /// _type and _num are only used for the payment check; target and item go to the gifting
        /// request.
        /// </summary>
        public void OnSendToFriend(string target, string item, MomoPlayerItemPaymentType _type, int _num)
        {
            if (!CheckPaymentAmount(_type, _num))
            {
                return;
            }

            UILoading.Open();
            StartCoroutine(MomoClient.Instance.BuyGiftPackageToSend(this, target,item, OnSendToFriendEnd));
        }

        /// <summary>
        /// A failed or null result only closes the loading overlay, with no message.
        /// </summary>
        public void OnSendToFriendEnd(MomoRequestResult _result)
        {
            UILoading.Close();

            if (_result != null && _result.IsSuccessful)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogSendSuccess);
            }
        }

        public void BuyItem(MomoShopItem _item, int _payNum)
        {
            BuyItem(_item, _payNum, false);
        }

        public void BuyItem(MomoShopItem _item, int _payNum, bool skipConfirmation)
        {
            item = _item;
            payNum = _payNum;
            string conten = string.Empty;

            // The payment check uses the item's own price fields, not _payNum.
            if (!CheckPaymentAmount(item.PayType, item.PayNum))
            {
                return;
            }

            // A gift package that is still valid shows its remaining days in an OK/Cancel dialog,
            // even when skipConfirmation is set.
            if (item.category == (int)MomoShopItem.eItemCategory.ShopGiftPackage)
            {
                MomoShopItem contained = MomoClient.CurrentPlayer.GetShopItem(item.id);
                if ((contained != null) && (contained.RemainingDaysUntilExpire>0))
                {
                    conten = string.Format(GUIMessages.DialogItemExisting, contained.RemainingDaysUntilExpire,
                        item.PayNum, item.PayTypeCNName);
                    DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, conten,
                        OnSureBuyAndSend, null);
                    return;
                }
            }
            if ((item.Category == MomoShopItem.eItemCategory.Skin) && MomoClient.CurrentPlayer.IsMySkin(item.id))
            {
                MomoPlayerCharacterSkin contained = MomoClient.CurrentPlayer.GetMySkin(item.id);
                // The days come from the owned skin's expiry when it is found; otherwise they fall
                // back to the item's effect value.
                int day = contained != null ? MomoUtility.GetSurplusDayFromUnixTimestamp(contained.ExpireTime) : (int)item.effect;
                conten = string.Format(GUIMessages.DialogItemExisting, day,
                    item.PayNum, item.PayTypeCNName);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, conten,
                    OnSureBuyAndSend, null);
                return;
            }

            // With skipConfirmation the purchase proceeds as if OK were pressed; in this class
            // only BuyLastItem passes true.
            if (skipConfirmation)
            {
                OnSureBuyAndSend(DialogWindow.ButtonType.BUTTON_OK);
            }
            else
            {
                conten = string.Format(GUIMessages.DialogBuyItemConfirmationFormat, item.PayNum + item.PayTypeCNName,
                    string.Empty, item.name);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, conten,
                    OnSureBuyAndSend, null);
            }
        }

        /// <summary>
        /// Rebuys the remembered item with quantity 1 and no plain confirmation.
        /// </summary>
        public void BuyLastItem()
        {
            if (item != null)
            {
                BuyItem(item, 1, true);
            }
        }

        /// <summary>
        /// _bt is not read, so any call to this method proceeds with the purchase.
        /// </summary>
        private void OnSureBuyAndSend(DialogWindow.ButtonType _bt)
        {
            UILoading.Open();
            MomoShopItem.eItemCategory eic = (MomoShopItem.eItemCategory)item.category;
            // Skins are bought by id alone, and other items with the pay type and quantity.
            if (eic == MomoShopItem.eItemCategory.Skin)
            {
                StartCoroutine(MomoClient.Instance.BuySkin(this, item.id));
            }
            else
            {
                StartCoroutine(MomoClient.Instance.BuyItem(this, item.PayType, item.id, payNum));
            }
        }

        private void OnMomoBoughtItem()
        {
            UILoading.Close();
            MomoShopItem.eItemCategory eic = (MomoShopItem.eItemCategory)item.category;
            buyShow.ToggleButton(false);
            // Room effects and skins show their effect as a day count; other items show a count of
            // at least 1, e.g. effect 0 shows "x1".
            switch (item.Category)
            {
                case MomoShopItem.eItemCategory.RoomEnterEffect:
                    buyShow.Open(item.icon, item.effect + GUIMessages.NounDays);
                    break;
                case MomoShopItem.eItemCategory.Skin:
                    goto case MomoShopItem.eItemCategory.RoomEnterEffect;
                default:
                    buyShow.Open(item.icon, item.effect > 1 ? item.effect : 1.0f);
                    break;
            }
        }

        private void OnMomoBuyItemFailed(MomoRequestResult result)
        {
            UILoading.Close();
            string conten = string.Format(GUIMessages.FailBuyItemFormat, MomoClient.Instance.ReturnErrorMessage(result));
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, conten, null);
        }

        protected override void fcAwake()
        {
            base.fcAwake();

            instance = this;
        }

        /// <summary>
        /// Reopening the shop restores the stored channel; the return button is bound by the method
        /// name "ReturnLast", which must match.
        /// </summary>
        protected override void StartWhenAllReady()
        {
            OnChannelChanged(lastchannel);

            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
        }

        protected override void fcOnDestroy()
        {
            instance = null;
            base.fcOnDestroy();
        }

        private void ReturnLast()//fan hui shangcheng
        {
            UIManager.SPopViewController();
        }

        /// <summary>
        /// Both lists are cleared; skins and gift packages go to scroll1, and every other channel
        /// goes to scroll.
        /// </summary>
        private void SetList()//show list
        {
            scroll.fcClean();
            scroll1.fcClean();
            UIScrollList usl = null;

            switch (lastchannel)
            {
                case MomoShopItem.eShopItemType.Skin:
                case MomoShopItem.eShopItemType.GiftPackage:
                    usl = scroll1;
                    break;
                case MomoShopItem.eShopItemType.Diamond:
                default:
                    usl = scroll;
                    break;
            }

            List<IUIScrollItemData> list = new List<IUIScrollItemData>();
            List<MomoShopItem> shopList;

            // Skins are built from owned characters and sorted; diamonds and gift packages keep
            // their source order; the rest are sorted.
            switch (lastChannel)
            {
                case MomoShopItem.eShopItemType.Skin:
                    shopList = this.GetSkinData();
                    shopList.Sort();
                    break;
                case MomoShopItem.eShopItemType.Diamond:
                case MomoShopItem.eShopItemType.GiftPackage:
                    shopList = MomoShopItem.GetShopItemData(lastchannel);
                    break;
                default:
                    shopList = MomoShopItem.GetShopItemData(lastchannel);
                    shopList.Sort();
                    break;
            }

            // A null list leaves both scroll lists empty.
            if (shopList == null)
            {
                return;
            }

            for (int i = 0; i < shopList.Count; i++)
            {
                if (shopList[i] == null)
                {
                    continue;
                }
                // Items marked closed are not listed.
                if (shopList[i].isClosed)
                {
                    continue;
                }
                list.Add(new UIShopItemData(shopList[i]));
            }
            usl.fcSetListData(list);
        }

        public void OnChannelChanged(MomoShopItem.eShopItemType _e)
        {
            // The enum values index channel and channelName, so both arrays must be ordered by
            // enum value and cover every channel; the old tab is restyled first, so reselecting
            // the same tab ends with the selected style.
            int next = (int)_e;
            int last = (int)lastchannel;

            channelName[last].effectStyle = UILabel.Effect.Shadow;
            channelName[last].color = Color.white;
            channel[last].spriteName = CHANNEL_NOSELETE;

            channelName[next].effectStyle = UILabel.Effect.None;
            channelName[next].color = CHANNEL_SELECT_COLOR;
            channel[next].spriteName = CHANNEL_SELETE;

            lastchannel = _e;
            SetList();
        }

        /// <summary>
        /// Converts every skin of every owned character item into a shop entry, skipping characters
        /// without skins and null skins.
        /// </summary>
        private List<MomoShopItem> GetSkinData()
        {
            List<MomoShopItem> data = new List<MomoShopItem>();

            List<MomoPlayerCharacterItem> allCharacters = new List<MomoPlayerCharacterItem>();
            IList<MomoPlayerItem> items = MomoClient.Instance.ItemsDB.GetAllItems();
            foreach (MomoPlayerItem item in items)
            {
                if (item.IsCategory(MomoPlayerItemCategory.Character))
                {
                    allCharacters.Add((MomoPlayerCharacterItem)item);
                }
            }

            List<MomoPlayerCharacterSkin> _ds = new List<MomoPlayerCharacterSkin>();
            for (int i = 0; i < allCharacters.Count; i++)
            {
                if (allCharacters[i].Skins == null || allCharacters[i].Skins.Count == 0)
                    continue;

                _ds.AddRange(allCharacters[i].Skins);
            }

            for (int i = 0; i < _ds.Count; i++)
            {
                if (_ds[i] == null)
                {
                    continue;
                }

                MomoShopItem temp = new MomoShopItem();

                temp.id = _ds[i].Code;
                temp.icon = _ds[i].Icon;
                temp.coin = _ds[i].CoinPrice;
                temp.diamond = _ds[i].DiamondPrice;
                temp.expireTime = _ds[i].ExpireTime;
                temp.paytype = (int)_ds[i].FinalPaymentType;
                // Hours to days, e.g. 72 gives 3.
                temp.effect = _ds[i].ValidTime / 24; //day
                temp.name = _ds[i].Name;
                temp.sortno = _ds[i].sortno.ToString();
                temp.category = 12;                  //MomoShopItem.eItemCategory.Skin
                data.Add(temp);
            }

            return data;
        }

        public void OpenListDetails(string _itemName, string _content)
        {
            detail.OpenListDetails(_itemName, _content);
        }

        public void OpenContentDetails(string _itemName, string _content)
        {
            detail.OpenContentDetails(_itemName, _content);
        }

        public void OpenEffectDetails(string _itemName, string _effect, string _times)
        {
            detail.OpenEffectDetails(_itemName, _effect, _times);
        }

        public void OpenSkinDetails(string _name, string _code, string _times)
        {
            detail.OpenBodyDetails(_name, _code, _times);
        }

        public void OnRechargeApply(MomoShopItem _item)
        {
            // Recharge needs both the config switch and SDK payment to be enabled; otherwise it
            // shows a notice.
            if (!ConfigSystem.RechargeSwitch || !SDKManager.IsPayEnabled)
            {
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, GUIMessages.DialogNoOpenRecharge, null);
                return;
            }
            // Stored so that OnRechargeEnd can show this item's icon; the SDK is asked for
            // quantity 1.
            item = _item;
            SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKPay, OnRechargeEnd,
                item.id, item.name, item.money, 1);
        }

        /// <summary>
        /// The callback's string array is not read; the buy window shows the stored item's icon and
        /// effect.
        /// </summary>
        private void OnRechargeEnd(string[] _ss)
        {
            buyShow.ToggleButton(false);
            buyShow.Open(item.icon, item.effect);
        }
    }
}
