/*
 * Runs the friends screen. It lists nearest contacts, friends or the blacklist by channel, shows
 * the private chat with the selected contact, and offers send, delete, block, join and invite
 * actions. Static S-methods forward to the single instance set in fcAwake. The selection lives in
 * currentSelect and currentSelectData, which SetCurrentSelect fills and CleanChatList clears.
 * Actions check or read these fields, and confirmation callbacks use whatever is selected when the
 * button is pressed. Data loads in WaitForData before StartWhenAllReady builds the lists and
 * quick-symbol buttons; each channel switch replaces the people link and clears the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using LorvaTo.Client.Chat;

namespace UI
{
	public class UIFriend : UIViewController 
	{
		public UITweener symbolOpreat;
		public GameObject mode;
		public UIGrid gridSymbol;
		public UIInput input;
		public UIScrollList scrollChat;
		public UIScrollList scrollShow;
		/// <summary>
		/// Shown for the nearest and friends channels, hidden for the blacklist.
		/// </summary>
		public GameObject[] blacks;
		/// <summary>
		/// 用来输入房间密码的那个东西，就是键盘
		/// </summary>
		public UIOnlineGamePasswordInput passwordInput;
		[SerializeField]
		private UISelectChannel select;
		[SerializeField]
		private GameObject opreatRoot;
		[SerializeField]
		private GameObject opreat;
		[SerializeField]
		private UILabel seleteName;

		/// <summary>
		/// Quick-symbol panel state, flipped only after its tween has finished.
		/// </summary>
		private bool isOpen;
		private MomoCommunication.Communication currentSelectData;
		private UICommunicationData currentSelect;
		/// <summary>
		/// 选择的频道
		/// </summary>
		private int listChannel = 1;

		/// <summary>
		/// False while the panel tween runs; OnSymbol ignores clicks until it is true again.
		/// </summary>
		private bool isCanOpreatOpenOrClose = true;

		/// <summary>
		/// 临时密码用于加入创建
		/// </summary>
		private string tempPassword;
		/// <summary>
		/// 创建的房间名字
		/// </summary>
		private string tempRoomName;

		protected override void fcAwake ()
		{
			base.fcAwake ();
			instance = this;
		}
		
		protected override void fcOnEnable ()
		{
			base.fcOnEnable ();
		}
		
		protected override void fcOnDisable ()
		{
			// Each disable closes the action menu and drops the selection and its chat rows.
			OnCloseFriendOpreat ();
			CleanChatList ();
			base.fcOnDisable();
		}
		
		protected override void fcOnDestroy ()
		{
			instance = null;
			// Saves the nearest list and breaks the people link opened by SetPlayersList.
			MomoCommunication.SaveNearest ();
			MomoCommunication.BreakPeopleLink ();
			base.fcOnDestroy ();
		}
		
		protected override IEnumerator WaitForData ()
		{
			UILoading.Open();
			// The loading overlay stays up until the server load coroutine ends.
			yield return StartCoroutine(MomoCommunication.StartLoadDataFromServer(OnGetDataEnd));
			UILoading.Close();
		}
		
		protected override void StartWhenAllReady ()
		{
			for (int i = 0; i < MainObjects.Length; i++)
			{
				MainObjects[i].SetActive(true);
			}

			// The channel selector starts on listChannel, which is 1 (friends) unless changed
			// earlier.
			select.OnInit(OnChannelSelected, listChannel);
			SetPlayersList();
			SetSymbol();
			UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
		}

		private static UIFriend instance;

		public static void SSetCurrentSelect(UICommunicationData _friend)
		{
			if (instance == null)
			{
				return;
			}
			
			instance.SetCurrentSelect (_friend);
		}

		public static void SEnterFriendRoom(MomoCommunication.Communication _friend)
		{
			if (instance == null)
			{
				return;
			}

			instance.EnterFriendRoom (_friend);
		}
		
		public static void SCallBackFriend(string _id)
		{
			if (instance == null)
			{
				return;
			}

			instance.OnCallBackFriend (_id);
		}
		
		public static void SInvitationFriend(MomoCommunication.Communication _friend)
		{
			if (instance == null)
			{
				return;
			}

			instance.InvitationFriend (_friend);
		}

		public static void SApplyOpreat(MomoCommunication.Communication _friend, int _op)
		{
			if (instance == null)
			{
				return;
			}

			instance.ProcessApply (_friend, _op);
		}

		public static void SOnMomoAgreeApplyFriend(MomoRequestResult result)
		{
			if (instance == null)
			{
				return;
			}
			
			instance.OnMomoAgreeApplyFriend (result);
		}

		public static void SOnOpenFriendOpreat(UICommunicationData _friend, Vector3 _pos)
		{
			if (instance == null)
			{
				return;
			}
			
			instance.OnOpenFriendOpreat (_friend, _pos);
		}

		private static Color SELECT_COLOR = new Color (147.0f / 255.0f, 45.0f / 255.0f, 28.0f / 255.0f, 255.0f / 255.0f);

		/// <summary>
		/// 设置当前选择的对象
		/// </summary>
		/// <param name="_friend"></param>
		public void SetCurrentSelect(UICommunicationData _friend)
		{
			//防止重复点击
			if (currentSelectData != null && currentSelectData.id.Equals (_friend.packageData.id))
			{
				// Selecting the contact that is already selected returns without reloading its
				// chat.
				return;
			}

			currentSelect = _friend;
			currentSelectData = _friend.packageData;

			NameOpreat (currentSelect.packageData.name);

			// Loads the private messages of the newly selected contact.
			SetChatList ();
		}
		
		/// <summary>
		/// 打开操作对象
		/// </summary>
		/// <param name="_friend"></param>
		public void OnOpenFriendOpreat(UICommunicationData _friend, Vector3 _pos)
		{
			// Because reselecting the same id returns early, opening the menu on the selected
			// contact only moves the menu.
			SetCurrentSelect (_friend);
			currentSelect = _friend;
			currentSelectData = _friend.packageData;
			
			opreatRoot.SetActive (true);
			opreat.transform.position = _pos;
		}
		
		/// <summary>
		/// 关闭操作对象
		/// </summary>
		public void OnCloseFriendOpreat()
		{
			opreatRoot.SetActive (false);
		}
		
		/// <summary>
		/// 打开好友详情
		/// </summary>
		public void OnOpenFriendInfomation()
		{
			if (currentSelect == null)
			{
				return;
			}

			// The info view gets the id before it is pushed.
			UIPlayerInfo.SSetMomoPlayerInfo(currentSelect.packageData.id);
			UIManager.SPushViewController("UIPPlayerInfo", true);
		}
		
		/// <summary>
		/// 同意邀请对象
		/// </summary>
		/// <param name="_id"></param>
		public void OnCallBackFriend(string _id)
		{
			MomoCommunication.OnCallBackFriend(_id, null);
		}
		
		/// <summary>
		/// 进入对象房间
		/// </summary>
		/// <param name="_friend"></param>
		public void EnterFriendRoom(MomoCommunication.Communication _friend)
		{
			scrollShow.CleanOnDisabled (false);
			
			// Room and password are kept for EnterRoom, which runs later from the password
			// keyboard.
			tempRoomName = _friend.peopleInfo.room;
			tempPassword = _friend.peopleInfo.password;
			
			//判断是否存在密码
			if (string.IsNullOrEmpty (_friend.peopleInfo.password))
			{
				DirectlyEnterRoom();
			}
			else
			{
				// The keyboard calls EnterRoom with what was typed.
				passwordInput.Open(EnterRoom);
			}
		}
		
		/// <summary>
		/// 开始输入密码
		/// </summary>
		/// <param name="_os"></param>
		private void EnterRoom(object[] _os)
		{
			//错误的输入
			if (_os == null || _os.Length == 0)
			{
				return;
			}

			// The typed text must equal the stored password exactly; otherwise an error dialog is
			// shown and no join happens.
			string s = _os [0].ToString ();

			//密码错误
			if (!s.Equals (tempPassword))
			{
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogErrorPassword, true);
				return;
			}
			
			DirectlyEnterRoom ();
		}

		/// <summary>
		/// 直接进入房间
		/// </summary>
		private void DirectlyEnterRoom()
		{
			// A contact with no room name leads nowhere, so nothing happens.
			if (!string.IsNullOrEmpty (tempRoomName))
			{
				JoinOrCreateGame.Action = JoinGameAction.JoinExistingRoom;
				JoinOrCreateGame.TargetRoom = tempRoomName;
				
				UIManager.SPushViewController("UIWJoinGame", false);
			}
		}

		/// <summary>
		/// 邀请对象
		/// </summary>
		/// <param name="_friend"></param>
		public void InvitationFriend(MomoCommunication.Communication _friend)
		{
			// The friend id is handed to the online game view as the invitee, then the join view
			// opens in create-room mode.
			UIOnlineGame.OnInvitationFriend = _friend.id;
			JoinOrCreateGame.Action = JoinGameAction.CreateRoom;
			UIManager.SPushViewController("UIWJoinGame", false);
		}

		/// <summary>
		/// 回应好友申请
		/// </summary>
		public void ProcessApply(MomoCommunication.Communication _friend, int _op)
		{
			// _op is passed through unchanged; the notice code uses 1 to agree and 0 to refuse.
			MomoCommunication.OnProcessApplyFriend(_friend.id, _op, OnMomoAgreeApplyFriend);
		}

		#region 点击函数组
		
		/// <summary>
		/// 增加好友
		/// </summary>
		public void OnAddFriedns()
		{
			UIManager.SPushViewController("UIPAddFriend", true);
		}
		
		/// <summary>
		/// 邀请好友
		/// </summary>
		public void OnInviteFriends()
		{
			UIManager.SPushViewController("UIPInviteFriends", true);
		}

		/// <summary>
		/// 点击频道
		/// </summary>
		/// <param name="_os"></param>
		public void OnChannelSelected(object[] _os)
		{
			// Empty arguments are ignored; element 0 must be a boxed int channel.
			if (_os.Length == 0)
			{
				return;
			}

			int _i = (int)_os [0];

			// Picking the current channel does not reload the list.
			if (listChannel == _i)
			{
				return;
			}

			listChannel = _i;
			SetPlayersList ();
		}
		
		/// <summary>
		/// 最近联系人
		/// </summary>
		public void OnNearestClicked()
		{
			if (listChannel == 0)
			{
				return;
			}

			listChannel = 0;
			SetPlayersList();

			// The nearest and friends channels show these objects; the blacklist hides them.
			for (int i = 0; i < blacks.Length; i++)
			{
				blacks[i].SetActive(true);
			}
		}

		/// <summary>
		/// 好友
		/// </summary>
		public void OnFriendClicked()
		{
			if (listChannel == 1)
			{
				return;
			}
			
			listChannel = 1;
			SetPlayersList();

			for (int i = 0; i < blacks.Length; i++)
			{
				blacks[i].SetActive(true);
			}
		}
		
		/// <summary>
		/// 黑名单
		/// </summary>
		public void OnBlackClicked()
		{
			if (listChannel == 2)
			{
				return;
			}
			
			listChannel = 2;
			SetPlayersList();

			for (int i = 0; i < blacks.Length; i++)
			{
				blacks[i].SetActive(false);
			}
		}
		
		/// <summary>
		/// 发送消息
		/// </summary>
		public void OnSendMessage()
		{
			if (currentSelectData == null || currentSelect == null)
			{
				DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.DialogPleaseSeleteObjectFormat, GUIMessages.NounSend), true);
				return;
			}
			
			// The input is cleared after sending; SendMessage checks the selection again.
			SendMessage(input.value);
			input.value = string.Empty;
		}
		
		/// <summary>
		/// 删除好友
		/// </summary>
		public void OnDeleteFriend()
		{
			if (currentSelectData == null || currentSelect == null)
			{
				DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.DialogPleaseSeleteObjectFormat, GUIMessages.NounDelete), true);
				return;
			}

			// Blacklist channel: remove from the blacklist. Other channels: delete a friend if the
			// contact is one, else remove it from the nearest list.
			switch (listChannel)
			{
			case 2:
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.DialogAskForRemoveFromBlackList, OnBlackRemoveSure);
				break;
			default:
				if (MomoCommunication.IsMyFriend (currentSelectData.id))
				{
					DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.DialogAskForDeletePlayerInList, OnDeleteFriendSure);
				}
				else
				{
					DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.DialogAskForDeletePlayerInList, OnDeleteNearestSure);
				}
				break;
			}

		}
		
		/// <summary>
		/// 拉黑对象
		/// </summary>
		public void OnBlackFriend()
		{
			if (currentSelectData == null || currentSelect == null)
			{
				DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.DialogPleaseSeleteObjectFormat, GUIMessages.NounBlack), true);
				return;
			}

			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.DialogAskForBlackPlayer, OnBlackFriendSure);
		}

		/// <summary>
		/// 区域聊天快捷开关
		/// </summary>
		public void OnSymbol()
		{
			// Clicks during the tween are dropped so open and close cannot overlap.
			if (!isCanOpreatOpenOrClose)
			{
				return;
			}

			if (isOpen)
			{
				StartCoroutine(OnClose());
			}
			else
			{
				StartCoroutine(OnOpen());
			}
		}

		#endregion
		
		#region 回调函数组
		
		/// <summary>
		/// 删除最近联系人
		/// </summary>
		/// <param name="btnType"></param>
		private void OnDeleteNearestSure(DialogWindow.ButtonType btnType)
		{
			// Local removal only: nearest list, list row and chat, with no server callback.
			MomoCommunication.RemoveOneNearest(currentSelectData.id);
			scrollShow.RemoveOne(currentSelect);
			scrollChat.fcClean();
			
			DialogWindow.SShowSimpleDialog(GUIMessages.DialogDeleteSuccess);
		}
		
		/// <summary>
		/// 删除好友
		/// </summary>
		/// <param name="btnType"></param>
		private void OnDeleteFriendSure(DialogWindow.ButtonType btnType)
		{
			// The server result is shown by the DialogWindow handler; the menu closes straight
			// away.
			MomoCommunication.OnDeleteFriend(currentSelectData.id, DialogWindow.OnMomoClientBackAndNormalShow);
			OnCloseFriendOpreat();
		}
		
		/// <summary>
		/// 拉黑好友
		/// </summary>
		/// <param name="btnType"></param>
		private void OnBlackFriendSure(DialogWindow.ButtonType btnType)
		{
			MomoCommunication.OnBlackFriend(currentSelectData.id, DialogWindow.OnMomoClientBackAndNormalShow);
			OnCloseFriendOpreat();
		}
		
		/// <summary>
		/// 拉黑对象
		/// </summary>
		/// <param name="btnType"></param>
		private void OnBlackRemoveSure(DialogWindow.ButtonType btnType)
		{
			MomoCommunication.OnBlackRemove(currentSelectData.id, DialogWindow.OnMomoClientBackAndNormalShow);
		}
		
		/// <summary>
		/// 好友申请回调函数
		/// </summary>
		/// <param name="resultObject"></param>
		public void OnMomoAgreeApplyFriend(MomoRequestResult result)
		{
			// A null or failed result shows the request result; on success a non-null ResultObject
			// means agreed, a null one refused.
			if (result == null || !result.IsSuccessful)
			{
				DialogWindow.SShowSimpleRequestResult (result);
			}
			else
			{
				if (result.ResultObject != null)
				{
					DialogWindow.SShowSimpleDialog ("已同意！");
				}
				else
				{
					DialogWindow.SShowSimpleDialog ("已拒绝！");
				}
			}
		}

		#endregion

		/// <summary>
		/// 设置选中对象名字
		/// </summary>
		/// <param name="_name"></param>
		private void NameOpreat(string _name)
		{
			seleteName.text = _name;
			// The label is hidden for a null or empty name, as when CleanChatList clears the
			// selection.
			seleteName.gameObject.SetActive(!string.IsNullOrEmpty(_name));
		}

		#region 打开关闭好友快捷按钮
		
		private IEnumerator OnOpen()
		{
			isCanOpreatOpenOrClose = false;
			symbolOpreat.PlayForward ();
			// Waits the tween duration before allowing another toggle and recording the new state.
			yield return new WaitForSeconds(symbolOpreat.duration);
			isCanOpreatOpenOrClose = true;
			
			isOpen = !isOpen;
		}
		
		private IEnumerator OnClose()
		{
			isCanOpreatOpenOrClose = false;
			symbolOpreat.PlayReverse();
			yield return new WaitForSeconds(symbolOpreat.duration);
			isCanOpreatOpenOrClose = true;
			
			isOpen = !isOpen;
		}

		/// <summary>
		/// 设置快捷语言
		/// </summary>
		private void SetSymbol()
		{
			//获取滚动条
			UIScrollView scrollView = gridSymbol.gameObject.GetComponent<UIScrollView> ();
			//获取配置
			string[] sym = ResourceLoader.LoadConfigByListString("ChatFastSymbol");
			//创建对象
			for (int i = 0; i < sym.Length; i++)
			{
				// One button per string in the ChatFastSymbol config, each sending its string
				// through OnSendFastMessage.
				GameObject go = Instantiate(mode) as GameObject;
				go.SetActive(true);
				go.transform.parent = gridSymbol.transform;
				go.transform.localScale = Vector3.one;
				
				UIChatItemFast item = go.GetComponent<UIChatItemFast>();
				item.Init(sym[i], scrollView, OnSendFastMessage);
			}
			
			//重设位置
			gridSymbol.Reposition();
		}

		/// <summary>
		/// 选择发送的快捷消息
		/// </summary>
		/// <param name="_os"></param>
		private void OnSendFastMessage(object[] _os)
		{
			// The symbol string goes out as an ordinary private message, then the panel closes.
			SendMessage(_os[0].ToString());
			StartCoroutine(OnClose());
		}
		
		#endregion

		/// <summary>
		/// 返回
		/// </summary>
		private void ReturnLast()
		{
			UIManager.SPopViewController();
		}

		/// <summary>
		/// 设置玩家列表
		/// </summary>
		private void SetPlayersList()
		{
			List<MomoCommunication.Communication> infos = new List<MomoCommunication.Communication>();
			
			// Breaking the old link first means only the shown list reports changes to
			// OnFriendChanged.
			MomoCommunication.BreakPeopleLink ();
			//判断频道
			switch (listChannel)
			{
			case 0 :
				infos = MomoCommunication.GetNearestListAndLink(OnFriendChanged);
				break;
			case 1 :
				infos = MomoCommunication.GetFriendListAndLink(OnFriendChanged);
				break;
			case 2 :
				infos = MomoCommunication.GetBlackListAndLink(OnFriendChanged);
				break;
			// Unknown channel: returns before the list or selection is touched.
			default :
				return;
			}
			
			//转化为UI数据
			List<IUIScrollItemData> temp = new List<IUIScrollItemData>();
			for (int i = 0; i < infos.Count; i++)
			{
				temp.Add(new UICommunicationData(infos[i]));
			}

			// The list is replaced, then the selection and chat are cleared, because the old
			// contact may not be in the new channel.
			scrollShow.fcClean();
			scrollShow.CleanOnDisabled(false);
			scrollShow.fcSetListData(temp);
			CleanChatList();
		}
		
		/// <summary>
		/// 聊天对象链接
		/// </summary>
		/// <param name="_c"></param>
		private void OnFriendChanged(MomoCommunication.Communication _c)
		{
			//说明对象被删除了
			if (_c == null)
			{
				// A null contact removes the selected row and its chat; with no selection it is
				// ignored.
				if (currentSelect == null)
				{
					return;
				}

				scrollShow.RemoveOne(currentSelect);
				scrollChat.fcClean();
				currentSelect = null;
				currentSelectData = null;
			}
			else
			{
				// A non-null contact refreshes its row in the list.
				UICommunicationData temp_data = new UICommunicationData(_c);
				scrollShow.fcUpdataOneData(temp_data);
			}
		}
		
		/// <summary>
		/// 清空对话列表
		/// </summary>
		private void CleanChatList()
		{
			currentSelect = null;
			currentSelectData = null;
			NameOpreat (null);
			SetChatList ();
		}

		/// <summary>
		/// 设置对话列表
		/// </summary>
		private void SetChatList()
		{
			// Cleared first, so with no selection the chat stays empty.
			scrollChat.fcClean ();

			if (currentSelectData == null || currentSelect == null)
			{
				return;
			}

			//获取消息
			List<MomoChatMessage> mess = MomoCommunication.GetOTOMessagesByCommunication (currentSelectData.id, OnOneMessageCome);
			
			//加载消息
			List<IUIScrollItemData> infos = new List<IUIScrollItemData> ();
			
			// Each message from GetOTOMessagesByCommunication becomes one row; that call also
			// registers OnOneMessageCome for later messages.
			for (int i = 0; i < mess.Count; i++)
			{
				infos.Add(new UIChatItemData(mess[i]));
			}
			
			scrollChat.fcSetListData(infos);
		}
		
		/// <summary>
		/// 当消息条出现时
		/// </summary>
		/// <param name="_mess"></param>
		private void OnOneMessageCome(MomoChatMessage _mess)
		{
			IUIScrollItemData temp = new UIChatItemData(_mess);
			// New messages go in at the top, then the list is refreshed for chat layout.
			scrollChat.fcUpdataOneDataInTop(temp);
			
			scrollChat.RefreshListByChat ();
		}

		/// <summary>
		/// 发送消息
		/// </summary>
		/// <param name="_s"></param>
		private void SendMessage(string _s)
		{
			if (currentSelectData == null || currentSelect == null)
			{
				DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.DialogPleaseSeleteObjectFormat, GUIMessages.NounSend), true);
				return;
			}

			// A non-empty string returned by the send is shown as a dialog; the chat reloads
			// either way.
			string temp_str = MomoCommunication.SendPrivateMessageToSomeone (_s, currentSelectData.id);

			if (!string.IsNullOrEmpty(temp_str))
			{
				DialogWindow.SShowSimpleDialog(temp_str);
			}
			
			SetChatList();
		}
	}
}
