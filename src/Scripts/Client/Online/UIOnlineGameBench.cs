using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;

namespace UI
{
	/// <summary>
	/// One seat in the online room. It holds two sources for the occupant: the network record
	/// (data) and the Photon player object (info). Either one can identify the player.
	/// </summary>
	public class UIOnlineGameBench : MonoManager 
	{

		#region Fields and Properties

		/// <summary>
		/// 玩家名称显示。。
		/// </summary>
		private const string MINE_NAME_COLOR_FORMAT = "[fffc00]{0}[-]";

		/// <summary>
		/// 玩家名称底图
		/// </summary>
		private const string NAME_BC			 	= "Atlas005_098";
		private const string NAME_BC_NORMAL 		= "Atlas006_068";

		/// <summary>
		/// Name backdrop size for normal players (190x42). IsTorrovel players use the 200x60 pair
		/// below with the NAME_BC sprite.
		/// </summary>
		private const int widthBase	  				= 190;
		private const int heigthBase  				= 42;

		private const int widthbz	  				= 200;
		private const int heigthbz    				= 60;

		/// <summary>
		/// 人物对象列表。
		/// </summary>
		public GameObject peopleObject;

		/// <summary>
		/// 没有人对象列表。
		/// </summary>
		public GameObject emptyObject;
		/// <summary>
		/// 踢人游戏对象。
		/// </summary>
		public GameObject masterBanish;

		/// <summary>
		/// 加为好友。
		/// </summary>
		public GameObject addFriend;

		/// <summary>
		/// 人物角色。
		/// </summary>
		public Transform character;

		/// <summary>
		/// 聊天。
		/// </summary>
		public UIOnlineGameFastTalk chat;
	
		/// <summary>
		/// 创建进入房间的动画
		/// </summary>
		public Transform effect;

		/// <summary>
		/// 是否房主。
		/// </summary>
		public UISprite masterSymbol;

		/// <summary>
		/// 是否准备。
		/// </summary>
		public UISprite readySymbol;

		/// <summary>
		/// 贵族等级。
		/// </summary>
		public UISprite medal;
		
		/// <summary>
		/// 玩家名称。
		/// </summary>
		public UILabel playerName;
		/// <summary>
		/// 玩家名称底图
		/// </summary>
		public UISprite nameBack;
		/// <summary>
		/// 位置。
		/// </summary>
		[SerializeField]
		private int benchCount;

		/// <summary>
		/// 玩家自身信息。
		/// </summary>
		private UIOnlineGamePlayerInfo info;

		/// <summary>
		/// 玩家的角色数据。
		/// </summary>
		private NetworkRoom.RoomPlayerInfo data;

		/// <summary>
		/// 当前模型。
		/// </summary>
		/// <value>The current mode.</value>
		public GameObject currentMode{ get; private set; }

		/// <summary>
		/// 最后刷新的玩家编号
		/// </summary>
		private string lastRefreshId = string.Empty;

		#endregion

		#region UIRolePlayer Methods

		protected override void fcOnEnable ()
		{
			base.fcOnEnable ();

			// The seat registers itself with the room under benchCount every time it is enabled.
			UIOnlineGame.SReSetBench(this, benchCount);

		}
		
		
		protected override void fcOnDisable ()
		{
			
			// This wipes the data, info and model before the base disable runs, so a re-enabled
			// seat starts empty.
			CleanBench();
			base.fcOnDisable();
		}
		/// <summary>
		/// 玩家点击。
		/// </summary>
		public void OnPlayerClicked()
		{
			// ClientId from data wins. info.playerIndex is used only when data is missing or has
			// an empty id. With neither, the click does nothing.
			string playerId = string.Empty;
			if(data != null) 
			{
				playerId = data.ClientId;
			}
			if(string.IsNullOrEmpty(playerId) && info != null) 
			{
				playerId = info.playerIndex;
			}

			if(string.IsNullOrEmpty(playerId)) 
			{
				return;
			}

			//点击道具不能自己
			if(MomoClient.CurrentPlayer.Id.Equals(playerId)) 
			{
				return;
			}

			UIOnlineGameProp.SOpenProp(MomoClient.CurrentPlayer.Id, playerId);
		}

		public void OnInvitationPlayer()
		{
			UIOnlineGame.SOnInvitationPlayer((byte)benchCount);
		}

		/// <summary>		
		/// 点击踢出玩家
		/// </summary>
		public void OnBanishClicked()
		{
			// This expects data to be set. The banish button is only activated by UpdateBench for
			// an occupied seat.
			UIOnlineGame.SOnBanishClicked(data.ClientId);
		}
		
		/// <summary>
		/// 点击加为好友
		/// </summary>
		public void OnAddFriendClicked()
		{
			// AI players only get a dialog. No request is sent and the button stays visible.
			if(data.IsAI) 
			{
				DialogWindow.SShowSimpleDialog(string.Format(LorvaTo.Ragerun.GUIMessages.NetworkSendApplyFriendFormat, data.Name));
				return;
			}

			UIOnlineGame.SOnAddFriendClicked(data.Name, data.Character);
			addFriend.SetActive(false);
		}
		/// <summary>
		/// 换座位。
		/// </summary>
		public void OnChangePos()
		{
			// Changing seat is only allowed for a seat with no player object bound.
			if(info != null)
				return;
			UIOnlineGame.SOnChangePos((byte)benchCount);
		}

		/// <summary>
		/// 进入房间的动画
		/// </summary>
		/// <returns>动画节点</returns>
		public Transform CreatEnterRoomEffect(Transform _root, ref float _time)
		{
			// _time receives the effect length in seconds. It is 0 when no prefab loads or the
			// prefab has no UIAnimationSprite.
			GameObject effectObject = ResourceLoader.LoadEnterGameEffect(data.EnterRoomEffect);
			if(effectObject == null)
			{
				_time = 0;
				return null;
			}
			GameObject effect = Instantiate(effectObject) as GameObject;
			// Zeroing the effect under the seat anchor first places it at the seat. Unity keeps
			// the world position on the later reparent to _root.
			effect.transform.parent = this.effect;
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.one;
			
			effect.transform.parent = _root;

			UIAnimationSprite tmp = effect.GetComponent<UIAnimationSprite>();
			if(tmp == null)
			{
				_time = 0;
				return effect.transform;
			}

			// Length is Max * SpaceTime + delayTime, e.g. 10 * 0.1 + 0.5 = 1.5 seconds.
			_time = tmp.Max * tmp.SpaceTime + tmp.delayTime;
			
			return effect.transform;
		}


		/// <summary>
		/// 关掉人模
		/// </summary>
		public void CloseManShow()
		{
			character.gameObject.SetActive(false);

		}
		/// <summary>
		/// 打开人模
		/// </summary>
		public void OpenManShow()
		{
			character.gameObject.SetActive(true);
			
		}
		/// <summary>
		/// 获得玩家名字
		/// </summary>
		/// <returns>The players name.</returns>
		public string GetPlayersName()
		{
			return data.Name;
		}
		/// <summary>
		/// 获取玩家的clientID
		/// </summary>
		/// <returns>The players client id.</returns>
		public string GetPlayersID()
		{
			return data != null ? data.ClientId : string.Empty;
		}
		/// <summary>
		/// 获得玩家当前头像
		/// </summary>
		/// <returns>The players icon.</returns>
		public string GetPlayersIcon()
		{
			return data.Avatar;
		}

		/// <summary>
		/// 是否AI
		/// </summary>
		/// <returns><c>true</c>, if players I was ai, <c>false</c> otherwise.</returns>
		public bool GetPlayersIsAI()
		{
			return data.IsAI;
		}

		/// <summary>
		/// 返回true表示没有玩家
		/// </summary>
		/// <returns><c>true</c>, if no players, <c>false</c> otherwise.</returns>
		public bool GetIsNoPlayers()
		{
			// A seat counts as empty only when it has neither data nor player info.
			return (data == null && info == null);
		}

		/// <summary>
		/// 让座位成为空座位
		/// </summary>
		public void ClearBench()
		{
			SetBench(null);
			SetBenchData(null);
		}
		/// <summary>
		/// 设置玩家自身。
		/// </summary>
		public void SetBench()
		{
			SetBench(info);
		}
		/// <summary>
		/// 设置玩家自身。
		/// </summary>
		public void SetBench(UIOnlineGamePlayerInfo _info)
		{
			info = _info;
			// chat.Bind keeps only the first player it receives, so binding a different player
			// later has no effect on the chat.
			if(info)
			{
				chat.Bind(info);
			}
		}

		/// <summary>
		/// 重新设置玩家数据
		/// </summary>
		public void SetBenchData()
		{
			SetBenchData(data);
		}

		/// <summary>
		/// 设置玩家数据。
		/// </summary>
		/// <param name="_data">数据。</param>
		public void SetBenchData(NetworkRoom.RoomPlayerInfo _data)
		{
			data = _data;
			// emptyObject and peopleObject are always toggled opposite to each other.
			bool _isEmpty = data == null;
			emptyObject.SetActive(_isEmpty);
			peopleObject.SetActive(!_isEmpty);
			if(!_isEmpty)
			{
				UpdateBench();
			}
			else 
			{
				CleanBench();
			}
		}

		/// <summary>
		/// 获取玩家自身。
		/// </summary>
		public UIOnlineGamePlayerInfo GetPlayerInfo()
		{
			return info;
		}

		/// <summary>
		/// 设置准备状态。
		/// </summary>
		/// <param name="_isReady"></param>
		public void SetReadyStatu(bool _isReady)
		{
			readySymbol.enabled = _isReady;
		}

		/// <summary>
		/// 刷新界面。
		/// </summary>
		public void UpdateBench()
		{
			if(data == null)
				return;

			// The model, name and backdrop are rebuilt only when the client id changes. Friend,
			// banish, master, ready and medal refresh on every call. CleanBench resets
			// lastRefreshId, so a new occupant always rebuilds.
			if(!data.ClientId.Equals(lastRefreshId))
			{
				lastRefreshId = data.ClientId;
				if(currentMode) 
				{
					Destroy(currentMode);
				}

				currentMode = Instantiate(ResourceLoader.LoadBody(data.Character)) as GameObject;;
                if(currentMode)
                {
                    currentMode.name = data.Character;
                    currentMode.transform.parent = character;
                    currentMode.transform.localPosition = Vector3.zero;
                    currentMode.transform.localRotation = new Quaternion();
                    currentMode.transform.localScale = new Vector3(25,25,0);
                }

				if(data.IsMine) 
				{
					playerName.text = string.Format(MINE_NAME_COLOR_FORMAT, data.Data.Name);
			    }
				else 
				{
					playerName.text = data.Data.Name;
				}

				//这里检查一下是不是暴走，是暴走就加个颜色 nnd
				if(data.IsTorrovel)
				{
					playerName.text = "[ff8400]" + data.Data.Name;
				}


				//完全乱搞。。现场切图.....以防输出面板成已文件了,方法确实有一点点怪异..
				nameBack.spriteName = data.IsTorrovel ? NAME_BC : NAME_BC_NORMAL;
				nameBack.width	    = data.IsTorrovel ? widthbz : widthBase;
				nameBack.height	    = data.IsTorrovel ? heigthbz : heigthBase;
			}

			addFriend.SetActive(isNotMyFriend());
			// The banish button shows only when the local player is master and this seat is not
			// the master.
			masterBanish.SetActive(!data.IsMaster && UIOnlineGame.SGetIsMaster());
			masterSymbol.enabled = data.IsMaster;
			// The master's seat never shows the ready mark.
			readySymbol.enabled = data.Data.IsReady && !data.IsMaster;
			// Level must be a numeric string; int.Parse throws on anything else.
			UIUtilities.LoadMedalIcon(medal, int.Parse(data.Data.Level));
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// 清理UI。
		/// </summary>
		private void CleanBench()
		{
			// Clearing lastRefreshId here forces the next UpdateBench to rebuild the model.
			info = null;
			data = null;
			masterBanish.SetActive(false);
			addFriend.SetActive(false);
			masterSymbol.enabled = false;
			readySymbol.enabled = false;
			playerName.text = string.Empty;
			lastRefreshId = string.Empty;
			if(currentMode) 
			{
				Destroy(currentMode);
			}
		}

		/// <summary>
		/// 判断是不是我的好友，如果是我自己的话也返回Fals。
		/// </summary>
		/// <returns><c>true</c>, if not my friend was ised, <c>false</c> otherwise.</returns>
		private bool isNotMyFriend()
		{
			// This is false for the local player's own seat, so no add-friend button appears
			// there.
			return !MomoCommunication.IsMyFriend(data.ClientId) && !MomoClient.CurrentPlayer.Id.Equals(data.ClientId);
		}
		#endregion
	}
}
