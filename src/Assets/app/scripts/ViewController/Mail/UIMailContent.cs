/*
 * Detail panel for one mail: SetContent clears the previous mail, fills title and body, sizes the
 * body collider to the label and builds one reward widget per attachment from the rewardMode
 * template inside the grid. Clean empties all of it again.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
	public class UIMailContent : MonoManager
	{
		public UILabel title;
		public UILabel content;
		public BoxCollider contentCollider;
		public UIGrid grid;
		public GameObject rewardMode;
		
		public bool isCleaner=true;
		
		public void Clean()
		{
			while(grid.transform.childCount>0)
			{
				// Destroy takes effect only at the end of the frame, so each child is also
				// unparented; without that childCount would not drop and the loop would not end.
				GameObject.Destroy(grid.transform.GetChild(0).gameObject);				
				grid.transform.GetChild(0).parent=null;
			}
			title.text=string.Empty;
			content.text=string.Empty;
			contentCollider.enabled=false;
			isCleaner=true;
		}
		
		public void SetContent(MomoMail _mail)
		{
			Clean();
			title.text=_mail.title;
			content.text=Global.GetBlackStringFormat(_mail.content);
			contentCollider.enabled=true;
			contentCollider.size=new Vector3(content.width,content.height,0f);
			// The centre sits half the height below the origin, so a height of 200 gives a centre
			// y of -100 and the box hangs down from the label's top.
			contentCollider.center=new Vector3(0,-contentCollider.size.y*0.5f,0);
			
			SetReward(_mail.GetAttachMents());
			isCleaner=false;
		}
		private void SetReward(string[] _pro)
		{
			if(_pro==null)
			{
				return;
			}
			GameObject go=null;
			for(int i=0;i<_pro.Length;i++)
			{
				// Each attachment is split at commas; after FormatItems the first two fields are
				// passed to SetItem.
				string[] _info=_pro[i].Split(',');
				_info=UIUtilities.FormatItems(_info);
				go=Object.Instantiate(rewardMode)as GameObject;
				go.SetActive(true);
				go.transform.parent=grid.transform;
				go.transform.localScale=Vector3.one;
				UIReward reward=go.GetComponent<UIReward> ();
				reward.SetItem(_info[0],_info[1]);
			}
			grid.Reposition();
		}
	}

}
