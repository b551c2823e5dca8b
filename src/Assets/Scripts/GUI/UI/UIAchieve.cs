/*
 * Builds the achievement screen. WaitForData loads the achievement list behind a loading overlay.
 * StartWhenAllReady then records the live instance, sets up four category tabs with their "can
 * claim" markers and shows the return button. Picking a tab maps its index to a department type
 * and rebuilds the scroll list from MomoAchieve. Two static entry points let item rows report a
 * finished claim or ask for a details popup. Both do nothing unless a screen is alive, because the
 * instance is set in StartWhenAllReady and cleared in fcOnDestroy.
 */
using UnityEngine;
using LorvaTo.Client;
using System.Collections.Generic;

namespace UI
{
	public class UIAchieve : UIViewController
    {
        #region NGUI_SET
        [SerializeField]
        private UIScrollList scroll;
        [SerializeField]
        private UISelectChannel select;
        [SerializeField]
        private UIWordDetails details;
        #endregion

        /// <summary>
        /// Starts as None, so the first pick of any real tab differs from it and passes the early
        /// return in OnChannelSelect.
        /// </summary>
        private MomoAchieve.eDepartType currentSelete = MomoAchieve.eDepartType.None;
        /// <summary>
        /// Non-null only between StartWhenAllReady and fcOnDestroy, and the static wrappers check
        /// it first.
        /// </summary>
        private static UIAchieve instance;

        /// <summary>
        /// Called by a row after a claim succeeds, so the list and marker refresh without the row
        /// holding a reference to the screen.
        /// </summary>
        public static void SOnGetRewardEnd()
        {
            if (instance == null)
                return;
            instance.OnGetRewardEnd();
        }

        public static void SOnShowDetails(string _content)
        {
            if (instance == null)
                return;
            instance.OnShowDetails(_content);
        }

        public void OnShowDetails(string _content)
        {
            details.OnOpen(_content);
        }

        public void OnGetRewardEnd()
        {
            // Rebuilds the whole list from MomoAchieve, then refreshes only the current tab's
            // marker; for example, a current tab of Fight updates channel 1.
            SetList();
            select.SetNew(GetChannelIndex(currentSelete), MomoAchieve.HasCanGetAchieveByType(currentSelete));
        }

        protected override System.Collections.IEnumerator WaitForData()
        {
            UILoading.Open();
            yield return StartCoroutine(MomoClient.Instance.GetAchieveList(this, OnGetDataEnd));
            UILoading.Close();
        }

        protected override void StartWhenAllReady()
        {
            instance = this;
            #region RANDLIST
            // Channel indices 0 to 3 must match the mapping in OnChannelSelect and
            // GetChannelIndex.
            select.OnInit(OnChannelSelect, 0);
            select.SetNew(0, MomoAchieve.HasCanGetAchieveByType(MomoAchieve.eDepartType.Level));
            select.SetNew(1, MomoAchieve.HasCanGetAchieveByType(MomoAchieve.eDepartType.Fight));
            select.SetNew(2, MomoAchieve.HasCanGetAchieveByType(MomoAchieve.eDepartType.Accumulation));
            select.SetNew(3, MomoAchieve.HasCanGetAchieveByType(MomoAchieve.eDepartType.Funning));
            #endregion

            UIPTop.SHideOrShowReturnButton(true, new EventDelegate(this, "ReturnLast"));
        }

        protected override void fcOnDestroy()
        {
            instance = null;
            base.fcOnDestroy();
        }

        private void OnChannelSelect(object[] _os)
        {
            if (_os == null || _os.Length == 0)
                return;

            // An index outside 0 to 3 leaves newCurrent as None, which returns early while nothing
            // is selected yet.
            int index = (int)_os[0];
            MomoAchieve.eDepartType newCurrent = MomoAchieve.eDepartType.None;
            switch (index)
            {
                case 0:
                    {
                        newCurrent = MomoAchieve.eDepartType.Level;
                    }
                    break;
                case 1:
                    {
                        newCurrent = MomoAchieve.eDepartType.Fight;
                    }
                    break;
                case 2:
                    {
                        newCurrent = MomoAchieve.eDepartType.Accumulation;
                    }
                    break;
                case 3:
                    {
                        newCurrent = MomoAchieve.eDepartType.Funning;
                    }
                    break;
            }

            // Picking the already active tab does not rebuild the list.
            if (currentSelete == newCurrent)
                return;
            currentSelete = newCurrent;
            SetList();
        }

        /// <summary>
        /// Inverse of the OnChannelSelect mapping: Level 0, Fight 1, Accumulation 2, Funning 3.
        /// </summary>
        private int GetChannelIndex(MomoAchieve.eDepartType _type)
        {
            switch (_type)
            {
                case MomoAchieve.eDepartType.Level:
                    return 0;
                case MomoAchieve.eDepartType.Fight:
                    return 1;
                case MomoAchieve.eDepartType.Accumulation:
                    return 2;
                case MomoAchieve.eDepartType.Funning:
                    return 3;
            }
            // Any other type falls back to its underlying enum integer.
            return (int)_type;
        }

        private void SetList()
        {
            List<MomoAchieve> achieves = MomoAchieve.GetMyAchieveListByDP(currentSelete);
            List<IUIScrollItemData> datas = new List<IUIScrollItemData>();
            // The old rows are cleared before the new data is set.
            scroll.fcClean();

            for (int i = 0; i < achieves.Count; i++)
            {
                datas.Add(new UIAchieveItemData(achieves[i]));
            }

            scroll.fcSetListData(datas);
            scroll.CleanOnDisabled(false);
        }

        private void ReturnLast()
        {
            UIManager.SPopViewController();
        }
	}
}
