/*
 * Shows one reward either as a character texture or as an item icon, chosen by whether a character
 * texture loads for the given name.
 */
using UnityEngine;

using LorvaTo.Ragerun;


namespace UI
{
	public class UIFirstRechargeItem : MonoManager
	{
		[SerializeField]private UITexture character;
		[SerializeField]private UISprite icon;
		[SerializeField]private UILabel number;
		public void SetItem(string _icon,string _num)
		{
			Texture ichar=ResourceLoader.LoadCharacterTexture(_icon);
			if(ichar==null)
			{
				character.gameObject.SetActive(false);
				icon.gameObject.SetActive(true);
				UIUtilities.LoadIcon(icon,_icon);
				icon.MakePixelPerfect();
				number.text="x"+_num;
				return;
			}
			character.gameObject.SetActive(true);
			icon.gameObject.SetActive(false);
			character.mainTexture=ichar;
			UIUtilities.EnlargeUIWidgetByHeight(character,180);
			number.text=_num;
		}
	}

}
