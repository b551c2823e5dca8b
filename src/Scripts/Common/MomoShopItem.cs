/*
 * Holds one shop entry built from server data, and a static catalogue of entries grouped by shop
 * tab. AddOneItem maps each entry's numeric category to an eShopItemType through CategoryToType,
 * stores that type on the entry and appends it to that tab's list. The GetShopItemData overloads
 * read from the same dictionary by tab, by id or by category. The skin and enter-room-effect
 * helpers start MomoClient coroutines on the shared NetWorkTransceiver and register the caller's
 * callback under a message key, and their End handlers pass the result on through ExtCallback
 * under that key.
 */
using System;
using System.Collections.Generic;
using LorvaTo.Server.Configs;

namespace LorvaTo.Client
{
	public class MomoShopItem : MomoData, IComparable
	{
		public enum eShopItemType{
			Coin=0,
			Items=1,
			RoomEnterEffect=2,
			Skin = 3,
			Diamond = 4,
			GiftPackage = 5,
			GameRoomProp = 6,
			Other = 7
		}
		/// <summary>
		/// Raw category codes kept in the int category field; a code with no member here still
		/// casts, and CategoryToType then maps it to Other.
		/// </summary>
		public enum eItemCategory{
			ExpRate = 2,
			CoinRate = 3,
			ExpCoinRate = 4,
			ChangeName = 5,
			Hron = 6,
			Coin = 7,
			HP = 8,
			WordColor = 9,
			GameRoomProp = 10,
			RoomEnterEffect = 11,
			Skin = 12,
			ShopGiftPackage = 13,
			Diamond = 99,
		}
//		计价方式  
//		0:钻石 
//		1:金币 
//		2:人名币
		private const int PAY_BY_DIAMONDS = 0;
		private const int PAY_BY_COINS = 1;
		private const int PAY_BY_MONEY = 2;


		public int category;
		public int forsale;
		public int paytype;
		public int coin;
		public int diamond;
		public int money;
		public int discount;
		public int num;
		public int status;
		public int vip;
		public float effect;
		public string id;
		public string name;
		public string icon;
		public string description;
		public string sortno;
		public int expireTime;
		public eShopItemType type;

		public MomoShopItem(){}

		/// <summary>
		/// Creates the catalogue before any static member runs, so AddOneItem and the lookups never
		/// meet a null dictionary.
		/// </summary>
		static MomoShopItem(){
			shopItems = new Dictionary<eShopItemType, List<MomoShopItem>>();
		}

		private static NetWorkTransceiver netWork{
			get{
				return NetWorkTransceiver.netWork;
			}
		}

		// 同一个分类下面，物品不能重复
		public static void AddOneItem(MomoShopItem _shop){
			// Null entries and entries without an id are dropped, because every lookup below calls
			// Equals on each stored item's id.
			if (_shop == null) {
				return;
			}
			if (string.IsNullOrEmpty(_shop.id)) {
				return;
			}
			eItemCategory cat  = (eItemCategory)_shop.category;
			// Example: category 8 (HP) maps to Items, while 12 (Skin) has no case in
			// CategoryToType and lands in Other.
			eShopItemType _type = CategoryToType(cat);
			_shop.type = _type;
			if(!shopItems.ContainsKey(_type))
			{
				shopItems.Add(_type, new List<MomoShopItem>());
			}
			OnAddOrUpdate(shopItems[_type],_shop);
		}

		/// <summary>
		/// Only adds: an entry whose category and id match one already in the list is ignored, so
		/// the first copy stays and later data for that id is not applied.
		/// </summary>
		private static void OnAddOrUpdate(List<MomoShopItem> _ls , MomoShopItem _data){
			for (int i = 0; i < _ls.Count; i++) {
				if (_ls[i].category==_data.category && _ls[i].id.Equals(_data.id)) {
					return;
				}
			}
			_ls.Add(_data);
		}

		/// <summary>
		/// Returns the stored list itself, or null when no item of that tab has been added.
		/// </summary>
		public static List<MomoShopItem> GetShopItemData(eShopItemType _category){
			if(shopItems.ContainsKey(_category))
			{
				return shopItems[_category];
			}
			return null;
		}

		/// <summary>
		/// Scans every tab in dictionary order and returns the first item with that id, so if one
		/// id sits under two tabs the result depends on that order.
		/// </summary>
		public static MomoShopItem GetShopItemData(string id){

			foreach(KeyValuePair<eShopItemType, List<MomoShopItem>> pair in shopItems)
			{
				for (int i = 0; i < pair.Value.Count; i++) {
					if (pair.Value[i].id.Equals(id)) {
						return pair.Value[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Narrows the search to the tab the category maps to, but matches on id alone inside it,
		/// so an item of another category in the same tab can be returned.
		/// </summary>
		public static MomoShopItem GetShopItemData(string id, eItemCategory category){
			eShopItemType _type = CategoryToType(category);
			if(shopItems.ContainsKey(_type))
			{
				List<MomoShopItem> _items = shopItems[_type];
				for (int i = 0; i < _items.Count; i++) {
					if (_items[i].id.Equals(id)) {
						return _items[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first item of exactly this category that isClosed does not block; for HP it
		/// searches the Items list and skips ExpRate entries and closed HP entries.
		/// </summary>
		public static MomoShopItem GetShopItemData(eItemCategory _category){
			eShopItemType _type = CategoryToType(_category);
			if (!shopItems.ContainsKey(_type)) {
				return null;
			}
			List<MomoShopItem> _items = shopItems[_type];
			if (_items == null) {
				return null;
			}
			for (int i = 0; i < _items.Count; i++) {
				if(_items[i]==null){
					continue;
				}
				if (_items[i].category==(int)_category && !_items[i].isClosed) {
					return _items[i];
				}
			}
			return null;
		}

		public static void OnBuyItem(string _id, int _num, int _type){
		}

		/// <summary>
		/// Sets the enter room effect.
		/// </summary>
		/// <param name="_id">_id.</param>
		/// <param name="_cb">_cb.</param>
		public static void OnSeltetEnterRoomEffect(string _id, MomoClientCallBack _cb){
			// The callback is registered before the request starts; OnBuyItemEnd later hands the
			// result to ExtCallback under this same key.
			AddOneClientCallback(MomoClientMessages.OnMomoSeleteEnterRoomEffect, _cb);
			netWork.StartCoroutine (MomoClient.Instance.OnSeleteEnterRoomEffect (netWork, _id, new MomoClientCallBack (OnBuyItemEnd)));
		}

		public static void OnCancleSelectedEnterRoomEffect(){
			netWork.StartCoroutine (MomoClient.Instance.OnCancleSelectedEnterRoomEffect(netWork));
		}

		public static void OnBuyItemEnd(MomoRequestResult _result){
			ExtCallback(MomoClientMessages.OnMomoSeleteEnterRoomEffect, _result);
		}
		/// <summary>
		/// The skin goes into the single static skin field so OnSeleteSkinEnd can apply it when the
		/// answer arrives; that field holds the skin of the latest call.
		/// </summary>
		public static void OnSeleteSkin(MomoPlayerCharacterSkin _skin, MomoClientCallBack _cb){
			skin = _skin;
			AddOneClientCallback(MomoClientMessages.OnMomoSelecetSkin, _cb);
			netWork.StartCoroutine (MomoClient.Instance.SeleteSkin (netWork, skin.Code, new MomoClientCallBack (OnSeleteSkinEnd)));
		}
		// 增加一个状态，让战机上面显示
		private static void OnSeleteSkinEnd(MomoRequestResult _result){
			// On success the player's selected skin is updated; on failure or a null result a
			// dialog shows the result. The registered callback runs in both cases.
			if (_result!=null && _result.IsSuccessful) {
				MomoClient.CurrentPlayer.SetSelectedSkin(skin);
			}else{
				DialogWindow.SShowSimpleRequestResult(_result);
			}
			ExtCallback(MomoClientMessages.OnMomoSelecetSkin, _result);
		}

		public static void OnCancleSelectedSkin(MomoClientCallBack _cb){
			AddOneClientCallback(MomoClientMessages.OnMomoCancleSelectSkin, _cb);
			netWork.StartCoroutine (MomoClient.Instance.CancleSelectedSkin (netWork, new MomoClientCallBack (OnCancleSelectedSkinEnd)));
		}
		/// <summary>
		/// Same flow as OnSeleteSkinEnd, except that success clears the selected skin by passing
		/// null.
		/// </summary>
		private static void OnCancleSelectedSkinEnd(MomoRequestResult _result){
			if (_result!=null && _result.IsSuccessful) {
				MomoClient.CurrentPlayer.SetSelectedSkin(null);
			}else{
				DialogWindow.SShowSimpleRequestResult(_result);
			}
			ExtCallback(MomoClientMessages.OnMomoCancleSelectSkin, _result);
		}

		private static MomoPlayerCharacterSkin skin;
		private static string[] CloseItemIds;

		private static Dictionary<eShopItemType, List<MomoShopItem>> shopItems;

		/// <summary>
		/// Categories with no case, such as ChangeName (5) and Skin (12), stay at Other.
		/// </summary>
		private static eShopItemType CategoryToType(eItemCategory category){
			eShopItemType  _type = eShopItemType.Other;
			switch ((MomoShopItem.eItemCategory)category) {
			case eItemCategory.Coin:
				_type = eShopItemType.Coin;
				break;
			case eItemCategory.GameRoomProp:
				_type = eShopItemType.GameRoomProp;
				break;
			case eItemCategory.RoomEnterEffect:
				_type = eShopItemType.RoomEnterEffect;
				break;
			case eItemCategory.Diamond:
				_type = eShopItemType.Diamond;
				break;
			case eItemCategory.ShopGiftPackage:
				_type = eShopItemType.GiftPackage;
				break;
			case eItemCategory.ExpRate:
			case eItemCategory.CoinRate:
			case eItemCategory.ExpCoinRate:
			case eItemCategory.Hron:			
			case MomoShopItem.eItemCategory.HP:
			case MomoShopItem.eItemCategory.WordColor:
				_type = eShopItemType.Items;
				break;
			}
			return _type;
		}

		public eItemCategory Category{
			get{
				return (MomoShopItem.eItemCategory)category;
			}
		}

		/// <summary>
		/// Zero or negative expireTime yields 0; otherwise the day count comes from
		/// MomoUtility.GetSurplusDayFromUnixTimestamp.
		/// </summary>
		public int RemainingDaysUntilExpire{
			get{
				if (expireTime > 0) {
					return MomoUtility.GetSurplusDayFromUnixTimestamp(expireTime);
				}else{
					return 0;
				}
			}
		}

		/// <summary>
		/// The closed-id list is read from ConfigSystem on the first call and kept in a static
		/// field shared by all items.
		/// </summary>
		public bool isClosed{
			get{
				if (CloseItemIds == null) {
					CloseItemIds = ConfigSystem.CloseItemIds;
				}
				for (int i = 0; i < CloseItemIds.Length; i++) {
					if (CloseItemIds[i].Equals(id)) {
						return true;
					}
				}
				return false;
			}
		}

		public string PayTypeName{
			get{
				switch (paytype){
				case PAY_BY_DIAMONDS:
					return "diamond";
				case PAY_BY_COINS:
					return "gold";
				case PAY_BY_MONEY:
					return "money";
				default:
					return string.Empty;
				}
			}
		}
		
		// 返回计价方式的中文名称
		public string PayTypeCNName{
			get{
				switch (paytype){
				case PAY_BY_DIAMONDS:
					return "钻石";
				case PAY_BY_COINS:
					return "金币";
				case PAY_BY_MONEY:
					return "人名币";
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Picks the price field matching paytype, e.g. paytype 1 returns coin; an unknown paytype
		/// gives 0.
		/// </summary>
		public int PayNum{
			get{
				switch (paytype){
				case PAY_BY_DIAMONDS:
					return diamond;
				case PAY_BY_COINS:
					return coin;
				case PAY_BY_MONEY:
					return money;
				default:
					return 0;
				}
			}
		}

		/// <summary>
		/// Only diamonds and coins get their own value; paytype 2 (money) and any unknown code map
		/// to Both.
		/// </summary>
		public MomoPlayerItemPaymentType PayType {
			get {
				switch (this.paytype) {
				case PAY_BY_DIAMONDS:
					return MomoPlayerItemPaymentType.ByDiamonds;
				case PAY_BY_COINS:
					return MomoPlayerItemPaymentType.ByCoins;
				default:
					return MomoPlayerItemPaymentType.Both;
				}
			}
		}

		#region IComparable implementation

		/// <summary>
		/// Orders by sortno left-padded with zeros to five characters, so "9" becomes "00009" and
		/// sorts before "00012". Any exception, such as obj not being a MomoShopItem or a null
		/// sortno, is caught and the two items compare as equal.
		/// </summary>
		public int CompareTo (object obj)
		{
			int result = 0;
			try {
				MomoShopItem other = obj as MomoShopItem;
				string s1 = this.sortno.PadLeft(5, '0');
				string s2 = other.sortno.PadLeft(5, '0');
				result = s1.CompareTo(s2);
			} catch {

			}
			return result;
		}

		#endregion
	}
}
