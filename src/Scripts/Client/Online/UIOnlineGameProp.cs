using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
    /// <summary>
    /// 游戏设置界面中，道具面板的控制器
    /// </summary>
    public class UIOnlineGameProp : MonoManager 
	{
		/// <summary>
		/// Set in fcStart and cleared in fcOnDestroy. The static calls do nothing while no instance
		/// exists.
		/// </summary>
		private static UIOnlineGameProp instance;

		/// <summary>
		/// the anima tween from
		/// </summary>
		private const string  FROM = "{0}From";

		/// <summary>
		/// the anima tween to
		/// </summary>
		private const string TO = "{0}To";


        /// <summary>
        /// the prop root
        /// </summary>
		[SerializeField]
		private GameObject root;

        /// <summary>
        /// 列表中的一项
        /// </summary>
		[SerializeField]
		private GameObject mode;

        /// <summary>
        /// 表条
        /// </summary>
		[SerializeField]
		private UIGrid grid;

        /// <summary>
        /// is the prop has been setted
        /// </summary>
		private bool isInited = false;

        /// <summary>
        /// the current buy item
        /// </summary>
		private MomoShopItem currentItem;

        /// <summary>
        /// the prop from id
        /// </summary>
		private string from = string.Empty;

        /// <summary>
        /// the prop to id
        /// </summary>
		private string to = string.Empty;

        /// <summary>
        /// 开别的玩家
        /// </summary>
        /// <param name="_from">From.</param>
        /// <param name="_to">To.</param>
        public static void SOpenProp(string _from, string _to)
		{
			if(instance == null)
			{
				return ;
			}

			instance.OpenProp(_from, _to);
		}

		/// <summary>
		/// Closes the prop.
		/// </summary>
		public static void SCloseProp()
		{
			if(instance == null)
			{
				return ;
			}
			
			instance.CloseProp();
		}

        /// <summary>
        /// 买并使用道具
        /// </summary>
        /// <param name="_item">Item.</param>
        public static void SOnBuyAndUseProp(MomoShopItem _item)
		{
			if(instance == null)
			{
				return ;
			}

			instance.OnBuyAndUseProp(_item);
		}

		/// <summary>
		/// 创建道具动画
		/// </summary>
		/// <param name="_prop">道具名字</param>
		/// <param name="_fromid">from id</param>
		/// <param name="_toid">to id</param>
		public static void SCreatPropAnimation(string _prop, string _fromid, string _toid)
		{
			if(instance == null)
			{
				return ;
			}

			instance.CreatPropAnimation(_prop, _fromid, _toid);
		}

		protected override void fcStart ()
		{
			base.fcStart ();
			instance = this;
		}

		protected override void fcOnDestroy ()
		{
			instance = null;
			base.fcOnDestroy();
		}


        /// <summary>
        /// 打开道具面板
        /// </summary>
        /// <param name="_from">_from.</param>
        /// <param name="_to">_to.</param>
        public void OpenProp(string _from, string _to)
		{
			from = _from;
			to = _to;

			root.SetActive(true);
			SetProp();
		}


		/// <summary>
		/// 关掉道具面板
		/// </summary>
		public void CloseProp()
		{
			root.SetActive(false);
		}


		/// <summary>
		/// 创建动画
		/// </summary>
		public void CreatPropAnimation(string _prop, string _fromId, string _toId)
		{
			// The From effect is placed at the sender's seat and the To effect at the target's
			// seat.
			GameObject _from = Instantiate(ResourceLoader.LoadGameRoomPropObject(string.Format(FROM, _prop))) as GameObject;
			GameObject _to = Instantiate(ResourceLoader.LoadGameRoomPropObject(string.Format(TO, _prop))) as GameObject;
			_from.transform.parent = pTransform;
			_to.transform.parent = pTransform;
			_from.transform.localScale = Vector3.one;
			_to.transform.localScale = Vector3.one;
			_from.transform.localPosition = UIOnlineGame.SGetBenchLocalPosition(_fromId);
			_to.transform.localPosition = UIOnlineGame.SGetBenchLocalPosition(_toId);

            //目标在左边
			Vector3 pos = _to.transform.localPosition;
			// When the target is left of the sender, the From effect is mirrored 180 degrees
			// around Y.
			if(pos.x < _from.transform.localPosition.x)
			{
				_from.transform.localEulerAngles = new Vector3(0, 180, 0);
			}

			UIOnlineGamePropAnimation _fromAnimation = _from.GetComponent<UIOnlineGamePropAnimation>();
			UIOnlineGamePropAnimation _toAnimation = _to.GetComponent<UIOnlineGamePropAnimation>();
			_fromAnimation.SetPlayerTarget(UIOnlineGame.SGetBenchPlayerObject(_fromId));
			_toAnimation.SetPlayerTarget(UIOnlineGame.SGetBenchPlayerObject(_toId));
			// Only the From effect travels between the two seats. The To effect plays in place.
			_fromAnimation.SetAnimation(_from.transform.localPosition, _to.transform.localPosition);
			_toAnimation.SetAnimation();
		}

		/// <summary>
		/// 买完立即使用
		/// </summary>
		/// <param name="_item">商品</param>
		public void OnBuyAndUseProp(MomoShopItem _item)
		{
			// The panel closes even when no purchase follows.
			CloseProp();
			// The target seat must exist and have an occupant.
			if(UIOnlineGame.SGetBench(to) == null)
			{
				return ;
			}
			if(UIOnlineGame.SGetBench(to).GetIsNoPlayers())
			{
				return ;
			}

			currentItem = _item;
			// The animation plays locally before the purchase result arrives. The broadcast to
			// other players happens only on success.
			CreatPropAnimation(currentItem.id, from, to);
			StartCoroutine(MomoClient.Instance.BuyGameRoomProp(this, _item.id, OnBuyAndUsePropEnd));//购买道具，并且添加动画
		}

		/// <summary>
		/// 购买道具回调
		/// </summary>
		private void OnBuyAndUsePropEnd(MomoRequestResult _result)
		{
			// On a null or failed result nothing is broadcast. The local animation has already
			// played.
			if(_result == null || !_result.IsSuccessful)
			{
				return ;
			}

			OnUseProp();
		}

		/// <summary>
		/// 使用道具
		/// </summary>
		private void OnUseProp()
		{
			// Encodes from, to and the item icon into the special chat string. Receivers split it
			// in UIOnlineGameFastTalk.AnalyticalGameRoomProp.
			UIOnlineGame.SOnSelfMakeFastChat(MomoCommunication.CreatGameRoomSpicalString(from, to, currentItem.icon));
		}

       /// <summary>
       /// 安装道具列表
       /// </summary>
		private void SetProp()
		{
			// The list is built once per instance. Later opens reuse it.
			if(isInited)
			{
				return ;
			}
			List<MomoShopItem> shopItem = MomoShopItem.GetShopItemData(MomoShopItem.eShopItemType.GameRoomProp);
			for(int i = 0; i < shopItem.Count; i ++)
			{
				// Null shop entries are skipped.
				if(shopItem[i] == null)
				{
					continue;
				}
				GameObject go = Instantiate(mode) as GameObject;
				go.SetActive(true);
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				UIOnlineGamePropItem item = go.GetComponent<UIOnlineGamePropItem>();
				item.SetItem(shopItem[i]);
			}
			// Repositioned once, after every item has been parented to the grid.
			grid.Reposition();


			isInited = true;
		}
	}
}
