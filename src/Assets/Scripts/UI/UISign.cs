/*
 * Daily sign-in window: fcStart shows a loading overlay, WaitForData fetches the sign list and
 * hides the overlay, and StartWhenAllReady draws the items. SetWindow marks the last claimable day
 * as currentDay and highlights it. Claiming sends a request; on success it shows the reward, marks
 * that day claimed with status 0 and redraws the window.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using System.Collections;


namespace UI{
	public class UISign:UIViewController
	{
		#region public members
		public static UICallBack onEnd=null;
		#endregion
		
		#region private members
		/// <summary>
		/// Static so that SOnGetDaySign, called from a sign item, can reach the open window; it
		/// does nothing while no window exists.
		/// </summary>
		private static UISign instance=null;
		[SerializeField]
		private UISprite bar=null;
		[SerializeField]
		private GameObject light=null;
		[SerializeField]
		private UISignItem[] items=null;
		private int currentDay=-1;
		#endregion
		
		public static void SOnGetDaySign(int _day)
		{
			if(instance==null)
			{
				return;
			}
			instance.OnGetDaySign(_day);
		}
		
		public void OnGetDaySign(int _day)
		{
			// Without a claimable day nothing is sent. The day that gets marked is currentDay, not
			// the argument.
			if(currentDay<0)
			{
				return;
			}
			UILoading.Open();
			MomoSign.OnGetDaySign(new MomoClientCallBack(this.OnGetDaySignEnd));
		}
		
		private void OnGetDaySignEnd(MomoRequestResult result)
		{
			UILoading.Close();
			if(result!=null&&result.IsSuccessful)
			{
				MomoPlayerAwardInfo awardInfo = (MomoPlayerAwardInfo)result.ResultObject;
				UIGetSomething.Instance.OpenGetSomething(awardInfo.GetReward());
				
				MomoClient.CurrentPlayer.SignList[currentDay].statu=0;
				currentDay=-1;
				SetWindow();
			}
			else
			{
				DialogWindow.SShowSimpleRequestResult(result);
			}
		}
		
		
		protected override void fcStart()
		{
			base.fcStart();
			UILoading.Open();
			instance=this;
		}

		protected override void fcOnDestroy()
		{
			instance=null;
			base.fcOnDestroy();
		}
		protected override System.Collections.IEnumerator WaitForData ()
		{
			yield return StartCoroutine(MomoClient.Instance.GetSginList(this , new MomoClientCallBack(OnGetDataEnd)));
			UILoading.Close ();
		}
		
		protected override void StartWhenAllReady ()
		{
			SetWindow();
		}

		private void SetWindow()
		{
			int _index=0;
			for(int i=0;i<MomoClient.CurrentPlayer.SignList.Length&&i<items.Length;i++)
			{
				if(MomoClient.CurrentPlayer.SignList[i].statu==1)
				{
					currentDay=i;
				}
				if(MomoClient.CurrentPlayer.SignList[i].statu==0)
				{
					_index=i;
				}
				items[i].SetItem(MomoClient.CurrentPlayer.SignList[i]);
			}
			// The bar extends to the last claimed day at 90 units per day: days 0 to 2 claimed
			// give 180. No days claimed also gives 0.
			bar.width=90*_index;
			if(currentDay>=0)
			{
				light.transform.position=items[currentDay].transform.position;
				light.SetActive(true);
			}
			else
			{
				light.SetActive(false);
			}
		}

		public void ReturnLast()
		{
			UI.UIManager.SPopViewController();
			if (onEnd != null)
				onEnd.Invoke(null);
			onEnd = null;
		}
	}
}
