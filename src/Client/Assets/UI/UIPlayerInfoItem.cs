/*
 * One cell of the player-info grids, working in one of two modes. In mode 0 it is a character cell
 * that shows ownership and star level. In mode 1 it is a room-entry effect cell that shows
 * remaining days and a selection mark. Effect cells share a static callback: a click broadcasts
 * the chosen id and each subscribed cell updates its own highlight. Clicks act only on the current
 * player's own page.
 */
namespace UI
{
    using LorvaTo.Client;
    using LorvaTo.Ragerun;
    using System;
    using UnityEngine;

    public class UIPlayerInfoItem : MonoManager
    {
        [SerializeField]
        private UISprite icon;
        private MomoPlayerCharacterItem item = null;
        private MomoPlayer info = null;
        [SerializeField]
        private UISprite background;
        [SerializeField]
        private GameObject mask;
        /// <summary>
        /// Stays -1 until a SetItem call, and in that mode a click does nothing.
        /// </summary>
        private int modeTpye = -1;
        private const string HEADBACK_HAS = "Atlas004_093";
        private const string HEADBACK_NOHAS = "Atlas004_094";
        private const string BACK_SELETE = "Atlas005_060";
        private const string BACK_NOSELETE = "Atlas005_028";
        [SerializeField]
        private GameObject selete;
        private bool isSelected;
        private MomoShopItem shopItem = null;
        [SerializeField]
        private UISprite star;
        [SerializeField]
        private GameObject starMax;
        [SerializeField]
        private GameObject starNull;
        /// <summary>
        /// Pixel width per star; the star sprite is this times the level wide, so level 3 gives 54.
        /// </summary>
        private static int starWidth = 18;
        private const string TIME_FORMAT = "[fbf92b]{0}[-]天";
        /// <summary>
        /// Static multicast callback shared by the effect cells; each cell adds OnAnyItemClicked in
        /// SetItem and removes it on disable.
        /// </summary>
        private static UICallBack cb;
        /// <summary>
        /// Player whose items are checked; the grid sets it, and when it is null TargetPlayer uses
        /// the current player.
        /// </summary>
        public MomoPlayer thePlayer;
        [SerializeField]
        private UILabel usefulTime;

        protected override void fcOnDisable()
        {
            cb -= new UICallBack(this.OnAnyItemClicked);
            base.fcOnDisable();
        }

        private void OnAnyItemClicked(object[] _os)
        {
            if ((_os == null) || (_os.Length == 0))
            {
                return;
            }
            string str = _os[0].ToString();
            // Only the cell whose id matches is highlighted; the empty id sent on deselect matches
            // none, so every highlight clears.
            this.isSelected = this.shopItem.id.Equals(str);
            this.background.spriteName = !this.isSelected ? "Atlas005_028" : "Atlas005_060";
            this.selete.SetActive(this.isSelected);
        }

        public void OnItemClicked()
        {
            if (this.info == null)
            {
                return;
            }
            if (!MomoClient.CurrentPlayer.Id.Equals(this.info.Id))
            {
                return;
            }
            switch (this.modeTpye)
            {
                case 0:
                    UICharacterContent.OpenWithInfo(this.item);
                    return;

                case 1:
                    // Clicking an unselected cell previews its effect and broadcasts its id.
                    // Clicking the selected cell clears the chosen id and broadcasts an empty one.
                    if (!this.isSelected)
                    {
                        UIPlayerInfo.SOnCreatEffect(this.shopItem.id, this.shopItem.icon);
                        if (cb != null)
                        {
                            cb(new object[] { this.shopItem.id });
                        }
                        break;
                    }
                    UIPlayerInfo.SOnCreatEffect(string.Empty, string.Empty);
                    if (cb != null)
                    {
                        cb(new object[] { string.Empty });
                    }
                    break;

                default:
                    break;
            }
        }

        public bool SetItem(MomoPlayer _player, MomoPlayerCharacterItem _item)
        {
            this.info = _player;
            this.modeTpye = 0;
            this.item = _item;
            UIUtilities.LoadIcon(this.icon, _item.Image);
            // Owned characters, and those not for sale, are drawn from the player's own copy so
            // its level drives the stars; only these return true and are counted by the page.
            if (this.TargetPlayer.IsMyItem(_item.Id) || !_item.ForSale)
            {
                this.item = (MomoPlayerCharacterItem)this.TargetPlayer.GetMyItemById(_item.Id);
                // The star strip shows only from level 1 up to just below max. Level 0 shows the
                // empty marker instead, and max level shows the max marker.
                this.star.enabled = this.item.Level != 0 && !this.item.IsMaxLevel();
                this.star.width = starWidth * this.item.Level;
                this.background.spriteName = HEADBACK_HAS;
                this.starMax.SetActive(this.item.IsMaxLevel());
                this.starNull.SetActive(this.item.Level == 0);
                return true;
            }
            this.background.spriteName = HEADBACK_NOHAS;
            this.star.enabled = false;
            return false;
        }

        public void SetItem(MomoShopItem _item)
        {
            this.info = this.thePlayer;
            bool flag = this.TargetPlayer.IsMyShopItem(_item.id);
            this.isSelected = this.TargetPlayer.IsMySeleteShopItem(MomoShopItem.eItemCategory.RoomEnterEffect, _item.id);
            this.modeTpye = 1;
            this.shopItem = _item;
            // Removing before adding keeps a single subscription per cell when SetItem runs on it
            // again.
            cb = (UICallBack)Delegate.Remove(cb, new UICallBack(this.OnAnyItemClicked));
            cb = (UICallBack)Delegate.Combine(cb, new UICallBack(this.OnAnyItemClicked));
            this.selete.SetActive(this.isSelected);
            this.background.spriteName = !this.isSelected ? BACK_NOSELETE : BACK_SELETE;
            UIUtilities.LoadIcon(this.icon, _item.icon, false);
            UIUtilities.EnlargeUIWidgetIn(this.icon, 90);
            // Unowned effects are masked and show the shop item's num as days. Owned ones show the
            // days left before the player's copy expires.
            this.mask.SetActive(!flag);
            if (!flag)
            {
                this.usefulTime.text = string.Format(TIME_FORMAT, _item.num);
            }
            else
            {
                MomoShopItem shopItem = this.TargetPlayer.GetShopItem(_item.id);
                this.usefulTime.text = string.Format(TIME_FORMAT, MomoUtility.GetSurplusDayFromUnixTimestamp(shopItem.expireTime));
            }
            // A selected effect reports its id with no icon, which records the choice on the page
            // without changing the preview.
            if (this.isSelected)
            {
                UIPlayerInfo.SOnCreatEffect(this.shopItem.id, string.Empty);
            }
        }

        private MomoPlayer TargetPlayer
        {
            get
            {
                return ((this.thePlayer != null)? this.thePlayer : MomoClient.CurrentPlayer);
            }
        }
    }
}
