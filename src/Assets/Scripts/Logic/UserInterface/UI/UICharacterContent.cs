/*
 * Shows one character's detail page. The static OpenWithInfo and OpenWithBuy store the character
 * and a mode in static fields and push the view; StartWhenAllReady reads those fields to fill the
 * info panel, build the animated model and show the info or buy root. From this page the player
 * can upgrade stars, select, buy, or preview skins. Skin previews only change the model; the
 * choice goes to the server when the return button runs StartSkinOpreat, which then pops the view.
 * fcOnDestroy resets the static fields.
 */
using System;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UnityEngine;

namespace UI
{
    public class UICharacterContent : UIViewController
    {
        /// <summary>
        /// Static, so the openers can set it before the view exists; every handler here reads it.
        /// </summary>
        static MomoPlayerCharacterItem item;

        [SerializeField] private GameObject rootShow;
        [SerializeField] private GameObject rootbuy;
        [SerializeField] private GameObject details;
        [SerializeField] private Transform character;
        [SerializeField] private UILabel characterContent;
        [SerializeField] private UILabel characterName;
        [SerializeField] private UICharacterBuyWindow buyShow;
        [SerializeField] private UICharacterContentInfo infomation;
        [SerializeField] private UICharacterContentSkin skin;
        /// <summary>
        /// True once any skin has been previewed; while it is false, StartSkinOpreat skips all skin
        /// handling.
        /// </summary>
        bool isSeleteSkin = false;
        /// <summary>
        /// The spawned model under character; SetManBody destroys it before creating a new one.
        /// </summary>
        private GameObject currentMode;
        MomoPlayerCharacterSkin currentSkin;//在选皮肤界面中选中的皮肤

        #region 静态跳转事件
        /// <summary>
        /// Mode read by StartWhenAllReady: 0 shows the info root, 1 shows the buy root, and -1 (the
        /// value after fcOnDestroy) shows nothing.
        /// </summary>
        static int openType = -1;
        /// <summary>
        /// A null item is ignored, so the view is not pushed and the earlier static state stays.
        /// </summary>
        public static void OpenWithInfo(MomoPlayerCharacterItem _item)
        {
            if (_item == null)
            {
                return;
            }
            openType = 0;
            item = _item;
            UIManager.SPushViewController("UIPCharacterInfomation", true);
        }

        public static void OpenWithBuy(MomoPlayerCharacterItem _item)
        {
            
            if (_item == null)
            {
                return;
            }
            openType = 1;
            item = _item;
            UIManager.SPushViewController("UIPCharacterInfomation", true);
        }

        #endregion

        #region 实例跳转事件
        public void OpenDetails()
        {
            details.SetActive(true);
        }

        public void CloseDetails()
        {
            details.SetActive(false);
        }

        /// <summary>
        /// Stores the character Id in UICharacter.focusItemId when an item is set, then pushes the
        /// character shop.
        /// </summary>
        public void OnEnterCharacterShop()
        {
            if(item!=null)
            {
                UICharacter.focusItemId = item.Id;
            }
            UIManager.SPushViewController("UIPCharacter", true);
        }

        /// <summary>
        /// An owned character opens the shop on its skin channel; a character not owned opens the
        /// character shop with this one focused.
        /// </summary>
        public void OnEnterShop()
        {
            if (item == null)
            {
                return;
            }
            if (MomoClient.CurrentPlayer.IsMyItem(item.Id))
            {
                UIShop.lastChannel = MomoShopItem.eShopItemType.Skin;
                UIManager.SPushViewController("UIPShop", true);
            }
            else
            {
                UICharacter.focusItemId = item.Id;
                UIManager.SPushViewController("UIPCharacter", true);
            }
        }
        #endregion

        #region 界面事件

        /// <summary>
        /// Re-registers the return button, then stops early if there is no item or mode. Otherwise
        /// it fills the page and shows the root for openType, skipping a missing rootbuy in mode 1.
        /// The select voice plays in either mode.
        /// </summary>
        protected override void StartWhenAllReady()
        {
            ReSetReturnLast();
            if (item == null)
            {
                return;
            }
            if (openType < 0)
            {
                return;
            }
            SetInfo();
            switch(openType)
            {
                case 0:
                    rootShow.SetActive(true);
                    break;
                case 1:
                    if(rootbuy != null)
                    {
                        rootbuy.SetActive(true);
                    }
                    break;
            }

            GlobalAudioPlay.PlayAudio(ResourceLoader.LoadPersonalAudio(item.Code, "audio_selectRole"));
        }

        protected override void fcOnEnable()
        {
            // Re-registers the return button half a second after enabling, in addition to the call
            // in StartWhenAllReady.
            base.Invoke("ReSetReturnLast", 0.5f);
            base.fcOnEnable();
        }

        protected override void fcOnDestroy()
        {
            // After this reset, a later push without an opener call returns early in
            // StartWhenAllReady.
            item = null;
            openType = -1;
            base.fcOnDestroy();
        }

        #endregion

        #region list项选择
        private void SetInfo()
        {
            //基础信息
            infomation.OnOpen(item);
            //模型
            SetManBody();
        }

        /// <summary>
        /// Shows the character's text and picks the model code. It uses the item's Code unless the
        /// player's current skin has that Code as its OriginalCode; then it uses the skin's Code.
        /// Example: for item Code X, a current skin with OriginalCode X and Code Y loads body Y,
        /// while a skin of another character leaves X.
        /// </summary>
        public void SetManBody()
        {
            if(item == null)
            {
                return;
            }
            string _bodyCode = item.Code;
            characterContent.text = item.Description;
            characterName.text = item.Name;
            MomoPlayerCharacterSkin _curSkin = MomoClient.CurrentPlayer.CurrentSkin;
            if(_curSkin != null && _curSkin.OriginalCode.Equals(item.Code))
            {
                _bodyCode = _curSkin.Code;
            }
            SetManBody(_bodyCode);
        }

        public void SetManBodyOnSelecte(string _skin)
        {
            SetManBody(_skin);
        }

        /// <summary>
        /// Destroys the previous model, falls back to item.Code when the code is null or empty, and
        /// loads that body. A loaded instance goes under character at the local origin with no
        /// rotation and a scale of 35 by 35 with Z 0, and its PlayerSpineAnimator starts.
        /// </summary>
        private void SetManBody(string _bodyCode)
        {
            if (currentMode)
            {
                Destroy(currentMode);
            }

            _bodyCode = !string.IsNullOrEmpty(_bodyCode) ? _bodyCode : item.Code;
            UnityEngine.Object _res = ResourceLoader.LoadBody(_bodyCode);

            if (_res != null)
            {
                currentMode = Instantiate(_res) as GameObject;
            }

            if (currentMode)
            {
                currentMode.name = item.Name;
                currentMode.transform.parent = character;
                currentMode.transform.localPosition = Vector3.zero;
                currentMode.transform.localRotation = new Quaternion();
                currentMode.transform.localScale = new Vector3(35, 35, 0);
                currentMode.GetComponent<PlayerSpineAnimator>().StartAutoAnimation();
            }
        }

        /// <summary>
        /// The return button calls ReturnLast by name, which applies the skin choice before
        /// leaving.
        /// </summary>
        private void ReSetReturnLast()
        {
            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
        }

        private void ReturnLast()
        {
            StartSkinOpreat();
        }
        #endregion

        #region 升星
        /// <summary>
        /// Opens a loading overlay and starts UpgradeStar for this character; OnMomoUpgradeStar and
        /// OnMomoUpgradeStarFailed close it.
        /// </summary>
        public void OnUpgradeStar()
        {
            if (item == null)
            {
                return;
            }
            UILoading.Open();
            base.StartCoroutine(MomoClient.Instance.UpgradeStar(this, item.Id));
        }

        /// <summary>
        /// Refreshes skill info, operation buttons and stars from the static item, not from the
        /// parameter.
        /// </summary>
        protected void OnMomoUpgradeStar(MomoPlayerCharacterItem _character)
        {
            UILoading.Close();
            GlobalAudioPlay.PlayAudio("ui_shengxing");            
            DialogWindow.SShowSimpleDialog(GUIMessages.DialogUpstarSuccess);

            infomation.SetSkillInfo(item);
            infomation.SetOpreat(item);
            infomation.SetStar(true, item);
        }
        protected void OnMomoUpgradeStarFailed(MomoRequestResult result)
        {
            UILoading.Close();
            string _error = string.Format(GUIMessages.FailUpgradeStarFormat, MomoClient.Instance.ReturnErrorMessage(result));
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, _error, null);
        }
        #endregion
        #region 选中
        public void OnSelect()
        {
            if(item == null)
            {
                return;
            }
            UILoading.Open();
            base.StartCoroutine(MomoClient.Instance.SelectItem(this, item.Id));
        }

        protected void OnMomoSelectedItem()
        {
            GlobalAudioPlay.PlayAudio(ResourceLoader.LoadPersonalAudio(item.Code, "audio_selectRole"));
            UILoading.Close();
            infomation.SetOpreat(item);
        }
        protected void OnMomoSelectItemFailed(MomoRequestResult result)
        {
            UILoading.Close();
            string _error = string.Format(GUIMessages.FailSetCharacterFormat, MomoClient.Instance.ReturnErrorMessage(result));
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, _error, null);
        }
        #endregion
        #region 皮肤
        /// <summary>
        /// Swaps the info panel for the skin panel, passing this page so the panel can report
        /// choices back through OnSeleteSkin.
        /// </summary>
        public void OnOpenSkin()
        {
            infomation.OnClose();
            skin.OnOpen(item,this);
        }

        public void OnCloseSkin()
        {
            infomation.OnOpen(item);
            skin.OnClose();
        }

        /// <summary>
        /// Preview only: records the skin and rebuilds the model. A null skin passes an empty code,
        /// which SetManBody turns into the bare character.
        /// </summary>
        public void OnSeleteSkin(MomoPlayerCharacterSkin _skin)
        {
            isSeleteSkin = true;
            currentSkin = _skin;
            SetManBodyOnSelecte(_skin != null ? _skin.Code : string.Empty);
        }

        /// <summary>
        /// On success, stores the skin as the player's selected one and rebuilds the model from it;
        /// on failure, shows the result. The view is popped either way.
        /// </summary>
        void OnSeleteSkinEnd(MomoRequestResult _result)
        {
            UILoading.Close();
            if(_result!=null && _result.IsSuccessful)
            {
                MomoClient.CurrentPlayer.SetSelectedSkin(currentSkin);
                SetManBody();
            }
            else
            {
                DialogWindow.SShowSimpleRequestResult(_result);
            }
            UIManager.SPopViewController();
        }

        void OnCancleSelectedSkinEnd(MomoRequestResult _result)
        {
            UILoading.Close();

            if (_result != null && _result.IsSuccessful)
            {
                MomoClient.CurrentPlayer.SetSelectedSkin(null);
                SetManBody();
            }
            else
            {
                DialogWindow.SShowSimpleRequestResult(_result);
            }
            UIManager.SPopViewController();
        }

        /// <summary>
        /// The while loop is a breakable block: every path ends in break or return, so it runs at
        /// most once. Wearing needs a non-empty code, an original item, ownership of that character
        /// and of the skin, and a current skin that is null or has another Code. Removing needs a
        /// current skin whose OriginalCode is this item's Code. Request paths return and leave the
        /// overlay to the End handler; every other path closes it and pops here. Example:
        /// previewing the skin already worn reaches the last break and pops without a request.
        /// </summary>
        void StartSkinOpreat()
        {
            UILoading.Open();
            while (isSeleteSkin)
            {
                if (currentSkin != null)       //穿戴皮肤
                {
                    if(string.IsNullOrEmpty(currentSkin.Code))
                    {
                        break;
                    }
                    if(currentSkin.OriginalItem == null)
                    {
                        break;
                    }

                    if(!MomoClient.CurrentPlayer.IsMyItem(currentSkin.OriginalItem.Id, MomoPlayerItemCategory.Character))
                    {
                        break;
                    }

                    if (!MomoClient.CurrentPlayer.IsMySkin(currentSkin.Code))
                    {
                        break;
                    }
              
                    if (MomoClient.CurrentPlayer.CurrentSkin == null)
                    {
                        MomoShopItem.OnSeleteSkin(currentSkin, OnSeleteSkinEnd);
                        return;
                    }
                    else if (MomoClient.CurrentPlayer.CurrentSkin != null && !MomoClient.CurrentPlayer.CurrentSkin.Code.Equals(currentSkin.Code))
                    {
                        MomoShopItem.OnSeleteSkin(currentSkin, OnSeleteSkinEnd);
                        return;
                    }

                }
                else//脱掉皮肤
                {
                    if (MomoClient.CurrentPlayer.CurrentSkin == null)
                    {
                        break;
                    }

                    if (item == null)
                    {
                        break;
                    }

                    if (MomoClient.CurrentPlayer.CurrentSkin != null && !MomoClient.CurrentPlayer.CurrentSkin.OriginalCode.Equals(item.Code))
                    {
                        break;
                    }
                    if(MomoClient.CurrentPlayer.CurrentSkin != null)
                    {
                        MomoShopItem.OnCancleSelectedSkin(OnCancleSelectedSkinEnd);
                        return;
                    }
                }
                break;
            }
            UILoading.Close();
            UIManager.SPopViewController();
        }
        #endregion

        #region 购买
        /// <summary>
        /// Runs CheckPaymentAmount first; ByCoins goes to OnGoldBuy, and every other payment type
        /// goes to OnDiamondBuy.
        /// </summary>
        public void OnBuy()
        {
            if(!CheckPaymentAmount(item.FinalPaymentType, item.FinalCost))
            {
                return;
            }
            if(item.FinalPaymentType == MomoPlayerItemPaymentType.ByCoins)
            {
                OnGoldBuy();
            }
            else
            {
                OnDiamondBuy();
            }
        }

        public void OnGoldBuy()
        {
            //金币
            if (MomoClient.CurrentPlayer.Coins < item.UnlockedCoinCost)
            {
                string _error = string.Format(GUIMessages.FailBuyItemFormat, GUIMessages.DialogNoEnoughCoins);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, _error, null);
                return;
            }
            int _cost = item.FinalCost;
            // Price text is the cost followed by a fixed currency word, so a cost of 80 gives 80
            // then that word.
            string _s1 = string.Format("{0}金币", _cost);

            SureBuy(_s1, new DialogWindow.DialogWindowButtonCallBack(this.SureGoldBuyCB));
        }

        /// <summary>
        /// A diamond balance below FinalCost shows an error; otherwise it asks for confirmation
        /// with SureDiamondBuyCB as the callback.
        /// </summary>
        public void OnDiamondBuy()
        {
            //钻石   
            int _cost = item.FinalCost;
            if (MomoClient.CurrentPlayer.Diamonds < _cost)
            {
                string _error = string.Format(GUIMessages.FailBuyItemFormat, GUIMessages.DialogNoEnoughDiamond);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, _error, null);
                return;
            }
            string _s1 = string.Format("{0}钻石", _cost);
            SureBuy(_s1, SureDiamondBuyCB);
        }


        /// <summary>
        /// Opens a waiting overlay, records the purchase and starts BuyCharacter by coins with the
        /// Id as a string and the NeedUnlock flag; OnMomoBoughtItem or OnMomoBuyItemFailed close
        /// the overlay.
        /// </summary>
        private void SureGoldBuyCB(DialogWindow.ButtonType buttonType)
        {
            //金币
            UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingBuyItemInProgress);
            GameAnalytics.BoughtMomoPlayerItem(item);
            base.StartCoroutine(MomoClient.Instance.BuyCharacter(this, MomoPlayerItemPaymentType.ByCoins, item.Id.ToString(), item.NeedUnlock));
        }

        private void SureDiamondBuyCB(DialogWindow.ButtonType buttonType)
        {
            //钻石
            UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingBuyItemInProgress);
            GameAnalytics.BoughtMomoPlayerItem(item);
            base.StartCoroutine(MomoClient.Instance.BuyCharacter(this, MomoPlayerItemPaymentType.ByDiamonds, item.Id.ToString(), item.NeedUnlock));
        }

        /// <summary>
        /// Fills the confirmation format's slots 0, 1 and 2 with the price text, category text and
        /// name, and shows it with OK and Cancel.
        /// </summary>
        private void SureBuy(string _s1, DialogWindow.DialogWindowButtonCallBack _cb)
        {
            string _itemCategory = GetItemCategoryText(item.CategoryId);
            string _itemName = item.Name;

            string _format = GUIMessages.DialogBuyItemConfirmationFormat;
            string _message = string.Format(_format, _s1, _itemCategory, _itemName);
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, _message, _cb);
        }

        /// <summary>
        /// Character and UnlockCoins get their nouns; any other category gives an empty string.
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

        /// <summary>
        /// Shows the success popup with the item image and refreshes the info panel's operation
        /// buttons.
        /// </summary>
        protected void OnMomoBoughtItem(MomoPlayerItemPaymentInfo payment)
        {
            UILoading.Close();
            buyShow.Open(item.Image);
            
            infomation.SetOpreat(item);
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
