/*
 * One row of the shop gift list: OnSetItem writes the given name and count into labels and loads
 * the icon sprite by name, passing false as the loader's third argument.
 */
using UnityEngine;
using LorvaTo.Ragerun;

namespace UI{
	public class UIShopDetailItem : MonoBehaviour {
		
		#region constant 
		
		#endregion
		
		
		#region singletion
		
		#endregion


		#region public members
		#endregion


		#region protected members

		#endregion


		#region private members
		[SerializeField]
		private UISprite icon=null;
		[SerializeField]
		private UILabel nums=null;
		[SerializeField]
		private UILabel names=null;
		#endregion


		#region public methods
		public void OnSetItem(string _icon,string _num,string _na)
		{
			names.text=_na;
			nums.text=_num;
			UIUtilities.LoadIcon(icon,_icon,false);
		}
		#endregion
		
		
		#region protected methods

		#endregion


		#region private methods

		#endregion

	}

}
