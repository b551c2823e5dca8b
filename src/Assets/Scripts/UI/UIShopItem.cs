/*
 * Scroll-list row for a shop item. UIShopItemData wraps a MomoShopItem and keys it by the item id,
 * and UIShopItem reads it back through itemData. fcSetItem fills the name, icons, price and a
 * quantity label chosen by item category. Buy and Details route to UIShop's static entry points
 * according to the category.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;

namespace UI
{
	public class UIShopItemData:IUIScrollItemData
	{
		#region IUIScrollItemData implementation
		public int  IDScroll{ get; set; }
		public string IDData{ get; set; }
		#endregion
		public MomoShopItem packageData;
		
		public UIShopItemData(MomoShopItem _data)
		{
			packageData = _data;
			IDData=_data.id;
		}

	}

	public class UIShopItem : UIScrollItem {


		private const string SHOP_NUMBER_FORMAT = "UIShop_Sprite_Number{0}";

		public UISprite icon;
		public UISprite buyIcon;
		public UnityEngine.GameObject buyIconBack;
		public UILabel buyNumber;
		public UILabel boxNumber;
		public UILabel persion;
		[SerializeField]
		private UILabel		names;
		[SerializeField]
		private GameObject	vip;

		public UIShopItemData data
		{
			get { return (UIShopItemData)this.itemData; }
		}
		
		public void Buy()
		{
			// Items above the player's VIP grade are refused: an item needing grade 3 is blocked
			// for a grade 2 player, while grade 0 items are open to everyone.
			if (data.packageData.vip > MomoClient.CurrentPlayer.vipGrade)
			{
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogVIPExclusiveGoods, true);
				return;
			}

			switch ((MomoShopItem.eItemCategory)data.packageData.category)
			{
				// Diamond items go through the recharge path; every other category is bought with
				// a quantity of 1.
				case MomoShopItem.eItemCategory.Diamond:
					UIShop.SOnRechange(data.packageData);
					break;
					
				default:
					UIShop.SBuyItem(data.packageData, 1);
					break;
			}
		}

		public void Details(Transform _pos)
		{
			switch ((MomoShopItem.eItemCategory)data.packageData.category)
			{
				case MomoShopItem.eItemCategory.RoomEnterEffect:
					UIShop.SOpenEffectDetails(data.packageData.name,data.packageData.icon,data.packageData.effect.ToString());
					break;
					
				default:
					UIShop.SOpenContentDetails(data.packageData.name,data.packageData.description);
					break;
			}
		}

		protected override void fcSetItem()
		{
			persion.text = string.Empty;
			names.text = data.packageData.name;
			vip.SetActive (data.packageData.vip > 0);

			UIUtilities.LoadIcon(icon, data.packageData.icon);
			
			UIUtilities.EnlargeUIWidgetByHeight(icon ,110,true);
			
			UIUtilities.LoadIcon(buyIcon, data.packageData.PayTypeName, false);
			buyNumber.text = data.packageData.PayNum.ToString();
			buyIconBack.SetActive(false);

			string persionString;

			switch ((MomoShopItem.eItemCategory)data.packageData.category)
			{
				case MomoShopItem.eItemCategory.ExpRate:
				case MomoShopItem.eItemCategory.CoinRate:
				case MomoShopItem.eItemCategory.ExpCoinRate:
					boxNumber.text = "x1";
					// Rate effects are fractions shown as truncated percentages: 0.5 shows 50% and
					// 0.155 shows 15%.
					persionString = ((int)(data.packageData.effect * 100)).ToString();
					persion.text = persionString + "%";
					break;
				case MomoShopItem.eItemCategory.ChangeName:
					boxNumber.text = "x1";
					break;
				case MomoShopItem.eItemCategory.RoomEnterEffect:
					buyIconBack.SetActive(true);
					boxNumber.text=data.packageData.effect+GUIMessages.NounDays;
					break;
				default:
					// Other categories show the effect as a whole count, so 3 shows x3.
					boxNumber.text = "x" + (int)data.packageData.effect;
					break;
			}
		}
		
		private void DestroyChild(Transform _t)
		{
			while(_t.childCount>0)
			{
				Destroy(_t.GetChild(0).gameObject);
				// Destroy only takes effect at the end of the frame, so the child is also detached
				// to lower childCount and let the loop end.
				_t.GetChild(0).parent=null;
			}
		}

		
	}
}
