/*
 * Draws one scroll-list row for a character; its buttons forward to static handlers on
 * UICharacter. fcSetItem draws the row from the MomoPlayerCharacterItem held in its
 * UICharacterItemData. A null item gives an unknown placeholder. Otherwise one of four state
 * objects is shown by itemStatu, and rows that can be bought show either the coin or the diamond
 * price. The portrait, name and unlock icon are then loaded. UICharacterItemData keys the row by
 * the item Id or by a given string.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;

namespace UI
{
    public class UICharacterItem : UIScrollItem
    {
        #region 变量
        public GameObject unkonwObject;
        public GameObject loackObject;
        public GameObject unlockObject;
        public GameObject unseleteObject;
        public GameObject seleteObject;
        public UITexture man;
        public UISprite icon;
        public UILabel playerName;
        public UILabel lockedContent;
        public GameObject[] unlockBuys;
        public UILabel[] unlockBuyNumbers;
        #endregion

        #region 属性
        /// <summary>
        /// Casts the base itemData; this is null if the row was bound to another data type.
        /// </summary>
        public UICharacterItemData data
        {
            get { return itemData as UICharacterItemData; }
        }
        #endregion

        #region 方法
        public void OnOpenInformation()
        {
            UICharacter.SOnOpenInformation(this);
        }

        public void OnGoldBuy()
        {
            UICharacter.SOnGoldBuy(this);
        }
        public void OnDiamond()
        {
            UICharacter.SOnDiamondBuy(this);
        }
        public void OnSelectItem()
        {
            UICharacter.SOnSelect(this);
        }

        /// <summary>
        /// Replaces the data's item, then redraws; UpdateStatu redraws with the item already held.
        /// </summary>
        public void fcSetItem(MomoPlayerCharacterItem _data)
        {
            data.packageData = _data;
            fcSetItem();
        }

        public void UpdateStatu()
        {
            fcSetItem();
        }
        /// <summary>
        /// All five state objects are hidden first, so a reused row never keeps an earlier state.
        /// </summary>
        protected override void fcSetItem()
        {
            unkonwObject.SetActive(false);
            loackObject.SetActive(false);
            unlockObject.SetActive(false);
            unseleteObject.SetActive(false);
            seleteObject.SetActive(false);
            // A null item gets the placeholder name and default texture and stops before the
            // status and icon work.
            if (data.packageData == null)
            {
                unkonwObject.SetActive(true);
                playerName.text = GUIMessages.NounPleaseExpect;
                man.mainTexture = ResourceLoader.LoadCharacterTexture("00");
                man.MakePixelPerfect();
                return;
            }

            switch (data.packageData.itemStatu)
            {
                case MomoPlayerCharacterItem.eCharacterItemStatu.Locked:
                    loackObject.SetActive(true);
                    break;
                    
                case MomoPlayerCharacterItem.eCharacterItemStatu.Unlocked:
                    unlockObject.SetActive(true);
                    // Index 1 of unlockBuys and unlockBuyNumbers belongs to coin payment, index 0
                    // to any other payment type; both are hidden before one is shown.
                    unlockBuys[1].SetActive(false);
                    unlockBuys[0].SetActive(false);
                    if (data.packageData.FinalPaymentType == MomoPlayerItemPaymentType.ByCoins)
                    {
                        unlockBuys[1].SetActive(true);
                        unlockBuys[0].SetActive(false);
                        unlockBuyNumbers[1].text = data.packageData.FinalCost.ToString();
                    }
                    else
                    {
                        unlockBuys[0].SetActive(true);
                        unlockBuys[1].SetActive(false);
                        unlockBuyNumbers[0].text = data.packageData.FinalCost.ToString();
                    }
                    break;
                    
                case MomoPlayerCharacterItem.eCharacterItemStatu.Have:
                    unseleteObject.SetActive(true);
                    break;
                    
                case MomoPlayerCharacterItem.eCharacterItemStatu.Selete:
                    seleteObject.SetActive(true);
                    break;

                // An unknown status returns here, leaving the portrait, name and icon from any
                // earlier binding.
                default:
                    return;
            }
            // The texture object is renamed to the image identifier before that image is loaded
            // into it.
            man.name = data.packageData.Image.ToString();
            man.mainTexture = ResourceLoader.LoadCharacterTexture(data.packageData.Image);
            man.MakePixelPerfect();
            playerName.text = data.packageData.Name;

            UIUtilities.SetIconByItemUnlockCategory(icon, data.packageData.UnlockCategory, data.packageData.UnlockRequirement);
            UIUtilities.EnlargeSprite(icon, 48, 48);
        }

        bool IsMyItem(int id)
        {
            return MomoClient.Instance.CurrentUser.PlayerInfo.IsMyItem(id);
        }
        #endregion
    }

    /// <summary>
    /// The string constructor leaves packageData null, which fcSetItem draws as the placeholder
    /// row.
    /// </summary>
    public class UICharacterItemData : IUIScrollItemData
    {
        /// <summary>
        /// IDData comes from the item Id, so _data must not be null here.
        /// </summary>
        public UICharacterItemData(MomoPlayerCharacterItem _data)
        {
            packageData = _data;
            IDData = _data.Id.ToString();
        }
        public UICharacterItemData(string _id)
        {
            IDData = _id;
        }
        #region 变量
        #endregion

        #region 属性
        public MomoPlayerCharacterItem packageData;

        public int IDScroll
        {
            get;
            set;
        }
        public string IDData
        {
            get;
            set;
        }
        #endregion
    }
}
