/*
 * Shows a player's profile page: medal, name, experience bar, match counts, win rate and a
 * character model. It also has a grid of characters and a grid of owned room-entry effects, and a
 * button toggles between the two grids. SSetMomoPlayerInfo stores the player id and, if a page is
 * enabled, starts RefreshInfo. RefreshInfo waits in WaitForData for another user's details, then
 * StartWhenAllReady fills every panel. The static instance lets the grid items and other screens
 * reach the live page. Disabling the page on the current player's own profile submits the chosen
 * effect, and the shared state is then cleared.
 */
namespace UI
{
    using LorvaTo.Client;
    using LorvaTo.Ragerun;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class UIPlayerInfo : UIViewController
    {
        /// <summary>
        /// Full width in pixels of the experience bar; the progress value is scaled by it.
        /// </summary>
        [SerializeField]
        private int baseExpProgress = 190;
        [SerializeField]
        private UILabel changeButtonName;
        [SerializeField]
        private UITweener characterWindow;
        [SerializeField]
        private GameObject characterMode;
        [SerializeField]
        private UIGrid characterGrid;
        [SerializeField]
        private UILabel characterNum;
        [SerializeField]
        private UISprite currentMedal;
        [SerializeField]
        private UILabel currentName;
        [SerializeField]
        private UISprite currentExpProgress;
        [SerializeField]
        private UILabel currentExpProgressNum;
        [SerializeField]
        private GameObject effectMode;
        [SerializeField]
        private UIGrid effectGrid;
        [SerializeField]
        private UITweener effectWindow;
        /// <summary>
        /// Player being shown; while it is null, StartWhenAllReady and fcOnEnable fall back to the
        /// current player.
        /// </summary>
        private MomoPlayer info = null;
        /// <summary>
        /// True while the character window is the one shown; OnChangeButtonClicked flips it after
        /// starting both tweens.
        /// </summary>
        private bool isOncharacter = true;
        [SerializeField]
        private GameObject nullContent;
        [SerializeField]
        private UILabel mixMatchNum;
        /// <summary>
        /// Format for the match-count labels; {0} receives the number of games.
        /// </summary>
        private const string MATCH_NUMBER = "{0}场";
        [SerializeField]
        private UILabel matchWinrateNum;
        [SerializeField]
        private UISprite matchWinrate;
        [SerializeField]
        private GameObject nameChangeButton;
        [SerializeField]
        private Transform man;
        [SerializeField]
        private UISprite nextMedal;
        /// <summary>
        /// Set once the first refresh completes, so later enables redraw the panels without
        /// fetching again.
        /// </summary>
        private bool openSetOnEnable = false;
        [SerializeField]
        private GameObject changeButton;
        [SerializeField]
        private Transform effect;
        /// <summary>
        /// Set on enable and cleared on disable; every static entry point does nothing while it is
        /// null.
        /// </summary>
        private static UIPlayerInfo instance;
        /// <summary>
        /// Static so it can be set before a page exists; when empty, or equal to the current
        /// player's id, no fetch is made and the current player is shown.
        /// </summary>
        private static string playerId = string.Empty;
        /// <summary>
        /// Effect chosen in the effect grid; when it is empty, OnSeleteEnterRoomEffect sends a
        /// cancel instead of a selection.
        /// </summary>
        private string seleteEffectId = string.Empty;
        [SerializeField]
        private UILabel teamMatchNum;
        /// <summary>
        /// Instantiated character model, destroyed before SetPlane makes a new one.
        /// </summary>
        private GameObject temMan;

        /// <summary>
        /// Runs the fetch as a nested coroutine, so the panels are filled only after the request
        /// callback has had a chance to set info.
        /// </summary>
        public IEnumerator RefreshInfo()
        {
            yield return base.StartCoroutine(WaitForData());
            StartWhenAllReady();
            yield break;
        }

        private void SetCharacter()
        {
            // While the effect window is showing, the character window is shrunk and this scale is
            // recorded as its tween's start value.
            if (!this.isOncharacter)
            {
                this.characterWindow.transform.localScale = (Vector3.one * 0.01f);
                this.characterWindow.SetCurrentValueToStart();
            }
            // Every character is listed, but num counts only those that SetItem reports as owned
            // or not for sale; that count is what the label shows.
            List<MomoPlayerCharacterItem> dataList = this.GetDataList();
            GameObject item = null;
            int num = 0;
            // Old entries are removed first so repeated refreshes don't stack items in the grid.
            Global.DestroyChild(this.characterGrid.transform);
            for (int i = 0; i < dataList.Count; i++)
            {
                // Each cell is a copy of the characterMode template, activated and parented under
                // the grid.
                item = UnityEngine.Object.Instantiate(this.characterMode) as GameObject;
                UIPlayerInfoItem component = item.GetComponent<UIPlayerInfoItem>();
                item.SetActive(true);
                item.transform.parent = this.characterGrid.transform;
                item.transform.localScale = Vector3.one;
                component.thePlayer = this.info;
                if (component.SetItem(this.info, dataList[i]))
                {
                    num++;
                }
            }
            this.characterNum.text = num.ToString();
            this.characterGrid.Reposition();
        }

        private void SetEffectt()
        {
            // Mirror of SetCharacter's check: while the character window is showing, the effect
            // window is shrunk and this scale is recorded as its tween's end value.
            if (this.isOncharacter)
            {
                this.effectWindow.transform.localScale = (Vector3.one * 0.01f);
                this.effectWindow.SetCurrentValueToEnd();
            }
            List<MomoShopItem> shopItemData = MomoShopItem.GetShopItemData(MomoShopItem.eShopItemType.RoomEnterEffect);
            // With no effect data, the old grid contents and the placeholder are left as they
            // were.
            if (shopItemData == null)
            {
                return;
            }
            GameObject item = null;
            Global.DestroyChild(this.effectGrid.transform);
            // Stays true only if none of the effects is owned, and in that case the empty-content
            // placeholder is shown. Ownership is checked against the current player, not the
            // player shown.
            bool flag = true;
            for (int i = 0; i < shopItemData.Count; i++)
            {
                if (MomoClient.CurrentPlayer.IsMyShopItem(shopItemData[i].id))
                {
                    flag = false;
                    item = UnityEngine.Object.Instantiate(this.effectMode) as GameObject;
                    UIPlayerInfoItem component = item.GetComponent<UIPlayerInfoItem>();
                    item.SetActive(true);
                    item.transform.parent = this.effectGrid.transform;
                    item.transform.localScale = Vector3.one;
                    component.thePlayer = this.info;
                    component.SetItem(shopItemData[i]);
                }
            }
            this.nullContent.SetActive(flag);
            this.effectGrid.Reposition();
        }

        public void OnChangeButtonClicked()
        {
            // The window about to appear is restored to full scale before both tweens play in the
            // direction set by the current state.
            if (this.isOncharacter)
            {
                this.effectWindow.transform.localScale = Vector3.one;
            }
            else
            {
                this.characterWindow.transform.localScale = Vector3.one;
            }
            this.characterWindow.Play(this.isOncharacter);
            this.effectWindow.Play(this.isOncharacter);
            // Flipped only after the tweens start, so Play receives the state before the switch.
            this.isOncharacter = !this.isOncharacter;
            // The label names where the next click leads: the effect window from the character
            // view, or back from the effect view.
            if (this.isOncharacter)
            {
                this.changeButtonName.text = "入场特效";
            }
            else
            {
                this.changeButtonName.text = "返回";
            }
        }

        public void OnChangeName()
        {
            UIManager.SPushViewController("UIWChangeName", false);
        }

        /// <summary>
        /// Reached through SOnChangeName once the rename screen finishes; it re-reads the name from
        /// info.
        /// </summary>
        public void OnChangeNameEnd()
        {
            this.currentName.text = this.info.Name;
        }

        public void OnCreatEffect(string _id, string _icon)
        {
            // Stored before the checks, so an empty id still clears the choice. A non-empty id
            // with an empty icon records the choice but keeps the current preview.
            this.seleteEffectId = _id;
            if (string.IsNullOrEmpty(this.seleteEffectId))
            {
                return;
            }
            if (string.IsNullOrEmpty(_icon))
            {
                return;
            }
            // Removes any previous preview so only one effect model sits under the effect anchor.
            Global.DestroyChild(this.effect);
            GameObject go = UnityEngine.Object.Instantiate(ResourceLoader.LoadEnterGameEffect(_icon)) as GameObject;
            go.transform.parent = this.effect;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Only acts on the current player's own page, and it opens details for that player's
        /// selected character.
        /// </summary>
        public void OnCurrentCharacterClicked()
        {
            if (this.info == null)
            {
                return;
            }
            if (!MomoClient.CurrentPlayer.Id.Equals(this.info.Id))
            {
                return;
            }
            UICharacterContent.OpenWithInfo((MomoPlayerCharacterItem)MomoClient.CurrentPlayer.GetMySelectedItemByCategory(MomoPlayerItemCategory.Character));
        }

        public void OnEnterShop()
        {
            // Sets the shop's channel to room-entry effects before pushing the shop view.
            UIShop.lastChannel = MomoShopItem.eShopItemType.RoomEnterEffect;
            UIManager.SPushViewController("UIPShop", true);
        }

        protected override void fcOnDisable()
        {
            // Leaving your own page commits the chosen effect, or cancels the selection if none is
            // chosen; leaving another player's page commits nothing.
            if (this.info != null && MomoClient.CurrentPlayer.Id.Equals(this.info.Id))
            {
                this.OnSeleteEnterRoomEffect();
            }
            // Static and page state are reset, so the next open shows the current player unless
            // SSetMomoPlayerInfo is called again.
            instance = null;
            this.info = null;
            playerId = string.Empty;
            this.seleteEffectId = string.Empty;
            base.fcOnDisable();
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();
            instance = this;
            // Before the first refresh completes there is nothing to redraw. After it, the panels
            // are rebuilt from info, or from the current player because disabling cleared info.
            if (this.openSetOnEnable)
            {
                if (this.info == null)
                {
                    this.info = MomoClient.CurrentPlayer;
                }
                this.SetPlane();
                this.SetCharacter();
                this.SetEffectt();
            }
        }

        /// <summary>
        /// Collects every item in the client's item database that is in the character category,
        /// sorted by the items' default comparison.
        /// </summary>
        private System.Collections.Generic.List<MomoPlayerCharacterItem> GetDataList()
        {
            System.Collections.Generic.List<MomoPlayerCharacterItem> list = new System.Collections.Generic.List<MomoPlayerCharacterItem>();
            System.Collections.Generic.IList<MomoPlayerItem> allItems = MomoClient.Instance.ItemsDB.GetAllItems();
            foreach (MomoPlayerItem item in allItems)
            {
                if (item.IsCategory(MomoPlayerItemCategory.Character))
                {
                    list.Add((MomoPlayerCharacterItem)item);
                }
            }
            list.Sort();
            return list;
        }

        /// <summary>
        /// Callback of the user-details request; its result object becomes the player shown.
        /// </summary>
        private void OnGetDataEnd(MomoRequestResult _result)
        {
            this.info = (MomoPlayer)_result.ResultObject;
        }

        private void OnSeleteEnterRoomEffect()
        {
            if (string.IsNullOrEmpty(this.seleteEffectId))
            {
                MomoShopItem.OnCancleSelectedEnterRoomEffect();
            }
            else
            {
                MomoShopItem.OnSeltetEnterRoomEffect(this.seleteEffectId, null);
            }
        }

        private void ReturnLast()
        {
            UIManager.SPopViewController();
        }
        /// <summary>
        /// The id is kept even when no page is enabled, so the next WaitForData uses it.
        /// </summary>
        public static void SSetMomoPlayerInfo(string _id)
        {
            playerId = _id;
            if (instance == null)
            {
                return;
            }
            instance.StartCoroutine(instance.RefreshInfo());
        }

        public static void SOnCreatEffect(string _id, string _icon)
        {
            if (instance == null)
            {
                return;
            }
            instance.OnCreatEffect(_id, _icon);
        }

        public static void SOnChangeName()
        {
            if (instance == null)
            {
                return;
            }
            instance.OnChangeNameEnd();
        }

        private void SetPlane()
        {
            // The rename and toggle buttons appear only on the current player's own page.
            this.nameChangeButton.SetActive(MomoClient.CurrentPlayer.Id.Equals(this.info.Id));
            this.changeButton.SetActive(MomoClient.CurrentPlayer.Id.Equals(this.info.Id));
            UIUtilities.LoadMedalIcon(this.currentMedal, this.info.Level);
            // At max level, the next medal repeats the current one.
            UIUtilities.LoadMedalIcon(this.nextMedal, !this.info.isMaxLevel ? (this.info.Level + 1) : this.info.Level);
            this.currentName.text = this.info.Name;
            // The progress value is multiplied by the bar width; for example, 0.5 with the default
            // of 190 gives a 95-pixel bar.
            this.currentExpProgress.width = (int)(this.info.GradeExperienceProgressValue * this.baseExpProgress);
            this.currentExpProgressNum.text = this.info.GradeExperienceProgress;
            // Max level overrides both: the bar is drawn full and the max-level text replaces the
            // progress numbers.
            if (this.info.isMaxLevel)
            {
                this.currentExpProgress.width = baseExpProgress;
                this.currentExpProgressNum.text = GUIMessages.NounMaxLevel;
            }
            this.mixMatchNum.text = string.Format(MATCH_NUMBER, this.info.MixedGameNum.ToString());
            this.teamMatchNum.text = string.Format(MATCH_NUMBER, this.info.TeamGameNum.ToString());
            this.matchWinrateNum.text = string.Format("胜率 {0}%", this.info.WinRate.ToString("F2"));
            // WinRate is shown as a percentage, so 0.01 turns, for example, 62.5 into a fill of
            // 0.625.
            this.matchWinrate.fillAmount = this.info.WinRate * 0.01f;
            // Unity's object test, so a model that was already destroyed counts as absent.
            if (this.temMan)
            {
                UnityEngine.Object.Destroy(this.temMan);
            }
            UnityEngine.Object body = ResourceLoader.LoadBody(this.info.GetMyCharacter());
            if (body != null)
            {
                this.temMan = UnityEngine.Object.Instantiate(body) as GameObject;
            }
            if (this.temMan)
            {
                this.temMan.name = this.info.GetMyCharacterImage();
                this.temMan.transform.parent = man;
                this.temMan.transform.localPosition = Vector3.zero;
                this.temMan.transform.localRotation = new Quaternion();
                this.temMan.transform.localScale = new Vector3(25, 25, 0);
                // The loaded body prefab is expected to carry a PlayerSpineAnimator, which is
                // started to animate the model.
                this.temMan.GetComponent<PlayerSpineAnimator>().StartAutoAnimation();
            }
        }
      
        /// <summary>
        /// Opens the loading indicator, then fetches only when a player id is set and differs from
        /// the current player. Either early exit leaves info as it was, and the indicator stays
        /// open until StartWhenAllReady.
        /// </summary>
        protected override System.Collections.IEnumerator WaitForData()
        {
            UILoading.Open();
            if (string.IsNullOrEmpty(playerId))
            {
                yield break;
            }
            if (MomoClient.CurrentPlayer.Id.Equals(playerId))
            {
                yield break;
            }
            // Waits for the request; OnGetDataEnd sets info from its result.
            yield return base.StartCoroutine(MomoClient.Instance.GetAnyUserDetails(this, playerId, new MomoClientCallBack(this.OnGetDataEnd)));
            yield break;
        }

        protected override void StartWhenAllReady()
        {
            UILoading.Close();
            if (this.info == null)
            {
                this.info = MomoClient.CurrentPlayer;
            }
            // The top bar's return button is wired by method name to ReturnLast, so renaming that
            // method breaks the link.
            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
            this.SetPlane();
            this.SetCharacter();
            this.SetEffectt();
            // From here on, each enable redraws directly from info.
            this.openSetOnEnable = true;
        }
    }
}
