/*
 * Shows the skins of one character as a grid of UICharacterContentSkinItem copies cloned from a
 * template object, tracks which skin is selected and reports that choice to the owning
 * UICharacterContent. Item cells reach the open panel through the static instance set in OnOpen,
 * by calling SOnSelectedItem. Selecting a skin the player does not own shows the noHave marker and
 * the shop button. The list is rebuilt on each enable after a successful OnOpen, and the selection
 * is forgotten on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
    public class UICharacterContentSkin : MonoManager
    {
        #region 变量
        /// <summary>
        /// Set by OnOpen and cleared on destroy; while it is null, SOnSelectedItem ignores calls.
        /// </summary>
        static UICharacterContentSkin instance;
        [SerializeField] UIGrid grid;
        [SerializeField] GameObject mode;
        [SerializeField] GameObject noHave;
        [SerializeField] GameObject gotoShop;

        /// <summary>
        /// True only after OnOpen has built a list for a non-null item; gates the rebuild in
        /// fcOnEnable.
        /// </summary>
        bool isAutoRefresh = false;

        UICharacterContentSkinItem skinItem;
        MomoPlayerCharacterItem item;
        UICharacterContent father;
        #endregion

        #region 方法
        public static void SOnSelectedItem(UICharacterContentSkinItem _skin)
        {
            if (instance == null)
            {
                return;
            }
            instance.OnSelectedItem(_skin);
        }
        /// <summary>
        /// isAutoRefresh is cleared before activating and set only after SetList, so a null item
        /// leaves the panel shown with the grid untouched and no rebuild on later enables.
        /// </summary>
        public void OnOpen(MomoPlayerCharacterItem _item, UICharacterContent _father)
        {
            instance = this;

            item = _item;
            father = _father;
            isAutoRefresh = false;
            pGameObject.SetActive(true);
            if (item == null)
            {
                return;
            }
            SetList(item.Skins);
            isAutoRefresh = true;
        }

        public void OnClose()
        {
            pGameObject.SetActive(false);
            noHave.SetActive(false);
            gotoShop.SetActive(false);
            Global.DestroyChild(grid.transform);
        }
        /// <summary>
        /// Ignores a repeat of the current selection and a null when nothing is selected; otherwise
        /// stores the new selection (null deselects), updates the markers and passes its skin, or
        /// null, to the father.
        /// </summary>
        public void OnSelectedItem(UICharacterContentSkinItem _skin)
        {
            if (skinItem != null && skinItem.Equals(_skin))
            {
                return;
            }
            else if (skinItem == null && _skin == null)
            {
                return;
            }

            skinItem = _skin;
            OnSetOpreat();
            father.OnSeleteSkin(skinItem != null ? skinItem.skin : null);
        }

        /// <summary>
        /// With no selection the markers stay hidden; with a selection they appear only when the
        /// skin is not the player's.
        /// </summary>
        public void OnSetOpreat()
        {
            bool canSelete = true;
            if (skinItem != null)
            {
                canSelete = skinItem.skin.IsMySkin;
            }
            noHave.SetActive(!canSelete);
            gotoShop.SetActive(!canSelete);
        }

        protected override void fcStart()
        {
            base.fcStart();
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();

            // Rebuilding re-runs each cell's SetItem, which can select the player's current skin
            // again through SOnSelectedItem, since fcOnDisable cleared the previous selection.
            if (isAutoRefresh)
            {
                SetList(item.Skins);
                OnSetOpreat();
            }
        }
        protected override void fcOnDisable()
        {
            // Cleared so the next enable starts with no selection and the rebuilt cells can select
            // again.
            skinItem = null;
            base.fcOnDisable();
        }
        protected override void fcOnDestroy()
        {
            instance = null;
            father.SetManBody();
            base.fcOnDestroy();
        }
        #endregion

        #region 事件
        /// <summary>
        /// Destroys the old cells, clones the template once per skin under the grid and repositions
        /// it. A null or empty list is replaced by one placeholder skin with an empty Code, which
        /// the cell shows under an unknown-name label and refuses to select.
        /// </summary>
        void SetList(List<MomoPlayerCharacterSkin> _skins)
        {
            Global.DestroyChild(grid.transform);
            if (_skins == null || _skins.Count == 0)
            {
                _skins = new List<MomoPlayerCharacterSkin>();
                MomoPlayerCharacterSkin _s = new MomoPlayerCharacterSkin();
                _s.Code = string.Empty;
                _s.Icon = "00";
                _skins.Add(_s);
            }
            for (int i = 0; i < _skins.Count; ++i)
            {
                GameObject g = Instantiate(mode) as GameObject;
                g.transform.parent = grid.transform;
                g.transform.localScale = Vector3.one;
                g.SetActive(true);
                UICharacterContentSkinItem _skinItem = g.GetComponent<UICharacterContentSkinItem>();
                _skinItem.SetItem(_skins[i]);
            }
            grid.Reposition();
        }
        #endregion
    }

}
