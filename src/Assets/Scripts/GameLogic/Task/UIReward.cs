/*
 * Fills one reward cell. It loads the named sprite into the icon, enlarges it to fit within Clamp
 * (60 unless set in the Inspector) and shows the count text.
 */
using UnityEngine;

namespace UI
{
	public class UIReward : MonoBehaviour
	{
		public UISprite icon;
		public UILabel number;
		
		[SerializeField]
		private int Clamp = 60;
		
		public void SetItem( string _spriteName, string _number)
		{
			LorvaTo.Ragerun.UIUtilities.LoadIcon(icon, _spriteName);
			LorvaTo.Ragerun.UIUtilities.EnlargeUIWidgetIn(icon, Clamp);
			number.text = _number;
		}
	}
}
