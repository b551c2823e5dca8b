/*
 * Popup listing first-recharge rewards from a flat array of alternating icon and count strings;
 * its recharge button opens the shop on the diamond tab and closes the popup.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;

namespace UI
{
	public class UIFirstRecharge : MonoManager
	{
		[SerializeField]private UIFirstRechargeItem[] items;
		
		
		public void OnInit(string[] _reward)
		{
			fcSetActive(true);
			// Reads two entries per item into consecutive slots; a trailing odd entry and pairs
			// beyond items.Length are skipped, so 5 entries fill two items.
			for(int i=0,j=0;i<_reward.Length&&(i+1<_reward.Length&&j<items.Length);i+=2,j++)
			{
				items[j].SetItem(_reward[i],_reward[i+1]);
			}
		}
		
		public void OnRecharge()
		{
			UIShop.lastChannel=MomoShopItem.eShopItemType.Diamond;
			UIManager.SPushViewController("UIPShop",true);
			OnClose();
		}
		
		public void OnClose()
		{
			fcSetActive(false);
		}
	}
}
