/*
 * Draws one purchasable prop in the prop panel list. On click it checks the player's coins or
 * diamonds, then hands the item to the panel to buy and use on the target chosen when the panel
 * opened.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
	public class UIOnlineGamePropItem : MonoManager 
	{
        /// <summary>
        /// 道具图
        /// </summary>
		[SerializeField]
		private UISprite icon;

        /// <summary>
        /// 商品类型图对应的name:ByCoins/ByDiamonds
        /// </summary>
		[SerializeField]
		private UISprite buyIcon;

        /// <summary>
        /// 购买的数目
        /// </summary>
		[SerializeField]
		private UILabel buyNumber;

        /// <summary>
        /// 是不是VIP，不是的话是金币道具
        /// </summary>
		[SerializeField]
		private GameObject fevip;

        /// <summary>
        /// the prop item
        /// </summary>
		private MomoShopItem item;

        /// <summary>
        /// 设置商品
        /// </summary>
        /// <param name="_item">Item.</param>
        public void SetItem(MomoShopItem _item)
		{
			item = _item;
			UIUtilities.LoadIcon(icon, _item.icon);
			UIUtilities.LoadIcon(buyIcon, _item.PayTypeName, false);
			buyNumber.text = _item.PayNum.ToString();
			// The VIP marker is activated for every item, whatever its pay type.
			fevip.SetActive(true);
		}

		/// <summary>
		/// 点击商品
		/// </summary>
		public void OnItemClicked()
		{
			// The price is checked against coin or diamond by PayType. A shortfall shows a dialog
			// and stops here.
			if(item.PayType == MomoPlayerItemPaymentType.ByCoins && MomoClient.CurrentPlayer.Coins < item.coin)
			{
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogNoEnoughCoins, true);
				return ;
			}
			if(item.PayType == MomoPlayerItemPaymentType.ByDiamonds && MomoClient.CurrentPlayer.Diamonds < item.diamond)
			{
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogNoEnoughDiamond, true);
				return ;
			}
			// Does nothing when no prop panel instance exists.
			UIOnlineGameProp.SOnBuyAndUseProp(item);
		}
	}
}
