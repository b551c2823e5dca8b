/*
 * Runs the weekly task screen. WaitForData fetches the task list behind the loading overlay.
 * StartWhenAllReady then draws the score bar and gift states and fills the scroll list. Each gift
 * index has a status in CurrentPlayer.scroeGiftStatue: 1 means the gift can be claimed and 2 means
 * it has been claimed. Tapping a claimable gift sends a claim request. On success the status
 * becomes 2, the UI is redrawn and the reward popup opens. Tapping any other gift opens the detail
 * panel for that index.
 */
using UnityEngine;
using System.Collections;

using UI;
using LorvaTo.Client;
using LorvaTo.Server.Configs;
using LorvaTo.Ragerun;

namespace UI
{
public class UITask : UIViewController
{
	[SerializeField]
	private UITaskGiftDetial gd;
	[SerializeField]
	private UIScrollList scroll;
	[SerializeField]
	private int maxScrollWidth;
	[SerializeField]
	private UISprite scroe;
	[SerializeField]
	private UIStretch scroeBottom;
	[SerializeField]
	private UILabel complete;
	[SerializeField]
	private UIAnchor scroeEnd;
	[SerializeField]
	private UILabel[] giftProgress;
	[SerializeField]
	private GameObject[] canGetGift;
	[SerializeField]
	private GameObject[] giftComplete;
	
	private int[] scroeGift;

	//领取的礼物
	public void OnGetScroeGift1(){ OnGetScroeGift(0); }
	public void OnGetScroeGift2(){ OnGetScroeGift(1); }
	public void OnGetScroeGift3(){ OnGetScroeGift(2); }
	public void OnGetScroeGift4(){ OnGetScroeGift(3); }
	public void OnGetScroeGift5(){ OnGetScroeGift(4); }
	public void OnGetScroeGift6(){ OnGetScroeGift(5); }
	public void OnGetScroeGift7(){ OnGetScroeGift(6); }
	public void OnGetScroeGift8(){ OnGetScroeGift(7); }
	public void OnGetScroeGift9(){ OnGetScroeGift(8); }
	
	/// <summary>
	/// Holds the index being claimed, so the callback marks the right gift.
	/// </summary>
	private int currentGetGift;
	
	private void OnGetScroeGift(int _id)
	{
		// Out-of-range indices are ignored.
		if( _id < 0 || _id >= MomoClient.CurrentPlayer.scroeGiftStatue.Length)
			return;
		// Gifts that are not claimable only show their reward preview.
		if(MomoClient.CurrentPlayer.scroeGiftStatue[_id] != 1)
		{
			gd.OnOpenDe(_id);
			return;
		}
		
		currentGetGift = _id;
		UILoading.Open();
		// The request uses a 1-based index: button 1 gives _id 0 and sends 1.
		StartCoroutine(MomoClient.Instance.TaskPeck(this, _id + 1, OnGetScroeGiftEnd)); 
	}
	
	
	private void OnGetScroeGiftEnd(MomoRequestResult _result)
	{
		UILoading.Close();
		if(_result == null || !_result.IsSuccessful)
		{
			DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain,GUIMessages.ButtonReturn);
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.FailMailAttachmentsGet);
		}
		else
		{
			MomoClient.CurrentPlayer.scroeGiftStatue[currentGetGift] = 2;
			SetUI();
			
			MomoPlayerAwardInfo info = (MomoPlayerAwardInfo)_result.ResultObject;
			// A failure while opening the reward popup is only logged. The status update above has
			// already happened.
			try
			{
				UI.UIGetSomething.Instance.OpenGetSomething(info.GetReward());
			}
			catch
			{
        		DialogWindow.ShowLogError("{Mail} - Result info has some error!");
			}
		}
	}
	
	
	#region UI Logical

	protected override IEnumerator WaitForData()
	{
		UILoading.Open();
		yield return StartCoroutine(MomoClient.Instance.GetTaskList(this, null));
		UILoading.Close();
   	}
  	
	protected override void StartWhenAllReady()
	{
		SetUI();
		SetList();
	}
  	
	private void SetUI()
	{
		complete.text = "x" + MomoClient.CurrentPlayer.completeTask;
		// The bar width is proportional to the score. With maxScrollWidth 400, a score of 30 and
		// MaxWeekTaskScore 120, the width is 100. The 1f makes the division floating-point.
		scroe.width = (int)(maxScrollWidth * MomoClient.CurrentPlayer.taskScore * 1f / ConfigSystem.MaxWeekTaskScore);
		scroeEnd.Working();
		scroeBottom.Working();
		UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
		
		// The loop is bounded by giftComplete and the status array. giftProgress and
		// ConfigSystem.TaskScroeGift use the same index, so they need at least as many entries.
		for(int i = 0; i < giftComplete.Length && i < MomoClient.CurrentPlayer.scroeGiftStatue.Length; i++)
		{
			giftProgress[i].text = MomoClient.CurrentPlayer.taskScore + "/" + ConfigSystem.TaskScroeGift[i];
			
			
			// The progress label shows until the gift is claimed, and the completed mark shows
			// after.
			giftProgress[i].gameObject.SetActive( MomoClient.CurrentPlayer.scroeGiftStatue[i] != 2);
			giftComplete[i].SetActive( MomoClient.CurrentPlayer.scroeGiftStatue[i] == 2);
		}

		// The first call comes after 3 seconds and then one every 3 seconds.
		InvokeRepeating("InvokeAnimation", 3, 3);
	}
	
	private void InvokeAnimation()
	{
		
		
		// Only claimable gifts (status 1) are shaken.
		for(int i = 0; i < canGetGift.Length && i < MomoClient.CurrentPlayer.scroeGiftStatue.Length; i++)
		{
			if( MomoClient.CurrentPlayer.scroeGiftStatue[i] != 1)
			{
				continue;
			}
	
			iTween.ShakeRotation(canGetGift[i], new Vector3(0, 0, 10f), 0.5f);
			iTween.ShakeScale(canGetGift[i], canGetGift[i].transform.lossyScale + new Vector3(0.1f,0.1f,0), 0.5f);
		}
	}

	private void SetList()
	{
		// The old rows are cleared before the list is rebuilt from the player's tasks.
		scroll.fcClean();
		scroll.CleanOnDisabled(false);
		
		System.Collections.Generic.List<IUIScrollItemData> list = new System.Collections.Generic.List<IUIScrollItemData>();
		System.Collections.Generic.List<MomoTask> myTask = MomoClient.CurrentPlayer.GetMyTaskList();
		
		for(int i = 0; i < myTask.Count; i++)
		{
			list.Add(new UITaskItemData(myTask[i]));
		}
		scroll.fcSetListData(list);
	}

	private void ReturnLast()
	{
		UIManager.SPopViewController();
	}

	#endregion
}
}
