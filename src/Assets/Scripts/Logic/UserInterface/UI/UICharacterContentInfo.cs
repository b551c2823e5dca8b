/*
 * Fills a character detail panel from one MomoPlayerCharacterItem: skill name and unlock icon, the
 * max-level buff text, the current and next skill cooldown and description, the upgrade cost, and
 * the star row and action buttons that depend on the item's status. OnOpen stores the item,
 * activates the object, then runs SetSkillInfo and SetOpreat. SetOpreat calls SetStar for owned
 * characters. The stored item and isReset let fcOnEnable rebuild the whole panel when the object
 * is enabled again after an OnOpen. OnClose clears isReset, so later enables no longer refresh it.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;

namespace UI
{
    public class UICharacterContentInfo : MonoManager
    {
        /// <summary>
        /// Format string for a cooldown label; its {0} slot takes the seconds from
        /// GetCurrentSkillCDTime or GetNextSkillCDTime.
        /// </summary>
        const string CD = "[1e90c2]CD: {0}s";
        /// <summary>
        /// Sprite names swapped onto wakeIcon in SetSkillInfo, chosen by IsMaxLevel.
        /// </summary>
        const string WAKEUP = "Atlas006_049";
        const string NOWAKEUP = "Atlas006_048";
        /// <summary>
        /// Sprite names for a filled and an empty star slot, used by SetStar.
        /// </summary>
        const string STAR_HAS = "Atlas005_067";
        const string STAR_NO = "Atlas005_066";

        #region 变量
        [SerializeField] UILabel skillName;
        [SerializeField] UISprite wakeIcon;
        [SerializeField] UILabel wakeContent;
        [SerializeField] UILabel upstarNumber;
        [SerializeField] UISprite upstarIcon;
        [SerializeField] UISprite unlockIcon;


        [SerializeField] GameObject buttonGotoShop;
        [SerializeField] GameObject buttonUpStar;
        [SerializeField] GameObject buttonSelete;
        [SerializeField] GameObject statuAlreadySelete;
        [SerializeField] GameObject statuLocked;
        [SerializeField] GameObject statuMaxStar;
        [SerializeField] GameObject statuStar;

        [SerializeField] GameObject skillCDContent0;
        [SerializeField] GameObject skillCDContent1;
        /// <summary>
        /// SetSkillInfo writes index 0 in the single-column layout under skillCDContent0, and
        /// indexes 1 and 2 for current and next under skillCDContent1, so this array and
        /// skillContents each need at least three entries.
        /// </summary>
        [SerializeField] UILabel[] skillCDs; // 0 now   || 1 now   1 next
        [SerializeField] UILabel[] skillContents; // 0 now   || 1 now   1 next
        [SerializeField] UISprite[] star;
        /// <summary>
        /// Indexed like star; SetStar plays the entry of the highest filled star.
        /// </summary>
        [SerializeField] UIAnimationSprite[] starAnimation;
        /// <summary>
        /// Set once OnOpen has filled the panel and cleared by OnClose; fcOnEnable checks it to
        /// decide whether to replay OnOpen with the stored item.
        /// </summary>
        bool isReset = false;

        MomoPlayerCharacterItem item;
        #endregion

        #region 方法
        /// <summary>
        /// Stores the item so later re-enables can rebuild from it, then fills text and buttons;
        /// isReset is set only after both fill steps have run.
        /// </summary>
        public void OnOpen(MomoPlayerCharacterItem _item)
        {
            item = _item;
            pGameObject.SetActive(true);
            SetSkillInfo(_item);

            SetOpreat(_item);
            isReset = true;
        }
        public void OnClose()
        {
            pGameObject.SetActive(false);
            isReset = false;
        }

        /// <summary>
        /// Chooses between two layouts: if the player does not own the item, or it is already at
        /// max level, only the current cooldown and skill text are shown; otherwise current and
        /// next level appear side by side. The upgrade cost is written only below max level.
        /// </summary>
        public void SetSkillInfo(MomoPlayerCharacterItem _item)
        {
            // The unlock-requirement icon is forced to 48x48 after loading.
            UIUtilities.SetIconByItemUnlockCategory(unlockIcon,_item.UnlockCategory,_item.UnlockRequirement);
            UIUtilities.EnlargeSprite(unlockIcon, 48, 48);
            skillName.text = _item.SpecialSkillName;
            wakeContent.text = _item.MaxLevelBuff;
            // Max-level items get one wake sprite and tint the buff text with one color; others
            // get the other sprite and a second color, so the buff text is always set but its look
            // marks whether max level is reached.
            if (_item.IsMaxLevel())
            {
                wakeIcon.spriteName = WAKEUP;
                wakeContent.color = new Color(221.0f / 255, 11.0f / 255, 3.0f / 255);
            }
            else
            {
                wakeIcon.spriteName = NOWAKEUP;
                wakeContent.color = new Color(128.0f / 255, 156.0f / 255, 176.0f / 255);
            }
            // 如果没有我的物品
            if (!MomoClient.CurrentPlayer.IsMyItem(_item.Id) || _item.IsMaxLevel())
            {
                // now cd
                skillCDContent0.SetActive(true);
                skillCDContent1.SetActive(false);
                skillCDs[0].text = string.Format(CD, _item.GetCurrentSkillCDTime());
                // now skill
                skillContents[0].text = _item.GetCurrentLevelSkill();
            }
            else
            {
                // now cd
                skillCDContent0.SetActive(false);
                skillCDContent1.SetActive(true);
                skillCDs[1].text = string.Format(CD, _item.GetCurrentSkillCDTime());
                skillCDs[2].text = string.Format(CD, _item.GetNextSkillCDTime());
                // now skill
                skillContents[1].text = _item.GetCurrentLevelSkill();
                skillContents[2].text = _item.GetNextLevelSkill();
            }

            if (!_item.IsMaxLevel())
            {
                // The diamond cost wins whenever it is non-zero: a diamond cost of 50 shows 50
                // with its own icon, while a diamond cost of 0 shows the coin cost with the other
                // icon, even if that is also 0.
                if (_item.GetCurrentLevelUpgradeDiamond() != 0)
                {
                    UIUtilities.LoadIcon(upstarIcon, "301");
                    upstarNumber.text = _item.GetCurrentLevelUpgradeDiamond().ToString();
                }
                else
                {
                    UIUtilities.LoadIcon(upstarIcon, "300");
                    upstarNumber.text = _item.GetCurrentLevelUpgradeCoins().ToString();
                }
            }
        }

        /// <summary>
        /// Hides the shop, up-star and select buttons and three status objects, then shows what
        /// fits itemStatu: the lock marker, the shop button, or, for Have and Selete, the star row
        /// plus either the select button or the already-selected marker. statuMaxStar visibility
        /// for the owned states is decided in SetStar.
        /// </summary>
        public void SetOpreat(MomoPlayerCharacterItem _item)
        {
            buttonGotoShop.SetActive(false);
            buttonUpStar.SetActive(false);
            buttonSelete.SetActive(false);

            statuAlreadySelete.SetActive(false);
            statuLocked.SetActive(false);
            statuStar.SetActive(false);
            // A status not listed here leaves all these objects hidden.
            switch (_item.itemStatu)
            {
                case MomoPlayerCharacterItem.eCharacterItemStatu.Locked:
                    statuLocked.SetActive(true);
                    break;
                case MomoPlayerCharacterItem.eCharacterItemStatu.Unlocked:
                    buttonGotoShop.SetActive(true);
                    break;
                case MomoPlayerCharacterItem.eCharacterItemStatu.Have:
                    SetStar(false, _item);
                    buttonSelete.SetActive(true);
                    break;
                case MomoPlayerCharacterItem.eCharacterItemStatu.Selete:
                    SetStar(false, _item);
                    statuAlreadySelete.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Star i is filled when i &lt; Level, so Level 3 with five stars fills indexes 0 to 2.
        /// With _openFlash the animation at Level-1 plays, clamped into range, so Level 0 plays
        /// index 0 and a Level above the star count plays the last one. The up-star button and the
        /// max-star marker are shown mutually exclusively on IsMaxLevel.
        /// </summary>
        public void SetStar(bool _openFlash, MomoPlayerCharacterItem _item)
        {
            for (int i = 0; i < star.Length; ++i)
            {
                star[i].spriteName = i >= _item.Level ? STAR_NO : STAR_HAS;
            }
            if (_openFlash)
            {
                int index = Mathf.Clamp(_item.Level - 1, 0, star.Length - 1);
                starAnimation[index].Play();
            }
            statuStar.SetActive(true);
            if (_item.IsMaxLevel())
            {
                buttonUpStar.SetActive(false);
                statuMaxStar.SetActive(true);
            }
            else
            {
                buttonUpStar.SetActive(true);
                statuMaxStar.SetActive(false);
            }
        }

        /// <summary>
        /// Replays OnOpen with the stored item when the panel was opened and not closed, so the
        /// panel is rebuilt from the item's current values.
        /// </summary>
        protected override void fcOnEnable()
        {
            base.fcOnEnable();
            if (isReset)
            {
                OnOpen(item);
            }
            
        }
        #endregion

        #region 事件
        #endregion
    }
}
