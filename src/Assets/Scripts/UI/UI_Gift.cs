/*
 * A gift panel with three tabs: 0 for shop, 1 for growing and 2 for activity. Each tab selects a
 * dictionary of MomoGift entries and fills a scroll list, with claimable gifts placed before the
 * rest. Each UIGiftItem row shows a gift's name, description, reward cells built by
 * UIGiftItemReward and a claim button. Clicking claim starts a MomoClient request, records the row
 * on the panel and opens the UILoading message overlay. On success the panel marks that row
 * received and shows the reward; on failure it shows an error dialog. UIGiftItemData wraps each
 * gift for the scroll list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
	public class UIGift : UIViewController
	{
		/// <summary>
		/// Set in fcOnEnable and cleared in fcOnDisable. Rows use it to start claims and to report
		/// which row was clicked.
		/// </summary>
		public static UIGift Instance;
		/// <summary>
		/// Static, so the chosen tab is kept across openings. ChoseGiftList clamps it to the number
		/// of tab buttons.
		/// </summary>
		public static int OpenChose = 1;

		public UISprite[] uisTypeButtons;
		public UILabel[] uilTypeButtonNames;

		public UILabel uilGetAllNumber;
		public GameObject goAllGet;
		public UIScrollList uisAllGetList;
		public UIScrollList uisList;

		private Dictionary<string, MomoGift> DicShop;
		private Dictionary<string, MomoGift> DicActivity;
		private Dictionary<string, MomoGift> DicGrowing;
		private Dictionary<string, MomoGift> DicAllGet;

		private const string CHOSE_SPRITENAME = "UIGift_Sprite_TpyeButtonYes";
		private const string NOCHOSE_SPRITENAME = "UIGift_Sprite_TpyeButtonNo";

		/// <summary>
		/// RGB from 0-255 values divided by 255.
		/// </summary>
		private static Color CHOSE_COLOR = new Color(214f / 255f, 250f / 255f, 253f / 255f);
		private static Color NOCHOSE_COLOR = new Color(99f / 255f, 169f / 255f, 201f / 255f);

		/// <summary>
		/// The row whose claim was started most recently. OnMomoGetOneGift updates its status.
		/// </summary>
		private UIGiftItem currentClicked;

		public void ShopButtonClicked()
		{
			OpenChose = 0;
			ChoseGiftList();
		}

		public void GrowingButtonClicked()
		{
			OpenChose = 1;
			ChoseGiftList();
		}

		public void ActivityButtonClicked()
		{
			OpenChose = 2;
			ChoseGiftList();
		}

		/// <summary>
		/// Clears the secondary list and refills it with every DicAllGet gift, in the dictionary's
		/// enumeration order.
		/// </summary>
		public void OpenAllGet()
		{
			goAllGet.SetActive(true);

			uisAllGetList.fcClean();
			List<IUIScrollItemData> _datas = new List<IUIScrollItemData>();
			foreach (KeyValuePair<string, MomoGift> kv in DicAllGet)
			{
				UIGiftItemData _data = new UIGiftItemData(kv.Value);
				_datas.Add(_data);
			}
			uisAllGetList.fcSetListData(_datas);
		}

		public void CloseAllGet()
		{
			goAllGet.SetActive(false);
		}

		public void AllGetGift()
		{
        }

        public void SetCurrentClickedItem(UIGiftItem _id)
        {
            currentClicked = _id;
        }

		protected override void fcOnEnable()
        {
			base.fcOnEnable();
			// The shared top bar's return button is routed to ReturnLast, which pops this view.
			UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));

            Instance = this;
        }

		protected override void fcOnDisable()
        {
            Instance = null;
            base.fcOnDisable();
        }

		protected override void DialogButton1(DialogWindow.ButtonType buttonType)
        {
			base.DialogButton1(buttonType);
        }

		protected override void ExitGame(DialogWindow.ButtonType buttonType)
        {
            base.ExitGame(buttonType);
            DialogWindow.Instance.HideDiaologWindow();
        }

		protected override void StartWhenAllReady()
        {
			SetDicData();
        }

		private void ReturnLast()
        {
            UIManager.SPopViewController();
        }

		private void SetDicData()
        {
        }

		private void ChoseGiftList()
		{
			// Clamping keeps the index valid; for example, 5 with three buttons becomes 2.
			// uilTypeButtonNames needs at least as many entries as uisTypeButtons.
			OpenChose = Mathf.Clamp(OpenChose, 0, uisTypeButtons.Length - 1);

			for (int i = 0; i < uisTypeButtons.Length; i++)
			{
				uisTypeButtons[i].spriteName = NOCHOSE_SPRITENAME;
				uilTypeButtonNames[i].color = NOCHOSE_COLOR;
			}
			uisTypeButtons[OpenChose].spriteName = CHOSE_SPRITENAME;
			uilTypeButtonNames[OpenChose].color = CHOSE_COLOR;

			uisList.fcClean();
			List<IUIScrollItemData> CanTakeDatas = new List<IUIScrollItemData>();
			List<IUIScrollItemData> CannotTakeDatas = new List<IUIScrollItemData>();
			Dictionary<string, MomoGift> Current = null;
			// After the clamp, an index of 3 or more is possible only with more than three
			// buttons. In that case the method returns with the list already emptied.
			switch (OpenChose)
			{
				case 0:
					{
						Current = DicShop;
					}
					break;
				case 1:
					{
						Current = DicGrowing;
					}
					break;
				case 2:
					{
						Current = DicActivity;
					}
					break;
				default:
					{
						return;
					}
			}

			// Null gifts are skipped. Claimable and unclaimable gifts each keep dictionary
			// enumeration order, and the claimable group comes first after AddRange.
			foreach (KeyValuePair<string, MomoGift> kv in Current)
			{
				if (kv.Value == null)
					continue;

				UIGiftItemData Data = new UIGiftItemData(kv.Value);
				if (kv.Value.QualifiedToReceive)
					CanTakeDatas.Add(Data);
				else
					CannotTakeDatas.Add(Data);
			}

			CanTakeDatas.AddRange(CannotTakeDatas);
			uisList.fcSetListData(CanTakeDatas);
		}

		private void CheckCanGet()
		{
			// The badge is hidden when the count is zero and otherwise shows the count.
			if (DicAllGet.Count == 0)
			{
				uilGetAllNumber.gameObject.SetActive(false);
			}
			else
			{
				uilGetAllNumber.gameObject.SetActive(true);
				uilGetAllNumber.text = DicAllGet.Count.ToString();
			}
		}

		/// <summary>
		/// Closes the overlay and dialog first. It then marks the clicked row received so its
		/// button turns into the already-received label. Showing the reward is wrapped so an error
		/// there is logged rather than thrown.
		/// </summary>
		private void OnMomoGetOneGift(MomoRequestResult result)
		{
			UILoading.Close();
			DialogWindow.Instance.HideDiaologWindow();

			MomoPlayerAwardInfo AwardInfo = (MomoPlayerAwardInfo)result.ResultObject;

            if (currentClicked != null)
            {
                currentClicked.data.packageData.SetAsReceived();
                currentClicked.RefreshReceiveStatus();
            }

            try
            {
                UIGetSomething.Instance.OpenGetSomething(AwardInfo.GetReward());
            }
            catch
            {
                DialogWindow.ShowLogError("{Mail} - Result info has some error!");
            }
		}

		/// <summary>
		/// The dialog's cancel button runs ExitGame, which this class extends to also hide the
		/// dialog.
		/// </summary>
		private void OnMomoGetOneGiftFailed(MomoRequestResult result)
        {
            DialogWindow.Instance.HideDiaologWindow();
			UILoading.Close();

            string message = string.Format(GUIMessages.FailOneGiftGetFormat, MomoClient.Instance.ReturnErrorMessage(result));
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, message, ExitGame);
        }
	}

	public class UIGiftItem : UIScrollItem
	{
        public UILabel uilName;
        public UILabel uilExplanation;
        public UILabel uilWord;
        public UISprite uisGetButton;

        public UIGrid grid;
        public UIGiftItemReward reMode;

        /// <summary>
        /// Prevents repeat clicks: cleared on claim and restored 2 s later by DelayClicked, so taps
        /// within that window send no further request.
        /// </summary>
        private bool canClicked = true;

        public UIGiftItemData data
        {
            get
            {
                return (UIGiftItemData)itemData;
            }
        }

		public void GetGift()
		{
            if (!canClicked)
            {
                return;
            }

            canClicked = false;
            StartCoroutine(DelayClicked());

			// The request coroutine runs on this row's MonoBehaviour. The row is registered as
			// current right after, before the overlay opens.
			StartCoroutine(MomoClient.Instance.GetOneGift(UIGift.Instance, data.packageData.code));
            UIGift.Instance.SetCurrentClickedItem(this);

			UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingGetSomething);
		}

		/// <summary>
		/// Fills the labels and button state, then creates one copy of reMode per reward string.
		/// Copies whose Init returns false are not parented under the grid. The rest go under the
		/// grid, which is then repositioned.
		/// </summary>
		protected override void fcSetItem()
        {
            MomoGift giftData = data.packageData;

			if (uilName)
			{
				uilName.text = giftData.name;
			}
            if (uilExplanation)
            {
                uilExplanation.text = giftData.description;
            }

            RefreshReceiveStatus();

            string[] strs = giftData.fcGetRewards();
            for (int i = 0; i < strs.Length; i++)
            {
                GameObject go = Instantiate(reMode.gameObject) as GameObject;
                go.SetActive(true);
                UIGiftItemReward _re = go.GetComponent<UIGiftItemReward>();

                if (!_re.Init(strs[i]))
                {
                    continue;
                }

                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
            }
            grid.Reposition();

            // LateShow is started only when this object is active in the hierarchy, because Unity
            // cannot start coroutines on an inactive GameObject.
            if (pGameObject.activeInHierarchy)
            {
                StartCoroutine(LateShow());
            }
		}

        /// <summary>
        /// The button shows only when the gift is qualified and not yet received; for code "Newbie"
        /// the PlayerPrefs key "FirstMultiplayerGame" must also equal 1. Otherwise the label shows:
        /// the already-received text if received, or the not-complete text if unqualified. A
        /// qualified, unreceived "Newbie" gift whose key is not 1 shows the label with its text
        /// unchanged.
        /// </summary>
        public void RefreshReceiveStatus()
        {
            MomoGift giftData = data.packageData;

            if (uilWord != null && uisGetButton != null)
            {
                bool show = false;
                if (giftData.QualifiedToReceive)
                {
                    if (giftData.code.Equals("Newbie"))
                    {
                        if (PlayerPrefs.GetInt("FirstMultiplayerGame", 0) == 1)
                        {
                            show = true;
                        }
                    }
                    else
                    {
                        show = true;
                    }
                }

                if (giftData.HasReceived)
                {
                    show = false;
                    uilWord.text = GUIMessages.DialogAlreadyGet;
                }
                else if (!giftData.QualifiedToReceive)
                {
                    show = false;
                    uilWord.text = GUIMessages.DialogNoComplete;
                }

                uilWord.gameObject.SetActive(!show);
                uisGetButton.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// Hides the grid and re-enables it at the end of the current frame.
        /// </summary>
        IEnumerator LateShow() {
            grid.gameObject.SetActive(false);
            yield return new WaitForEndOfFrame();
            grid.gameObject.SetActive(true);
        }

        IEnumerator DelayClicked()
        {
            yield return new WaitForSeconds(2f);
            canClicked = true;
        }
	}

	/// <summary>
	/// IDData is the gift id as a string. IDScroll is left for the scroll list to assign.
	/// </summary>
	public class UIGiftItemData : IUIScrollItemData
	{
		public MomoGift packageData;
		public UIGiftItemData(MomoGift _gift)
		{
			packageData = _gift;
			IDData = _gift.id.ToString();
		}
		public int IDScroll { get; set; }
		public string IDData { get; set; }
	}

    public class UIGiftItemReward : MonoBehaviour
    {
        public UILabel uilName;
        public UILabel uilNumber;
        public UILabel otherContent;
        public UISprite uisIcon;

        /// <summary>
        /// Splits on commas and passes the parts through FormatItems. Index 0 is used as the icon
        /// key, 1 as the count, 2 as the name and 3, if present, as extra text. An empty key, "End"
        /// or a count of "0" destroys the cell and returns false. For example, formatted parts with
        /// "0" at index 1 are rejected.
        /// </summary>
        public bool Init(string _data)
        {
            if (string.IsNullOrEmpty(_data)) return false;

            string[] strs = _data.Split(',');

            strs = UIUtilities.FormatItems(strs);
            if (string.IsNullOrEmpty(strs[0]) || strs[0].Equals("End") || strs[1].Equals("0"))
            {
                Destroy(gameObject);
                return false;
            }

            if (uilName)
            {
                uilName.text = strs[2];
            }
            if (uilNumber)
            {
                uilNumber.text = strs[1];
            }
            if (uisIcon)
            {
                UIUtilities.LoadIcon(uisIcon, strs[0]);
                UIUtilities.EnlargeUIWidgetIn(uisIcon, 60);
            }
            if (otherContent && strs.Length >= 4)
            {
                otherContent.text = strs[3];
            }

            return true;
        }

        /// <summary>
        /// The name comes from the system config by key, the key doubles as the sprite name, and
        /// the count is shown as "x" plus the value. An empty key destroys the cell only when
        /// _desifnull is true; otherwise filling continues with the empty key.
        /// </summary>
        public void Init(KeyValuePair<string, string> _kvp, bool _desifnull)
        {
            string Name = LorvaTo.Server.Configs.Config.Systems.GetSystemConfig(_kvp.Key);
            string SpriteName = _kvp.Key;
            if (string.IsNullOrEmpty(SpriteName))
                if (_desifnull)
                {
                    Destroy(gameObject);
                    return;
                }

            if (uilName)
                uilName.text = Name;
            if (uilNumber)
                uilNumber.text = "x" + _kvp.Value;
            if (uisIcon)
                UIUtilities.LoadIcon(uisIcon, SpriteName);
        }
    }
}
