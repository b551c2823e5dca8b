/*
 * Drives the mail screen: WaitForData fetches the mail list from the server, then
 * StartWhenAllReady fills the scroll list and collapses the detail panel. List rows call the
 * static S-methods, which forward to the live instance registered in fcStart and do nothing once
 * fcOnDestroy clears it. Selecting, deleting or claiming a mail stores the row in currentItem. The
 * server callbacks then remove that row, clear the content panel and, through CheckIfNeedClean,
 * reselect a row or collapse the panel again. A separate GM mail panel hides the main objects
 * while it is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
	public class UIMail : UIViewController
	{
		/// <summary>
		/// Set in fcStart and cleared in fcOnDestroy, so the static entry points below reach the
		/// screen only while it exists.
		/// </summary>
		private static UIMail instance;
		
		public UIMailContent content;
		public UIScrollList currentList;
		public Transform centerPoint;
		public Transform leftPoint;
		
		public GameObject nullMail;
		
		[SerializeField]private GameObject gmRoot;
		[SerializeField]private UIInput gmMailInput;
		[SerializeField]private GameObject[] seleteGMType;
		private int currentSeleteGMType;
		
		public static void SOnDeleteMail(int _id,UIMailItem _iten)
		{
			if(instance==null){return;}
			instance.OnDeleteMail(_id,_iten);
		}
		public static void SOnGetAttachments(int _id,UIMailItem _iten)
		{
			if(instance==null){return;}
			instance.OnGetAttachments(_id,_iten);
		}
		public static void SOnSeleteOne(UIMailItem _data)
		{
			if(instance==null){return;}
			instance.OnSeleteOne(_data);
		}
		
		
		#region  Mono
		protected override void fcStart ()
		{
			base.fcStart ();
			instance=this;
			MomoClient.CurrentPlayer.OnOpenMail();
		}
		protected override void fcOnDestroy ()
		{
			instance=null;
			base.fcOnDestroy ();
		}
		#endregion
		
		
		/// <summary>
		/// Shows a loading message while the mail list request runs; the loader closes only after
		/// that coroutine finishes.
		/// </summary>
		protected override IEnumerator WaitForData ()
		{
			UILoading.Open(UILoading.eLoadType.Message,GUIMessages.WaitingMailDataUpdate);
			yield return StartCoroutine(MomoClient.Instance.GetMailList(this,OnGetDataEnd));
			UILoading.Close();
		}
		
		protected override void StartWhenAllReady ()
		{
			SetList();
			SetAnimation();
			UIPTop.SHideOrShowReturnButton(true,new EventDelegate(this,"ReturnLast"));
		}
		
		#region GMMail
		public void OnOpenGMMail()
		{
			// Every entry of MainObjects is hidden while the GM panel is open, and the type
			// selection is reset to 0 on each opening.
			gmRoot.SetActive(true);
			currentList.CleanOnDisabled(false);
			for(int i=0;i<this.MainObjects.Length;i++)
			{
				this.MainObjects[i].SetActive(false);
			}
			OnGMMailTypeSelete0();
		}
		public void OnCloseGMMail()
		{
			gmRoot.SetActive(false);
			for(int i=0;i<this.MainObjects.Length;i++)
			{
				this.MainObjects[i].SetActive(true);
			}
		}
		public void OnGMMailTypeSelete0()
		{
			OnGMMailTypeSelete(0);
		}
		public void OnGMMailTypeSelete1()
		{
			OnGMMailTypeSelete(1);
		}
		public void OnGMMailTypeSelete2()
		{
			OnGMMailTypeSelete(2);
		}
		public void OnGMMailTypeSelete3()
		{
			OnGMMailTypeSelete(3);
		}
		public void OnGMMailTypeSelete(int _type)
		{
			// Only the marker at index _type stays active; the stored value is later passed to
			// MomoMail.GetGMMailType when sending.
			currentSeleteGMType=_type;
			for(int i=0;i<seleteGMType.Length;i++)
			{
				seleteGMType[i].SetActive(i==currentSeleteGMType);
			}
		}
		public void OnSendGMMail()
		{
			StartCoroutine(MomoClient.Instance.SendGMMail(this,MomoMail.GetGMMailType(currentSeleteGMType),gmMailInput.value,OnSendGMMailEnd));
		}
		public void OnSendGMMailEnd(MomoRequestResult _result)
		{
			// The GM panel closes whether or not the send succeeded; only success shows a
			// confirmation.
			if(_result!=null&&_result.IsSuccessful)
			{
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogGMMailSendSuccess);
			}
			OnCloseGMMail();
		}
		#endregion
		//UCList
		public void OnSeleteOne(UIMailItem _item)
		{
			// PlayAnimation runs only while aready is false, and PlayAnimation itself sets it to
			// true.
			currentItem=_item;
			if(!aready)
			{
				PlayAnimation();
			}
			content.SetContent(currentItem.data.packageData);
			MomoMail.OnReadMail(_item.data.packageData.id);
		}
		//UIButton
		public void OnDeleteMail(int _id,UIMailItem _item)
		{
			// Stored so OnMomoDeleteMail knows which row to remove when the server replies.
			currentItem=_item;
			MomoMail.OnDeleteMail(_id,OnMomoDeleteMail);
		}
		public void OnGetAttachments(int _id,UIMailItem _item)
		{		
			currentItem=_item;
			// The mail is shown in the content panel while a button-less waiting dialog stays up
			// until OnMomoGetMailAttachments hides it.
			content.SetContent(currentItem.data.packageData);
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS,GUIMessages.WaitingGetSomething,null);
			MomoMail.OnGetMailAttachments(_id,OnMomoGetMailAttachments);
		}
		public void OnGetAll()
		{
			// With no rows of data, no request is sent and only a notice is shown.
			if(currentList.fcGetListData().Count==0)
			{
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogNoMails);return;
			}
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS,GUIMessages.WaitingGetSomething,null);
			MomoMail.OnGetMailAttachmentsAll(OnMomoGetMailAttachmentsAll);
			
		}
		
		private void ReturnLast()
		{
			UIManager.SPopViewController();
		}
		
		private void SetList()
		{
			List<MomoMail> maildatas=MomoClient.CurrentPlayer.GetMailList();
			// The rows are built in the reverse of the order GetMailList returns.
			maildatas.Reverse();
			List<IUIScrollItemData> datas=new List<IUIScrollItemData>();
			if(maildatas==null){return;}
			foreach(var data in maildatas)
			{
				UIMailData iscaledata=new UIMailData(data);
				datas.Add(iscaledata);
			}
			currentList.fcClean();
			currentList.fcSetListData(datas);
			
			// The empty-state placeholder follows the number of created rows, not the data count.
			nullMail.SetActive(currentList.fcGetListChild().Count==0);
		}
		private void CheckIfNeedClean()
		{
			// Looks for the row showing the first data entry and selects it, which fills the
			// content panel through OnSelete; with no data or no matching row the detail panel is
			// collapsed instead.
			if(currentList.fcGetListData().Count!=0)
			{
				List<IUIScrollItemData> datas=currentList.fcGetListData();
				List<UIScrollItem> items=currentList.fcGetListChild();
				for(int i=0;i<items.Count;i++)
				{
					if(items[i].itemData.IDData.Equals(datas[0].IDData))
					{
						UIMailItem aitem=(UIMailItem)items[i];
						aitem.OnSelete();
						return;
					}
				}
			}
			SetAnimation();
		}
		//2014.6.6 动画相关
		private bool aready=false;
		private void SetAnimation()
		{
			// Collapsed layout: list at centerPoint, detail panel scaled to 0.001 and hidden.
			MainObjects[0].transform.position=centerPoint.transform.position;
			MainObjects[1].transform.localScale=Vector3.one*0.001f;
			MainObjects[1].SetActive(false);
		}
		private void PlayAnimation()
		{
			// Expanded layout: list moved to leftPoint and detail panel shown at full scale.
			aready=true;
			MainObjects[1].SetActive(true);
			MainObjects[0].transform.position=leftPoint.position;
			MainObjects[1].transform.localScale=Vector3.one;
		}
		#region
		private UIMailData currentData;
		/// <summary>
		/// The row the latest pending request acts on; the attachment and delete callbacks remove
		/// it from currentList.
		/// </summary>
		private UIMailItem currentItem;
		
		private void OnMomoGetMailAttachments(MomoRequestResult result)
		{
			DialogWindow.Instance.HideDiaologWindow();
			// On failure a retry/return dialog is shown with no callback and the list is left as
			// it is; CheckIfNeedClean runs in both outcomes.
			if(result==null||!result.IsSuccessful)
			{
				DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain,GUIMessages.ButtonReturn);
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,GUIMessages.FailMailAttachmentsGet,null);
			}
			else
			{
				MomoClient.CurrentPlayer.CleanOneMailAttachments(currentItem.data.packageData.id);
				currentList.RemoveOne(currentItem);
				currentItem=null;
				content.Clean();
				MomoPlayerAwardInfo info=(MomoPlayerAwardInfo)result.ResultObject;
				// Only GetReward and the popup are inside the try, so an error there logs a
				// message and CheckIfNeedClean still runs.
				try{
					UIGetSomething.Instance.OpenGetSomething(info.GetReward());					
				}catch{
					DialogWindow.ShowLogError("{Mail} - Result info has some error!");
				}
			}
			CheckIfNeedClean();
		}
		private void OnMomoGetMailAttachmentsAll(MomoRequestResult result)
		{
			DialogWindow.Instance.HideDiaologWindow();
			if(result==null||!result.IsSuccessful)
			{
				DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain,GUIMessages.ButtonReturn);
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,GUIMessages.FailMailAttachmentsGet,null);
			}
			else
			{
				// The whole list is rebuilt from the player's mail data instead of removing rows
				// one by one; this path does not call CheckIfNeedClean.
				SetList();
				content.Clean();
				MomoPlayerAwardInfo info=(MomoPlayerAwardInfo)result.ResultObject;
				try{
					UIGetSomething.Instance.OpenGetSomething(info.GetReward());					
				}catch{
					DialogWindow.ShowLogError("{Mail} - Result info has some error!");
				}
			}
		}
		private void OnMomoDeleteMail(MomoRequestResult result)
		{
			// The error text is built by ReturnErrorMessage from the same result; in both outcomes
			// the content panel is cleared and a row reselected.
			if(result==null||!result.IsSuccessful)
			{
				DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.FailDeleteMailFormat,MomoClient.Instance.ReturnErrorMessage(result)));
			}
			else
			{
				currentList.RemoveOne(currentItem);
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogDeleteSuccess);
			}
			content.Clean();
			CheckIfNeedClean();
		}
		#endregion
	}
}
