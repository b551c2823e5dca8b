/*
 * A scroll list row that shows one contact's name, head icon and medal, and a background that
 * marks whether it is the selected contact. Every enabled row subscribes to one static callback.
 * Clicking a row calls OnSelectItem, which broadcasts that row's contact to all enabled rows, and
 * each row then switches its background by comparing ids.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;

namespace UI
{
	public class UIChatPeopleItem : UIScrollItem 
	{
		public UILabel names;
		public UISprite head;
		public UISprite medal;
		public UISprite background;

		/// <summary>
		/// Shared by all rows; each row adds itself on enable and removes itself on disable.
		/// </summary>
		private static UICallBack onOneClick;
		public UICommunicationData data
		{
			get
			{
				return itemData as UICommunicationData;
			}
		}

		/// <summary>
		/// 背景图片名称格式
		/// </summary>
		private const string BACKGROUND_NAME_FORMAT = "UIChat_Sprite_ItemBackground{0}";

		/// <summary>
		/// 选择某个人
		/// </summary>
		public void OnSelectItem()
		{
			if (onOneClick != null)
			{
				// Passes the contact; each subscriber reads it back as element 0.
				onOneClick(data.packageData);
			}
		}

		protected override void fcSetItem ()
		{
			names.text = data.packageData.name;
			UIUtilities.LoadIcon(head, data.packageData.head);
			UIUtilities.LoadMedalIcon(medal, data.packageData.peopleInfo.grade);
			medal.MakePixelPerfect();
			// A bool formatted into the name gives a True or False suffix, e.g.
			// UIChat_Sprite_ItemBackgroundFalse for the unselected look.
			background.spriteName = string.Format(BACKGROUND_NAME_FORMAT, false);
		}

		protected override void fcOnEnable ()
		{
			base.fcOnEnable ();

			onOneClick += OnPlayerClicked;
		}

		protected override void fcOnDisable ()
		{
			onOneClick -= OnPlayerClicked;

			base.fcOnDisable ();
		}

		/// <summary>
		/// 回调函数，用于冲掉自身
		/// </summary>
		/// <param name="_os"></param>
		private void OnPlayerClicked(object[] _os)
		{
			MomoCommunication.Communication temp_data = (MomoCommunication.Communication)_os [0];

			// True only for the row whose contact id matches the clicked one, so exactly that row
			// shows the selected background.
			background.spriteName = string.Format(BACKGROUND_NAME_FORMAT, temp_data.id == data.packageData.id);
		}
	}
}
