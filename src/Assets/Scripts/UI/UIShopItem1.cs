/*
 * Scroll-list row for skin and gift-package shop items, read from the same UIShopItemData. Skins
 * show a character texture and are bought directly. Gift packages show an icon and are sent to a
 * friend: Buy checks the payment amount and pushes the friend selection view with OnSelectedEnd as
 * its callback. OnSelectedEnd then asks for confirmation, and OnsureBuy sends the gift to the
 * stored friend.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;

namespace UI
{
	public class UIShopItem1 : UIScrollItem {
		
		
		public UISprite icon;
		public UITexture texture;
		public UISprite buyIcon;
		public UILabel buyNumber;
		public UILabel buyType;
		public UILabel names;

		[SerializeField]
		private GameObject vip;
		
		private UIShopItemData data
		{
			get { return(UIShopItemData)this.itemData; }
		}
		
		protected override void fcSetItem()
		{
			// Only these two categories switch icon and texture visibility and set the button
			// text; for any other category those keep their previous state.
			switch (data.packageData.Category)
			{
			case MomoShopItem.eItemCategory.Skin:
				icon.gameObject.SetActive(false);
				texture.gameObject.SetActive(true);
				texture.mainTexture = ResourceLoader.LoadCharacterTexture(data.packageData.icon);
				UIUtilities.EnlargeUIWidgetByHeight(texture , 170);
				buyType.AutoString = "UI_SHOP_BUTTON_BUY";
				break;
			case MomoShopItem.eItemCategory.ShopGiftPackage:
				icon.gameObject.SetActive(true);
				texture.gameObject.SetActive(false);
				UIUtilities.LoadIcon(icon, data.packageData.icon);
				buyType.AutoString = "UI_SHOP_BUTTON_GIVE";
				break;
			}

			vip.SetActive (data.packageData.vip > 0);
			names.text=data.packageData.name;
			UIUtilities.LoadIcon(buyIcon, data.packageData.PayTypeName, false);
			buyNumber.text = data.packageData.PayNum.ToString();
		}
		
		public void OnOpenDetail()
		{
			switch (data.packageData.Category)
			{
			case MomoShopItem.eItemCategory.Skin:
				// Skin details are given the item id rather than the icon name.
				UIShop.SOpenSkinDetails(data.packageData.name,data.packageData.id,data.packageData.effect.ToString());
				break;
			case MomoShopItem.eItemCategory.ShopGiftPackage:
				UIShop.SOpenListDetails(data.packageData.name,data.packageData.description);
				break;
			}
		}

		private string seleteFriend;
		
		public void Buy()
		{
			if (data.packageData.vip > MomoClient.CurrentPlayer.vipGrade)
			{
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogVIPExclusiveGoods, true);
				return;
			}
			
			switch (data.packageData.Category)
			{
			case MomoShopItem.eItemCategory.Skin:
				UIShop.SBuyItem(data.packageData, 1);
				break;
				
			case MomoShopItem.eItemCategory.ShopGiftPackage:
				if(!UIViewController.CheckPaymentAmount(data.packageData.PayType , data.packageData.PayNum))
				{
					return;
				}
				UISelecteFriend.onSelecte=new UICallBack(OnSelectedEnd);
				UIManager.SPushViewController ("UIWSelecteFriend" , false);
				break;

			}
		}

		private void OnSelectedEnd(object[] _o)
		{
			// A null or empty result ends the flow with nothing sent. Otherwise entry 0 is kept
			// for OnsureBuy, and entry 1 fills the confirmation text together with the price.
			if(_o==null||_o.Length==0)
			{
				return;
			}
			seleteFriend=_o[0].ToString();
			string content=string.Format(GUIMessages.DialogSureBugShopGiftPackageFormat,data.packageData.PayNum,_o[1]);
			DialogWindow.Instance.ShowDialog (DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,content,OnsureBuy,null);
		}

		private void OnsureBuy(DialogWindow.ButtonType _b)
		{
			UIShop.SOnSendToFriend(seleteFriend,data.packageData.id,data.packageData.PayType,data.packageData.PayNum);
		}
	}
}
