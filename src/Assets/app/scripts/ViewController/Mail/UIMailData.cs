/*
 * Scroll-list row data wrapping one mail; IDData holds the mail id as text, which UIMail compares
 * to find rows. The string constructor leaves packageData null.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
	public class UIMailData : IUIScrollItemData
	{
		public MomoMail packageData;
		public UIMailData( MomoMail _data)
		{
			packageData=_data;
			this.IDData=_data.id.ToString();
		}
		public UIMailData( string _iddata)
		{
			this.IDData=_iddata;
		}
		public int IDScroll {
			get;
			set;
		}

		public string IDData {
			get;
			set;
		}
	}

}
