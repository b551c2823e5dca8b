/*
 * Shows a timed chat bubble over one bench for its bound player. Messages arrive by player id
 * through the shared static OnSomeOneTalkCallBack, and emojis from other clients arrive through
 * the callback hooked on the player info in Bind. An encoded prop message plays a prop animation
 * instead of being shown. Other text or an emoji sprite stays visible in goOtherShow for ShowTime
 * seconds, and a new message resets the timer.
 */
using UnityEngine;
using System.Collections;
using LorvaTo.Client;

namespace UI
{
	public class UIOnlineGameFastTalk : MonoManager 
	{
		#region Fields and Properties
		
		/// <summary>
		/// 显示时间。
		/// </summary>
		private const float ShowTime = 3;

		/// <summary>
		/// 语句文本。
		/// </summary>
		private const string NORMAL_COLOR_FORMAT = "[000000]{0}[-]";

		/// <summary>
		/// 有人说话。
		/// </summary>
		public static UICallBack OnSomeOneTalkCallBack;
		
		/// <summary>
		/// 主玩家说话现在经过的时间。
		/// </summary>
		private static float onMainChat = 0;
		
		/// <summary>
		/// Where the other show content in.
		/// </summary>
		public UILabel uilOtherShow;
		/// <summary>
		/// 表情。
		/// </summary>
		public UISprite symbol;
		/// <summary>
		/// 其他玩家显示。
		/// </summary>
		public GameObject goOtherShow;
		/// <summary>
		/// 是不是玩家自己
		/// </summary>
		private bool isSelf = false;
		/// <summary>
		/// Is in main show.
		/// </summary>
		private bool inMainShow     = false;
		
		/// <summary>
		/// 是否正在otherShow
		/// </summary>
		private bool inOtherShow   = false;
		/// <summary>
		/// 其他玩家说话现有经过的时间。
		/// </summary>
		float onOtherChat = 0;
		/// <summary>
		/// 玩家信息。
		/// </summary>
		private UIOnlineGamePlayerInfo player;
		
		#endregion

		#region Private Methods
		
		static UIOnlineGameFastTalk()
		{
		}

		/// <summary>
		/// Sends the emoji text to other clients through the bound player's RPC, so Bind must have
		/// run first.
		/// </summary>
		public void ShowSelfTalk(string _mess)
		{
			player.DoEmoji(_mess);
		}
		
		/// <summary>
		/// Paired with the unsubscribe in fcOnDisable, so only enabled benches react to talk
		/// events.
		/// </summary>
		protected override void fcOnEnable()
		{
			OnSomeOneTalkCallBack += OnSomeOneTalk;
			base.fcOnEnable();
		}

		protected override void fcOnDisable()
		{
			// Stopping the coroutines leaves their flags set, so they are cleared here. Otherwise
			// a later message would see a flag still true and never start a new timer.
			StopAllCoroutines();
			goOtherShow.SetActive(false);
			inMainShow = false;
			inOtherShow = false;
			OnSomeOneTalkCallBack -= OnSomeOneTalk;
			base.fcOnDisable();
		}

		protected override void fcOnDestroy()
		{
			base.fcOnDestroy();
		}

		/// <summary>
		/// 绑定玩家。
		/// </summary>
		/// <param name="_player">播放者。</param>
		public void Bind(UIOnlineGamePlayerInfo _player)
		{
			// Only the first bind takes effect, even if a later call passes a different player.
			// The emoji hook and isSelf are set once here.
			if(player == null)
			{
				player = _player;
				player.SetcbEmoji(OpenOtherChatShow);
				isSelf = player.playerIndex.Equals(MomoClient.CurrentPlayer.Id);
			}
		}

		/// <summary>
		/// 有人说话。
		/// </summary>
		/// <param name="_os">参数。</param>
		private void OnSomeOneTalk(object[] _os)
		{
			// _os[0] is the speaker id and _os[1] the message. Messages for anyone but the bound
			// player are ignored.
			string index = _os[0].ToString();
			if(player == null)
			{
				return;
			}

			if(player.playerIndex.Equals(index))
			{
				OpenMainChatShow(_os[1].ToString());
			}
		}

		/// <summary>
		/// 开始玩家聊域。
		/// </summary>
		private IEnumerator OnOpenMainChatShow()
		{
			inMainShow = true;
			// Counts frame time up to ShowTime (3 s). A new message resets onMainChat to 0, which
			// extends this loop without starting a second coroutine.
			while(onMainChat < ShowTime) 
			{
				onMainChat += Time.deltaTime;
				yield return null;
			}
			goOtherShow.SetActive(false);

			inMainShow = false;
		}
		

		/// <summary>
		/// 开始玩家聊域。
		/// </summary>
		private IEnumerator OnOpenOtherChatShow()
		{
			inOtherShow = true;
			while(onOtherChat < ShowTime) 
			{
				onOtherChat += Time.deltaTime;
				yield return null;
			}
			goOtherShow.SetActive(false);
			inOtherShow = false;
		}
		
		/// <summary>
		/// 打开谈话域。
		/// </summary>
		/// <param name="_mess">Mess.</param>
		private void OpenMainChatShow(string _mess)
		{
			if(AnalyticalGameRoomProp(_mess))
			{
				return;
			}
			_mess = string.Format(NORMAL_COLOR_FORMAT, _mess);
			goOtherShow.SetActive(true);
			uilOtherShow.enabled = true;
			uilOtherShow.text = _mess;
			// onMainChat is static, so this reset also restarts the main timer of every other
			// bench that is currently showing.
			onMainChat = 0;
			string symblo = MomoCommunication.GetIfSymbol(_mess);

			if(!string.IsNullOrEmpty(symblo))
			{
				uilOtherShow.enabled = false;
				symbol.enabled = true;
				MomoCommunication.SetChatSymbol(symblo, symbol);
				symbol.MakePixelPerfect();
			}
			else
			{
				symbol.enabled = false;
			}

			if(!inMainShow)
			{
				StartCoroutine(OnOpenMainChatShow());
			}
		}
		
		/// <summary>
		/// 打开谈话域。
		/// </summary>
		/// <param name="_os">参数。</param>
		private void OpenOtherChatShow(object[] _os)
		{
			// Emojis are skipped on the local player's bench. Unlike the main path, the symbol
			// lookup uses the raw text before the colour wrap and sets the sprite name directly.
			if(player.playerIndex.Equals(MomoClient.CurrentPlayer.Id))
			{
				return;
			}
			if(_os == null || _os.Length == 0)
			{
				return;
			}
			string _mess = _os[0].ToString();
			if(AnalyticalGameRoomProp(_mess))
			{
				return;
			}
			string symblo = MomoCommunication.GetIfSymbol(_mess);
			_mess = string.Format(NORMAL_COLOR_FORMAT, _mess);

			goOtherShow.SetActive(true);
			uilOtherShow.enabled = true;
			uilOtherShow.text = _mess;
			onOtherChat = 0;
			
			if(!string.IsNullOrEmpty(symblo))
			{
				uilOtherShow.enabled = false;
				symbol.enabled = true;
				symbol.spriteName = symblo;
				symbol.MakePixelPerfect();
			}
			else
			{
				symbol.enabled = false;
			}
			
			
			if(!inOtherShow)
			{
				StartCoroutine(OnOpenOtherChatShow());
			}
		}

		/// <summary>
		/// Returns true only when the special string splits into exactly three comma parts,
		/// fromId,toId,prop. For example "a,b,c" animates prop c from bench a to bench b. Any other
		/// count falls through to normal display.
		/// </summary>
		private bool AnalyticalGameRoomProp(string _value)
		{
			if(string.IsNullOrEmpty(MomoCommunication.GetGameRoomSpicalString(_value)))
			{
				return false;
			}

			_value = MomoCommunication.GetGameRoomSpicalString(_value);
			string[] _tmps = _value.Split(new char[]{','});
			if(_tmps == null || _tmps.Length != 3)
			{
				return false;
			}
			
			string fromId = _tmps[0];
			string toId = _tmps[1];
			string prop = _tmps[2];
			UIOnlineGameProp.SCreatPropAnimation(prop, fromId, toId);
			
			return true;
		}
		#endregion
	}
}
