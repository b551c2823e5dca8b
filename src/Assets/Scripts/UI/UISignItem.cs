/*
 * One day cell of the sign-in window. SetItem stores the MomoSign, picks sprite names from its
 * isGetted and isCanNotGet flags, loads its icon, shows its count and shows the claimed marker
 * when status is 0. Clicking forwards the stored day to UISign.SOnGetDaySign.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI{
	public class UISignItem : MonoManager
	{
		#region constant 
		private const string POINT_GETTED="Atlas005_033";
		private const string POINT_CANNOTGET="Atlas005_032";
		private const string BOTTOM_FRAME_ALREADY = "Atlas005_037";
		private const string BOTTOM_FRAME_NOALREADY = "Atlas005_036";
		private const string BOTTOM_BACK_NOALREADY = "Atlas005_083";
		private const string BOTTOM_BACK_ALREADY = "Atlas005_084";
		#endregion
		#region private members
		[SerializeField]
		private UISprite daysBack=null;
		[SerializeField]
		private UISprite icons=null;
		[SerializeField]
		private UISprite back=null;
		[SerializeField]
		private UISprite backTop = null;
		[SerializeField]
		private UISprite backFrame = null;
		[SerializeField]
		private UILabel numbers=null;
		[SerializeField]
		private GameObject gets=null;
		private MomoSign sign=null;
		/// <summary>
		/// Unlike the constants above, these two sprite names are serialized, so each instance can
		/// set its own top sprite in the inspector.
		/// </summary>
		[SerializeField]
		private string BOTTOM_ALREADY = string.Empty;
		[SerializeField]
		private string BOTTOM_NOALREADY = string.Empty;
		#endregion
		
		public void OnItemClicked()
		{
			// Requires SetItem to have run first, since sign is null until then.
			UISign.SOnGetDaySign(sign.day);
		}
		
		public void SetItem(MomoSign _sign)
		{
			sign=_sign;
			daysBack.spriteName = _sign.isGetted == false ? POINT_CANNOTGET : POINT_GETTED;
			back.spriteName = _sign.isCanNotGet ? BOTTOM_BACK_NOALREADY : BOTTOM_BACK_ALREADY;
			backTop.spriteName = _sign.isCanNotGet ? BOTTOM_NOALREADY : BOTTOM_ALREADY;
			backFrame.spriteName = _sign.isCanNotGet ? BOTTOM_FRAME_NOALREADY : BOTTOM_FRAME_ALREADY;
			UIUtilities.LoadIcon(icons, _sign.icon);
			numbers.text=_sign.num.ToString();
			gets.SetActive(_sign.statu == 0);
		}
	}

}
