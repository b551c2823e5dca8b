/*
 * Shows incoming chat notices as dialogs and runs a scrolling ticker of system and horn messages.
 * The static S-methods forward to the single live instance, which is set in fcAwake and cleared in
 * fcOnDestroy; when no instance exists they do nothing. Friend applications and game invitations
 * store the applicant id or room name in fields, and the dialog button callbacks read those fields
 * later, so they act on whichever target was stored last. Once SetSystemMessageRoll opens the
 * message links, arriving messages are queued. A timer then moves them one at a time into roll
 * objects, which are pooled for reuse when they finish.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using LorvaTo.Client.Chat;

namespace UI
{
	public class UIChatNoticeWhenPrivateCome : MonoManager
	{
		/// <summary>
		/// Applicant id kept between ShowFriendApply and the agree or refuse callbacks.
		/// </summary>
		private string targetID = string.Empty;

		/// <summary>
		/// Room name kept between ShowInvitationGame and AgreeInvitationGame; it is stored even
		/// when the dialog is then skipped because a room is already joined.
		/// </summary>
		private string targetRoom = string.Empty;

		/// <summary>
		/// Target of every static entry point; null before fcAwake and after fcOnDestroy.
		/// </summary>
		private static UIChatNoticeWhenPrivateCome instance;
		/// <summary>
		/// World positions handed to each roll as its start and end points.
		/// </summary>
		public Transform rollMessageStart;
		public Transform rollMessageEnd;
		/// <summary>
		/// Template instantiated only when no finished roll is waiting in endMessList.
		/// </summary>
		public GameObject mode;
		/// <summary>
		/// Shown while any message is queued or still rolling, hidden once both are empty.
		/// </summary>
		public GameObject rollBackground;

		/// <summary>
		/// 设置当前系统消息
		/// </summary>
		public static void SLiskSystemMessage()
		{
			if (instance == null)
			{
				return;
			}

			instance.SetSystemMessageRoll ();
		}

		/// <summary>
		/// 展示一般消息
		/// </summary>
		/// <param name="_content"></param>
		public static void SShowNormalMessage(string _content)
		{
			if (instance == null)
			{
				return;
			}

			instance.ShowNormalMessage (_content);
		}

		public static void SShowFriendApply(string _content, string _target)
		{
			if (instance == null)
			{
				return;
			}
			
			instance.ShowFriendApply (_content, _target);
		}

		public static void SShowInvitationGame(string _content, string _room)
		{
			if (instance == null)
			{
				return;
			}
			
			instance.ShowInvitationGame (_content, _room);
		}
		
		/// <summary>
		/// Static, so messages queued here stay across instances of this component.
		/// </summary>
		private static Queue<MomoChatMessage> systemMess = new Queue<MomoChatMessage>();

		protected override void fcAwake ()
		{
			base.fcAwake ();
			instance = this;
			// Starting the timer here makes OnReGetSystemMessage wait a full
			// SystemMessageReShowTime before its first refetch.
			lastGetTime = Time.time;
		}

		protected override void fcOnDestroy ()
		{
			instance = null;
			// Releases the system and horn links that SetSystemMessageRoll opened with
			// OnSystemMessageCome.
			MomoCommunication.BreakSystemLink ();
			MomoCommunication.BreakHornLink ();
			base.fcOnDestroy ();
		}

		/// <summary>
		/// 显示请求回馈信息
		/// </summary>
		/// <param name="_content"></param>
		public void ShowNormalMessage(string _content)
		{
			if (string.IsNullOrEmpty (_content))
			{
				return;
			}

			// Content that GetIfSymbol recognises (non-empty result) is a quick symbol, which the
			// chat item draws as a sprite, so it gets no dialog here.
			if (!string.IsNullOrEmpty(MomoCommunication.GetIfSymbol (_content)))
			{
				return;
			}
			
			DialogWindow.SShowSimpleDialog (_content);
		}

		/// <summary>
		/// 显示好友申请
		/// </summary>
		/// <param name="_content"></param>
		public void ShowFriendApply(string _content, string _target)
		{
			if (string.IsNullOrEmpty (_content))
			{
				return;
			}
			
			if (!string.IsNullOrEmpty(MomoCommunication.GetIfSymbol (_content)))
			{
				return;
			}

			targetID = _target;
			DialogWindow.Instance.SetButtonText(GUIMessages.NounAgree, GUIMessages.NounRefuse);
			// The buttons are relabelled agree and refuse first; OK runs AgreeFriendApply and
			// cancel runs RefusFriendApply.
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, _content, new DialogWindow.DialogWindowButtonCallBack(AgreeFriendApply), new DialogWindow.DialogWindowButtonCallBack(RefusFriendApply));
		}
		
		/// <summary>
		/// 显示游戏邀请
		/// </summary>
		/// <param name="_content"></param>
		public void ShowInvitationGame(string _content, string _room)
		{
			if (string.IsNullOrEmpty (_content))
			{
				return;
			}
			
			if (!string.IsNullOrEmpty(MomoCommunication.GetIfSymbol (_content)))
			{
				return;
			}
			
			targetRoom = _room;
			// Already in a room: no invitation dialog is shown.
			if (NetworkUtils.HasJoinedRoom)
			{
				return;
			}

			DialogWindow.Instance.SetButtonText(GUIMessages.NounAgree, GUIMessages.NounRefuse);
			// Only the agree button is given a callback here.
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, _content, new DialogWindow.DialogWindowButtonCallBack(AgreeInvitationGame));
		}

		private void AgreeFriendApply(DialogWindow.ButtonType btnType)
		{
			// Operation 1 accepts the application; OnAgreeFriendApplyEnd handles the server
			// result.
			MomoCommunication.OnProcessApplyFriend (targetID, 1, OnAgreeFriendApplyEnd);
		}
		
		private void OnAgreeFriendApplyEnd(MomoRequestResult result)
		{
			// A null or failed result is shown as the request result and nothing else happens.
			if (result == null || !result.IsSuccessful)
			{
				DialogWindow.SShowSimpleRequestResult (result);
			}
			else
			{
				// On success the room state is sent to the chat service again: the room id and
				// password plus a bench refresh when in a room, otherwise a left-room notice.
				if (NetworkUtils.HasJoinedRoom)
				{
					MomoChatService.SendToServerWhenEnterGameRoom(NetworkRoom.Instance.Id, NetworkRoom.Instance.Password);
					UIOnlineGame.SRefreshBench();
				}
				else
				{
					MomoChatService.SendToServerWhenLeftGameRoom();
				}

				// A non-null ResultObject shows the agreed message, a null one the refused
				// message.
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

		private void RefusFriendApply(DialogWindow.ButtonType btnType)
		{
			// Operation 0 refuses with no callback, so the refused message appears without waiting
			// for the server.
			MomoCommunication.OnProcessApplyFriend(targetID, 0, null);
			DialogWindow.SShowSimpleDialog ("已拒绝！");
		}

		private void AgreeInvitationGame(DialogWindow.ButtonType btnType)
		{
			// Already in the invited room: nothing to join.
			if (NetworkUtils.IsInRoom(targetRoom))
			{
				return;
			}

			JoinOrCreateGame.TargetRoom = targetRoom;
			JoinOrCreateGame.Action = JoinGameAction.JoinExistingRoom;
			UIManager.SPushViewController("UIWJoinGame", false);
		}

		/// <summary>
		/// 重新加载系统消息
		/// </summary>
		public void SetSystemMessageRoll()
		{
			// System and horn messages both feed the same queue through OnSystemMessageCome. The
			// roll check then starts after 2 s and repeats every 5 s, and the refetch check
			// repeats every SystemMessageReShowTime.
			MomoCommunication.GetSystemMessagesAndLink (OnSystemMessageCome);
			MomoCommunication.GetHornMessagesAndLink (OnSystemMessageCome);
			
			//开启系统消息
			InvokeRepeating ("StartRollNewMessage", 2f, 5f);
			//设置重读时间
			InvokeRepeating ("OnReGetSystemMessage", 2f, LorvaTo.Server.Configs.ConfigSystem.SystemMessageReShowTime);
		}
		
		private void OnSystemMessageCome(MomoChatMessage _mess)
		{
			systemMess.Enqueue (_mess);
			
			// Each arrival restarts the refetch timer, so no refetch happens while messages keep
			// coming.
			lastGetTime = Time.time;
		}

		/// <summary>
		/// Time of the last arrival, compared against SystemMessageReShowTime in
		/// OnReGetSystemMessage.
		/// </summary>
		private float lastGetTime;

		/// <summary>
		/// 显示新消息
		/// </summary>
		private void StartRollNewMessage()
		{
			// Nothing queued: the background is hidden only if no roll is still moving.
			if (systemMess.Count == 0)
			{
				if (rollMessList.Count == 0)
				{
					rollBackground.SetActive(false);
				}
				return;
			}

			rollBackground.SetActive(true);
			UISystemMessageRoll messageRoll = null;

			//判断是否继续滚动滚动条
			if (rollMessList.Count > 0)
			{
				// The newest roll decides spacing; a new message starts only once that roll
				// reports canMoveNext.
				messageRoll = rollMessList[rollMessList.Count - 1];
				
				if (!(messageRoll).canMoveNext)
				{
					return;
				}
			}
			
			//判断是否使用新的滚动条
			if (endMessList.Count == 0)
			{
				// Pool empty, so a fresh roll is made from the template.
				GameObject newMessage = Instantiate(mode) as GameObject;
				messageRoll = newMessage.GetComponent<UISystemMessageRoll>();
			}
			else
			{
				messageRoll = endMessList.Dequeue();
			}
			
			messageRoll.transform.parent = transform;
			MomoChatMessage mess = systemMess.Dequeue();
			// The roll calls OnOneRollEnd when it reaches the end position.
			messageRoll.StartRoll(OnOneRollEnd, mess, rollMessageStart.position, rollMessageEnd.position);

			// The list stays in start order, oldest first.
			rollMessList.Add(messageRoll);
		}

		/// <summary>
		/// Rolls currently moving, in the order they started.
		/// </summary>
		private List<UISystemMessageRoll> rollMessList = new List<UISystemMessageRoll>();
		
		/// <summary>
		/// Finished rolls waiting for reuse by StartRollNewMessage.
		/// </summary>
		private Queue<UISystemMessageRoll> endMessList = new Queue<UISystemMessageRoll>();

		/// <summary>
		/// 单条单条结束时回调
		/// </summary>
		/// <param name="_os"></param>
		private void OnOneRollEnd(object[] _os)
		{
			// Always takes index 0, relying on rolls finishing in the order they started.
			UISystemMessageRoll jj = rollMessList[0];
			rollMessList.RemoveAt(0);
			endMessList.Enqueue(jj);
		}

		/// <summary>
		/// 获取一次消息
		/// </summary>
		private void OnReGetSystemMessage()
		{
			// Example: with SystemMessageReShowTime 30 and a message at t=100, every check before
			// t=130 returns without refetching.
			if (Time.time - lastGetTime < LorvaTo.Server.Configs.ConfigSystem.SystemMessageReShowTime)
			{
				return;
			}

			MomoCommunication.ReGetSystemMessage ();
		}
	}
}
