/*
 * One mail row. Enabled rows subscribe to a shared static onSelete event, so selecting any row
 * broadcasts its id and every row repaints as selected or not. fcSetItem shows a delete button for
 * mails without rewards or a claim button for mails with rewards, and both buttons forward to
 * UIMail's static entry points.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
	public class UIMailItem : UIScrollItem
	{
		#region const string

		private const string ICON_READED="Atlas004_159";
		private const string ICON_NOREAD="Atlas004_121";
		private const string ICON_GIFT="Atlas005_088";
		private const string ICON_BACK="Atlas004_036";
		private const string ICON_BACKNO="Atlas004_035";
		private const string BACK_SELETE="Atlas004_038";
		private const string BACK_NOSELETE="Atlas004_037";
		#endregion
		/// <summary>
		/// Static and shared by all rows; rows join in fcOnEnable and leave in fcOnDisable.
		/// </summary>
		private static UICallBack onSelete;
		
		public UISprite background;
		public UISprite iconback;
		public UISprite icon;
		public UILabel title;
		public GameObject buttonGet;
		public GameObject buttonDelete;
		public UIMailData data
		{
			get{
				return (UIMailData)base.itemData;
			}
		}
		
		/// <summary>
		/// Blocks a second delete request from the same row until fcSetItem resets it.
		/// </summary>
		private bool isDelete=false;
		
		public void SetItem()
		{
			fcSetItem();
		}
		
		#region mono
		
		protected override void fcOnEnable ()
		{
			base.fcOnEnable ();
			onSelete+=OnSeleteOne;
		}
		
		protected override void fcOnDisable ()
		{
			onSelete-=OnSeleteOne;
			base.fcOnDisable ();
		}
		#endregion
		protected override void fcSetItem ()
		{
			isDelete=false;
			buttonGet.SetActive(false);
			buttonDelete.SetActive(false);
			background.spriteName=BACK_NOSELETE;
			title.text=data.packageData.title;
			if(data.packageData.NoReward())
			{
				icon.spriteName=data.packageData.isReaded?ICON_READED:ICON_NOREAD;
				buttonDelete.SetActive(true);
			}
			else
			{
				icon.spriteName=ICON_GIFT;
				buttonGet.SetActive(true);
			}
		}
		public void OnSelete()
		{
			if(onSelete!=null)
			{
				onSelete(data.packageData.id);
			}
			if(data.packageData.NoReward())
			{
				// Marks the icon as read locally; reward mails keep the gift icon.
				icon.spriteName=ICON_READED;
			}
			UIMail.SOnSeleteOne(this);
		}
		
		public void OnGetAttachments()
		{
			UIMail.SOnGetAttachments(data.packageData.id,this);
		}
		public void OnDeleteMail()
		{
			if(isDelete){return;}
			isDelete=true;
			UIMail.SOnDeleteMail(data.packageData.id,this);
		}
		
		private void OnSeleteOne(params object[] _os)
		{
			// The first argument is the selected mail id; only the row with that id takes the
			// selected sprites.
			int _id=(int)(_os[0]);
			background.spriteName=data.packageData.id==_id?BACK_SELETE:BACK_NOSELETE;
			iconback.spriteName=data.packageData.id==_id?ICON_BACK:ICON_BACKNO;
		}
	}
}
