using System;
using LorvaTo.Client;

namespace UI
{
    /// <summary>
    /// 联机信息。
    /// </summary>
	public class UIOnlineGamePlayerInfo : Photon.MonoBehaviour 
	{
		#region Fields and Properties

		/// <summary>
		/// 是否第一次发送表情
		/// </summary>
		static bool FirstEmoji = true;

		/// <summary>
		/// 房间。
		/// </summary>
		private UIOnlineGame           room;

		/// <summary>
		/// 位置。
		/// </summary>
		public int pos{get;set;}

		/// <summary>
		/// 排位。
		/// </summary>
		public int index { get; private set;}

		/// <summary>
		/// 贵族等级。
		/// </summary>
		public int medal { get; private set;}

		/// <summary>
		/// 是不是准备。
		/// </summary>
		public bool readyStatu{ get; set; } 

		/// <summary>
		/// 是否房主。
		/// </summary>
		public bool isMaster {get{return IsMaster ();}}

		/// <summary>
		/// 是否是自己的数据。
		/// </summary>
		public bool isMine { get; private set; }

		/// <summary>
		/// 玩家名字。
		/// </summary>
		public string playerName { get; private set; }

		/// <summary>
		/// 玩家等级。
		/// </summary>
		public string playerLevel { get; private set; }

		/// <summary>
		/// 玩家标志。
		/// </summary>
		public string playerIndex { get; private set; }

		/// <summary>
		/// 角色标志。
		/// </summary>
		public string playerCharacter { get; private set; }

		/// <summary>
		/// 聊域委托。
		/// </summary>
		private UICallBack cbEmoji;
		
		/// <summary>
		/// Is the player object awaken.
		/// </summary>
		private bool playerObjectAwaken = false;

		/// <summary>
		/// Is the player end his or her enter room animation.
		/// </summary>
		private bool _isInGame = false;	

		/// <summary>
		/// Gets a value indicating whether this player is enter room and ready for play.
		/// </summary>
		/// <value><c>true</c> if this player is enter room; otherwise, <c>false</c>.</value>
		public bool isInGame{get {return _isInGame && playerObjectAwaken; }}
		#endregion

		#region UIOnlineGamePlayerInfo Methods

		private void Start() 
		{
			isMine = photonView.isMine;
			// instantiationData layout: [0] character, [1] player index, [2] name, [3] level.
			// Fewer than four entries leaves the game.
			if(photonView.instantiationData != null && photonView.instantiationData.Length >= 4) 
			{
				playerCharacter = photonView.instantiationData[0].ToString();
				playerIndex = photonView.instantiationData[1].ToString();
				playerName = photonView.instantiationData[2].ToString();

				playerLevel = photonView.instantiationData[3].ToString();
			}
			else 
			{
				UnityEngine.Debug.LogError("Invalid player data");
				UINetworkHelper.CurrentInstance.LeaveGame();
				UIManager.SPopViewController();
			}

			// isMine also requires the player index to match the current player's id.
			if(!playerIndex.Equals(MomoClient.CurrentPlayer.Id)) 
			{
				isMine = false;
			}

			var r = NetworkRoom.Instance.GetPlayerByRoleId(playerIndex);
			if(r != null) 
			{
				pos = r.Position;
				readyStatu = r.Data.IsReady;
			}
			
			gameObject.name = playerIndex;
			UIOnlineGame.SPlayerEntered(this);

			// Set last, so isInGame stays false until the player is registered with the room.
			playerObjectAwaken = true;
		}
		private void OnDestroy() 
		{
			UIOnlineGame.SPlayerLeft(this);
		}


		/// <summary>
		/// 是否是房主。
		/// </summary>
		public bool IsMaster()
		{
			
			// The room master is whichever player owns the Photon master client.
			return photonView.owner.Equals(PhotonNetwork.masterClient);
		}
		
		
		/// <summary>
		/// 设置聊域委托。
		/// </summary>
		/// <param name="_cb">聊域委托。</param>
		public void SetcbEmoji(UICallBack _cb)
		{
			cbEmoji = _cb;
		}

		/// <summary>
		/// 发送表情
		/// </summary>
		/// <param name="emojiName">Emoji name.</param>
		public void DoEmoji(string emojiName)
		{
			// Static, so the analytics event is published once for all players in this run.
			if(FirstEmoji)
			{
				GameAnalytics.PublishEvent("n_emoji");
				FirstEmoji = false;
			}

			// Sent to others only. The sender's own bubble is not driven by this RPC.
			photonView.RPC("RPCEmoji", PhotonTargets.Others, emojiName);
		}

		/// <summary>
		/// RPCs the emoji.
		/// </summary>
		/// <param name="emojiName">Emoji name.</param>
		[UnityEngine.RPC]
		void RPCEmoji(string emojiName) 
		{
            // Empty emoji names are dropped.
            if (string.IsNullOrEmpty(emojiName)) 
			{
				return;
			}
            
            ShowEmoji(emojiName);
		}

        /// <summary>
        /// 显示表情
        /// </summary>
        /// <param name="emojiName">表情名</param>
        public void ShowEmoji(string emojiName)
        {
            if (cbEmoji != null)
            {
                cbEmoji(emojiName);
            }
        }

		/// <summary>
		/// Players the end enter room animation.
		/// </summary>
		public void SetInGame()
		{
			UINetworkHelper.EventPlayerReadyForGame();
		}

		#endregion
	}
}
