/*
 * Builds one chat bubble row, which holds either a text message or a quick-symbol sprite. The
 * bubble is sized around that content and aligned right for the current player's messages and left
 * for everyone else's. The collider height is set so the scroll list can space rows. fcSetItem
 * caches components and then runs SetWordType before SetPosition. That order matters because the
 * stretch follows the container chosen in SetWordType, and the collider height is read from the
 * background after stretching.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;

namespace UI
{
	public class UIFriendChatItem : UIScrollItem 
	{
		[SerializeField]
		private UISprite background;
		[SerializeField]
		private UILabel chatWord;
		[SerializeField]
		private UISprite chatSymbol;

		[SerializeField]
		private UIStretch backStretch;
		[SerializeField]
		private UIAnchor backAnchor;

		[SerializeField]
		private UIAnchor wordAnchor;
		[SerializeField]
		private UIAnchor symbolAnchor;

		private BoxCollider boxCollider;
		private UIDragScrollView dsv;
		
		public UIChatItemData data
		{
			get
			{
				return itemData as UIChatItemData;
			}
		}
		
		protected override void fcSetItem ()
		{
			if (boxCollider == null)
			{
				boxCollider = pGameObject.GetComponent<BoxCollider>();
			}
			
			if (dsv == null)
			{
				dsv = pGameObject.GetComponent<UIDragScrollView>();
			}
			
			// Naming the object by IDScroll ties it to its scroll id.
			pGameObject.name = data.IDScroll.ToString();

			SetWordType ();
			SetPosition ();
		}

		public override Vector3 SelfColliderOffset ()
		{
			// Only the collider's vertical centre offset is reported.
			float offsetY = boxCollider.center.y;
			return new Vector3(0.0f, offsetY, 0.0f);
		}

		public override Vector3 fcItemSelfSize()
		{
			float selfHeight = boxCollider.size.y;

			// Negative Y size with a 10 unit gap: a collider 60 high gives (0, -70, 0).
			return new Vector3(0.0f, -(selfHeight + 10.0f), 0.0f);
		}

		/// <summary>
		/// 设置单项类型
		/// </summary>
		private void SetWordType()
		{
			string s = data.packageData.Content;
			// A non-empty key means a quick symbol, drawn as a sprite instead of text.
			string ss = MomoCommunication.GetIfSymbol(s);

			//判断是否存在快捷对话
			if (!string.IsNullOrEmpty(ss))
			{
				chatWord.gameObject.SetActive(false);
				chatSymbol.gameObject.SetActive(true);
				MomoCommunication.SetChatSymbol(ss, chatSymbol);
				UIUtilities.EnlargeUIWidgetIn(chatSymbol, 50);
				// The bubble stretches around the symbol sprite.
				backStretch.container = chatSymbol.gameObject;
			}
			else
			{
				chatWord.gameObject.SetActive(true);
				chatSymbol.gameObject.SetActive(false);
				
				// Text is capped at 70% of the collider width, e.g. 400 gives 280.
				int xx = (int)(boxCollider.size.x * 0.7f);
				// Resizing freely first measures the text on one line; when it is wider than the
				// cap, switching to ResizeHeight at that width wraps it and grows the height.
				chatWord.overflowMethod = UILabel.Overflow.ResizeFreely;
				chatWord.text = s;
				//动态调整
				if (chatWord.width > xx)
				{
					chatWord.overflowMethod = UILabel.Overflow.ResizeHeight;
					chatWord.width = xx;
				}
				else
				{
					chatWord.overflowMethod = UILabel.Overflow.ResizeFreely;
				}
				
				backStretch.container = chatWord.gameObject;
			}
		}
		
		/// <summary>
		/// 设置位置
		/// </summary>
		private void SetPosition()
		{
			//判断边界靠在哪里
			if (data.packageData.From.Equals(LorvaTo.Client.MomoClient.CurrentPlayer.Id))
			{
				// The player's own messages get a mirrored bubble pinned to the right.
				background.flip = UIBasicSprite.Flip.Horizontally;
				background.pivot = UIWidget.Pivot.Right;
				backAnchor.side = UIAnchor.Side.OnlyRight;
			}
			else
			{
				background.flip = UIBasicSprite.Flip.Nothing;
				background.pivot = UIWidget.Pivot.Left;
				backAnchor.side = UIAnchor.Side.OnlyLeft;
			}

			// The stretch runs before the anchor so the anchor places the bubble at its final
			// size.
			backStretch.Working ();
			backAnchor.Working ();
			
			//单位归零
			background.transform.localPosition = new Vector3 (background.transform.localPosition.x, 0.0f, 0.0f);

			wordAnchor.Working ();
			symbolAnchor.Working ();
			
			// The collider takes the bubble's height, which fcItemSelfSize and SelfColliderOffset
			// then read.
			boxCollider.size = new Vector3 (boxCollider.size.x, background.height, 1.0f);
		}
	}
}
