/*
 * Draws one skin cell: the skin texture and name, whether the player owns it and how long until it
 * expires. It also handles taps. Selection is kept both per cell and in the parent panel. A tap
 * toggles this cell, reports it (or null) through UICharacterContentSkin.SOnSelectedItem, and
 * broadcasts the skin Code through the static cb delegate so every other live cell clears its own
 * highlight. Cells join cb in fcStart and leave it in fcOnDestroy.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using LorvaTo.Server.Configs;

namespace UI
{
    public class UICharacterContentSkinItem : MonoManager
    {
        #region 变量
        /// <summary>
        /// Shared by all cells; each one subscribes OnAnyItemSelected, so one invocation reaches
        /// every cell that has started and not yet been destroyed.
        /// </summary>
        static UICallBack cb;

        [SerializeField] UITexture icon;
        [SerializeField] UILabel names;
        [SerializeField] GameObject have;
        [SerializeField] GameObject selete;
        [SerializeField] GameObject hadTimeRoot;
        [SerializeField] UILabel hadTimeNumber;

        public MomoPlayerCharacterSkin skin;
        bool isSelected = false;
        #endregion

        #region 方法
        public void SetItem()
        {
            SetItem(skin);
        }
        /// <summary>
        /// Remaining time uses the day string when more than zero days remain, otherwise the hour
        /// string. Both localized strings carry a [0] slot that is rewritten to {0} before
        /// formatting, so 3 days puts 3 into the day text. A skin with no Code is the placeholder:
        /// it gets the unknown label and stops before any selection. A skin already marked selected
        /// highlights itself and reports to the parent.
        /// </summary>
        public void SetItem(MomoPlayerCharacterSkin _skin)
        {
            skin = _skin;
            icon.mainTexture = ResourceLoader.LoadCharacterTexture(_skin.Icon);
            UIUtilities.EnlargeUIWidgetByHeight(icon, 220);

            selete.SetActive(false);

            names.text = _skin.Name;
            have.SetActive(_skin.IsMySkin);
            hadTimeRoot.SetActive(_skin.IsMySkin);
            isSelected = _skin.IsSelectedSkin;

            int dayCount = _skin.RemainingDaysUntilExpire;
            if (dayCount > 0)
            {
                string stringDay = Config.String.GetString("UI_CHARACTERINFO_TITLE_SURPLUSDAY");
                stringDay = stringDay.Replace("[0]", "{0}");
                hadTimeNumber.text = string.Format(stringDay, dayCount);
            }
            else
            {
                string stringHour = Config.String.GetString("UI_CHARACTERINFO_TITLE_SURPLUSHOUR");
                stringHour = stringHour.Replace("[0]", "{0}");
                hadTimeNumber.text = string.Format(stringHour, _skin.RemainingHourUntilExpire);
            }


            if (string.IsNullOrEmpty(skin.Code))
            {
                names.AutoString = "UI_CHARACTER_TITLE_UNKONW";
                return;
            }
            if (isSelected)
            {
                selete.SetActive(true);
                UICharacterContentSkin.SOnSelectedItem(this);
            }
        }

        /// <summary>
        /// Placeholder cells ignore taps. Otherwise the parent learns the new state before
        /// isSelected flips: a selected cell sends null, an unselected one sends itself. The
        /// highlight shows only when the cell is selected and owned. This cell also receives cb,
        /// but keeps its state because its own Code matches.
        /// </summary>
        public void OnSeleted()
        {
            if (string.IsNullOrEmpty(skin.Code))
            {
                return;
            }
            if (isSelected)
            {
                UICharacterContentSkin.SOnSelectedItem(null);
            }
            else
            {
                UICharacterContentSkin.SOnSelectedItem(this);
            }
            isSelected = !isSelected;
            selete.SetActive(isSelected && skin.IsMySkin);

            if (cb != null)
            {
                cb(skin.Code);
            }
        }

        protected override void fcStart()
        {
            base.fcStart();
            cb += OnAnyItemSelected;
        }
        protected override void fcOnDestroy()
        {
            cb -= OnAnyItemSelected;
            base.fcOnDestroy();
        }
        #endregion

        #region 事件
        /// <summary>
        /// Clears the highlight on every cell whose Code differs from the first argument; a null or
        /// empty argument list is ignored.
        /// </summary>
        void OnAnyItemSelected(params object[] _os)
        {
            if (_os == null || _os.Length == 0)
            {
                return;
            }
            string _code = _os[0].ToString();
            if (!skin.Code.Equals(_code))
            {
                isSelected = false;
                selete.SetActive(false);
            }
        }
        #endregion
    }
}
