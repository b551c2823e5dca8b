/*
 * Draws one task row in a scroll list and lets the player claim its reward. fcSetItem paints the
 * row from the wrapped MomoTask: completion sprites, a progress bar, the description, the status
 * object and a rebuilt reward grid. OnGetReward sends the claim behind a loading overlay. Its
 * callback marks the task claimed, updates the current player's copy and calls fcSetItem again so
 * the row shows the new state.
 */
using UnityEngine;
using LorvaTo.Client;

namespace UI
{
    public class UITaskItem : UIScrollItem
    {
        const string BACK_NO = "Atlas004_037";
        const string BACK_YES = "Atlas004_038";
        const string ICON_BACK_NO = "Atlas004_035";
        const string ICON_BACK_YES = "Atlas004_036";

        const string LINE_YES = "Atlas004_002";
        const string LINE_NO = "Atlas004_039";
        [SerializeField]
        int maxPropress;
        [SerializeField]
        UILabel progressContent;
        [SerializeField]
        UISprite progress;
        [SerializeField]
        UIStretch progressBottom;
        [SerializeField]
        UIAnchor progressEnd;
        [SerializeField]
        GameObject progressRoot;

        [SerializeField]
        UISprite background;
        [SerializeField]
        UISprite iconBackground;
        [SerializeField]
        UILabel   des;
        [SerializeField]
        UIGrid grid;
        [SerializeField]
        GameObject mode;
        [SerializeField]
        UISprite[] line;
        [SerializeField]
        GameObject[] statu;

        /// <summary>
        /// Casts the base item data, so a different data type throws InvalidCastException.
        /// </summary>
        public UITaskItemData data
        {
            get
            {
                return (UITaskItemData)itemData;
            }
        }

        public void OnGetReward()
        {
            UILoading.Open();
            MomoTask.OnGetTaskReward(data.packageData.id, OnGetRewardEnd);
        }

        void OnGetRewardEnd(MomoRequestResult _result)
        {
            // The overlay closes before the result is checked, so it also goes away on failure; a
            // null result goes to the failure dialog.
            UILoading.Close();
            if (_result != null && _result.IsSuccessful)
            {
                MomoPlayerAwardInfo info = (MomoPlayerAwardInfo)_result.ResultObject;

                UIGetSomething.Instance.OpenGetSomething(info.GetReward());
                data.packageData.alreadyGet = true;
                MomoClient.CurrentPlayer.UpdateTask(data.packageData);
                fcSetItem();
            }else{
                DialogWindow.SShowSimpleRequestResult(_result);
            }
        }

        protected override void fcSetItem()
        {
            background.spriteName = data.packageData.isAlreadyComplete ? BACK_YES : BACK_NO;
            if (iconBackground)
            {
                iconBackground.spriteName = data.packageData.isAlreadyComplete ? ICON_BACK_YES : ICON_BACK_NO;
            }

            for (int i = 0; i < line.Length; i++)
            {
                line[i].spriteName = data.packageData.isAlreadyComplete ? LINE_YES : LINE_NO;
            }

            // Bar length is maxPropress scaled by the progress fraction and truncated. With
            // maxPropress 300 and progressCount 0.5 it is 150, and any fraction that gives under
            // one pixel yields 0 and hides the bar.
            int currentLen = (int)(maxPropress * data.packageData.progressCount);
            progressRoot.SetActive(currentLen != 0);
            progressContent.text = data.packageData.progressShow;
            progress.width = currentLen;
            // These run after the width is set so the stretch and anchor work from the new bar
            // width.
            progressBottom.Working();
            progressEnd.Working();

            des.text = data.packageData.des;
            
            // Only the object whose index equals packageData.statu stays active, and a value
            // outside the array hides them all.
            for (int i = 0; i < statu.Length; i++)
            {
                statu[i].SetActive(i == data.packageData.statu);
            }

            // Old reward children are destroyed first so redrawing after a claim does not stack
            // duplicates; each reward string then gets its own clone of the mode template.
            Global.DestroyChild(grid.transform);
            string[] reward = data.packageData.Rewards;
            for (int i = 0; i < reward.Length; i++)
            {
                GameObject newObj = Instantiate(mode) as GameObject;
                newObj.SetActive(true);
                newObj.transform.parent = grid.transform;
                newObj.transform.localScale = Vector3.one;
                UIGiftItemReward item = newObj.GetComponent<UIGiftItemReward>();
                item.Init(reward[i]);
            }
            grid.Reposition();
        }
    }

    public class UITaskItemData : IUIScrollItemData
    {
        public MomoTask packageData;

        public UITaskItemData(MomoTask _data)
        {
            packageData = _data;
            IDData = _data.id;
        }

        public int IDScroll { get; set; }
        public string IDData { get; set; }
    }
}
