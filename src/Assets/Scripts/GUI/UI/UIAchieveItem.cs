/*
 * Draws one achievement row in a scroll list. fcSetItem() sets completion-dependent sprites, the
 * progress bar, the name, exactly one status object, the icon, and the reward children.
 * OnGetReward sends a claim request behind a loading overlay. On success, OnGetRewardEnd shows the
 * rewards, marks the achievement as claimed, pushes it into the shared MomoAchieve data, rewraps
 * it, and tells the open UIAchieve screen to rebuild. OnShowDetails forwards the description to
 * that screen's details panel.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
	public class UIAchieveItem : UIScrollItem
    {
        #region MY_CONST
        /// <summary>
        /// The sprite pairs are chosen by isAlreadyComplete: YES when the achievement is complete,
        /// NO when it is not.
        /// </summary>
        private const string BACK_NO = "Atlas004_037";
        private const string BACK_YES = "Atlas004_038";

        private const string ICON_BACK_NO = "Atlas004_035";
        private const string ICON_BACK_YES = "Atlas004_036";

        private const string LINE_YES = "Atlas004_002";
        private const string LINE_NO = "Atlas004_039";
        #endregion
        #region SET_IN_UNITY
        /// <summary>
        /// Full bar width, multiplied by progressCount; for example, 200 times 0.35 gives a width
        /// of 70.
        /// </summary>
        [SerializeField]
        private int maxPropress;
        [SerializeField]
        private UILabel progressContent;
        [SerializeField]
        private UISprite progress;
        [SerializeField]
        private UIStretch progressBottom;
        [SerializeField]
        private UIAnchor progressEnd;
        [SerializeField]
        private GameObject progressRoot;
        [SerializeField]
        private GameObject progressTotalRoot;
        [SerializeField]
        private UISprite background;
        [SerializeField]
        private UISprite iconBackground;
        [SerializeField]
        private UISprite icon;
        [SerializeField]
        private UILabel des;
        [SerializeField]
        private UIGrid grid;
        [SerializeField]
        private GameObject mode;
        [SerializeField]
        private UISprite[] line;
        [SerializeField]
        private GameObject[] statu;
        #endregion

        /// <summary>
        /// Casts the base itemData, so it holds only when the row was given a UIAchieveItemData.
        /// </summary>
        public UIAchieveItemData data
        {
            get { return (UIAchieveItemData)itemData; }
        }

        #region SET_NGUI_EVENT
        /// <summary>
        /// The overlay opened here is closed in OnGetRewardEnd on both success and failure.
        /// </summary>
        public void OnGetReward()
        {
            UILoading.Open();
            MomoAchieve.OnGetAchieveReward(data.packageData.id, OnGetRewardEnd);
        }

        public void OnShowDetails()
        {
            UIAchieve.SOnShowDetails(data.packageData.des);
        }
        #endregion

        /// <summary>
        /// Lets OnGetRewardEnd rewrap the updated achievement.
        /// </summary>
        public void fcSetItem(MomoAchieve _data)
        {
            itemData = new UIAchieveItemData(_data);
        }

        protected override void fcSetItem()
        {
            #region BACKGROUND
            background.spriteName = data.packageData.isAlreadyComplete ? BACK_YES : BACK_NO;
            // iconBackground, progressTotalRoot and icon are optional, so row layouts without them
            // skip those parts.
            if (iconBackground)
                iconBackground.spriteName = data.packageData.isAlreadyComplete ? ICON_BACK_YES : ICON_BACK_NO;
            for (int i = 0; i < line.Length; i++)
                line[i].spriteName = data.packageData.isAlreadyComplete ? LINE_YES : LINE_NO;
            #endregion
            #region PROGRESS
            if (progressTotalRoot)
            {
                // Level achievements hide the whole progress area.
                progressTotalRoot.SetActive(data.packageData.dpType != MomoAchieve.eDepartType.Level);
                int size = (int)(this.maxPropress * data.packageData.progressCount);
                progressContent.text = data.packageData.progressShow;
                // A zero width hides the bar instead of drawing an empty sprite.
                progressRoot.SetActive(size != 0);
                progress.width = size;
                // The stretch and anchor are re-run after the width change, so the bottom and the
                // end marker follow the new size.
                progressBottom.Working();
                progressEnd.Working();
            }
            #endregion
            #region NORMAL_INFO
            des.text = data.packageData.name;

            // Only the object whose index equals statu is shown; a statu outside the array shows
            // none.
            for (int i = 0; i < statu.Length; i++)
                statu[i].SetActive(i == data.packageData.statu);
            #endregion
            #region PICTURE
            if (icon)
            {
                switch (data.packageData.dpType)
                {
                    case MomoAchieve.eDepartType.Accumulation:
                        UIUtilities.LoadIcon(icon, data.packageData.icon);
                        break;
                    default:
                        {
                            icon.spriteName = data.packageData.icon;
                            UIUtilities.EnlargeUIWidgetIn(icon, 55, 70);
                        }
                        break;
                }
            }
            #endregion
            #region REWARD_LIST
            // Old reward children are destroyed first, so redrawing does not duplicate rewards.
            Global.DestroyChild(grid.transform);
            string[] rs = data.packageData.Rewards;
            for (int i = 0; i < rs.Length; i++)
            {
                GameObject go = Instantiate(mode) as GameObject;
                go.SetActive(true);
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
                UIGiftItemReward reward = go.GetComponent<UIGiftItemReward>();
                reward.Init(rs[i]);
            }
            grid.Reposition();
            #endregion
        }

        private void OnGetRewardEnd(MomoRequestResult _result)
        {
            UILoading.Close();
            if (_result != null && _result.IsSuccessful)
            {
                MomoPlayerAwardInfo awardInfo = (MomoPlayerAwardInfo)_result.ResultObject;
                UIGetSomething.Instance.OpenGetSomething(awardInfo.GetReward());
                // Order: set the local flag, store it in the shared data, rewrap, then notify the
                // screen, whose SetList reads that shared data again.
                data.packageData.alreadyGet = true;
                MomoAchieve.UpdateTotalDatas(data.packageData);
                fcSetItem(data.packageData);

                UIAchieve.SOnGetRewardEnd();
            }
            else
            {
                // Failures, including a null result, are shown through the shared request-result
                // dialog.
                DialogWindow.SShowSimpleRequestResult(_result);
            }
        }
    }
}
