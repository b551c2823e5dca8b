/*
 * Models a character that can be owned, unlocked, bought and levelled, with its per-level stats
 * kept as a sorted list of level entries. AddLevel fills Levels and links consecutive entries. The
 * base (level 0) entry and the current entry are cached in two non-serialized fields and
 * re-resolved lazily from Levels by CheckBaseLevel and CheckCurrentLevel, so the skill and upgrade
 * getters still work after deserialization. UpgradeToLevel and SetCurrentLevel move the current
 * entry, and UpgradeToLevel also spends chips on a one-step upgrade. Ownership and selection come
 * from MomoClient.CurrentPlayer, and lookups by code or id scan MomoClient.Instance.ItemsDB.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client
{
    [Serializable]
    public class MomoPlayerCharacterItem : MomoPlayerItem, IComparable<MomoPlayerCharacterItem>
    {
        public enum eCharacterItemStatu
		{
			Locked,			// 未解锁
			Unlocked,		// 已解锁, 可购买
			Have,			// 已购买
			Selete			// 已选择
		}
		/// <summary>
		/// Values of UnlockCategory: NeedUnlock treats 0 as needing no unlock and any other value
		/// except -1 as needing one.
		/// </summary>
		public const int UnlockCategory_NotLocked = 0;
		public const int UnlockCategory_ByLevel = 1;
		public const int UnlockCategory_ByVIP = 2;

        /// <summary>
        /// 相同角色物品不同等级的基础信息
        /// </summary>
        [NonSerialized]
        private MomoPlayerCharacterItemLevelInfo baseLevel;

        /// <summary>
        /// 相同角色物品不同等级的当前玩家拥有的级别信息（如果拥有的话）
        /// </summary>
        [NonSerialized]
        private MomoPlayerCharacterItemLevelInfo currentLevel;

        /// <summary>
        /// 角色物品信息
        /// </summary>
        /// <param name="id">用户角色物品ID</param>
        public MomoPlayerCharacterItem(int id) : base(id, (int)MomoPlayerItemCategory.Character)
        {
            // New characters start locked with empty level and skin lists; the base constructor
            // fixes the category to Character.
            this.Levels = new List<MomoPlayerCharacterItemLevelInfo>();
            this.Skins = new List<MomoPlayerCharacterSkin>();
            this.IsLocked = true;
        }

		/// <summary>
		/// 构造函数
		/// </summary>
		public MomoPlayerCharacterItem()
		{
			// Same initial state as the id constructor, but the base parameterless constructor
			// assigns no category, so CategoryId stays 0.
			this.Levels = new List<MomoPlayerCharacterItemLevelInfo>();
			this.Skins = new List<MomoPlayerCharacterSkin>();
			this.IsLocked = true;
		}

		/// <summary>
		/// 角色状态
		/// </summary>
		public eCharacterItemStatu itemStatu {
			// An item the current player owns, or one not for sale, counts as owned: Have, or
			// Selete when it is the selected item. Otherwise it is Locked only if it needs
			// unlocking and is still locked, and Unlocked in every other case. Reading this needs
			// MomoClient.CurrentPlayer to be set.
			get {
				if (MomoClient.CurrentPlayer.IsMyItem(this.Id) || this.ForSale == false) {
                    if (MomoClient.CurrentPlayer.IsMySelectedItem(this.Id))
                    {
                        return eCharacterItemStatu.Selete;
                    }
                    else
                    {
					    return eCharacterItemStatu.Have;
                    }
				} else {
					if (this.NeedUnlock && this.IsLocked) {
						return eCharacterItemStatu.Locked;
					} else {
						return eCharacterItemStatu.Unlocked;
					}
				}
			}
		}

        /// <summary>
        /// 当前等级
        /// 该角色物品已解锁则>=0, 若未解锁则<0
        /// </summary>
        public int Level
        {
            get;
            internal set;
        }

        /// <summary>
        /// 是否已锁？
        /// </summary>
        public bool IsLocked
        {
            get;
            internal set;
        }

        /// <summary>
        /// 解锁该角色所需的付款类型
        /// </summary>
        public MomoPlayerItemPaymentType UnlockedPaymentType
        {
            get;
            internal set;
        }

        /// <summary>
        /// 角色满级加成描述
        /// </summary>
        public string MaxLevelBuff
        {
            get;
            internal set;
        }

        public int MaxLevelBuffNum
        {
            get;
            internal set;
        }

        public float[] MaxLevelBuffData
        {
            get;
            internal set;
        }

        /// <summary>
        /// 解锁该角色的条件
        /// </summary>
        public string UnlockCondition
        {
            get;
            internal set;
        }

        /// <summary>
        /// 解锁该角色所需获得的进度
        /// </summary>
        public string UnlockProgress
        {
            get;
            internal set;
        }

        /// <summary>
        /// 解锁该角色所需金币
        /// </summary>
        public int UnlockedCoinCost
        {
            get;
            internal set;
        }

        /// <summary>
        /// 解锁该角色所需钻石
        /// </summary>
        public int UnlockedDiamondCost
        {
            get;
            internal set;
        }

        /// <summary>
        /// 解锁类型
        /// </summary>
        public int UnlockCategory
        {
            get;
            internal set;
        }

        /// <summary>
        /// 解锁条件要求
        /// </summary>
        public int UnlockRequirement
        {
            get;
            internal set;
        }

        /// <summary>
        /// 该角色物品是否具有解锁类型和解锁条件?
        /// (例如: 梅西没有解锁类型和解锁条件，故不需要解锁)
        /// </summary>
        public bool NeedUnlock
        {
            // UnlockCategory decides whenever it is anything but -1: 0 means no unlock, and 1 or 2
            // (by level or VIP) means an unlock is needed. Only at -1 does the text fallback
            // apply, where an empty condition or the literal no-unlock text means no unlock. An
            // UnlockCategory that was never set stays 0, so such an item needs no unlock.
            get
            {
                // 优先使用UnlockCategory来判断该玩家物品是否需要解锁
                if (this.UnlockCategory != -1)
                {
                    return (this.UnlockCategory != UnlockCategory_NotLocked);

                }
                else
                {
                    // 但以下保留对UnlockCondition的判断, 上层业务可能会有使用到, 意外的情况导致程序出现异常
                    bool b = string.IsNullOrEmpty(this.UnlockCondition) || this.UnlockCondition.Equals("不需解锁");
                    return !b;
                }
            }
        }

        /// <summary>
        /// 用于显示角色技能的格式
        /// </summary>
        public string SkillDescriptionFormat
        {
            get;
            internal set;
        }

        /// <summary>
        /// 相同角色物品的不同等级
        /// </summary>
        public List<MomoPlayerCharacterItemLevelInfo> Levels
        {
            get;
            internal set;
        }

        /// <summary>
        /// 相同角色物品的皮肤信息
        /// </summary>
        public List<MomoPlayerCharacterSkin> Skins
        {
            get;
            internal set;
        }

        /// <summary>
        /// 特殊技能描述
        /// </summary>
        public string SpecialSkill
        {
            get;
            internal set;
        }

        /// <summary>
        /// 特殊技能名称
        /// </summary>
        public string SpecialSkillName
        {
            get;
            internal set;
        }

        public override int FinalCost
        {
            get
            {
                // An item that needs unlocking is priced by its unlock cost: ByCoins uses
                // UnlockedCoinCost and every other payment type uses UnlockedDiamondCost.
                // Otherwise the base item price applies.
                if (this.NeedUnlock)
                {
                    if (UnlockedPaymentType == MomoPlayerItemPaymentType.ByCoins)
                    {
                        return this.UnlockedCoinCost;
                    }
                    else
                    {
                        return this.UnlockedDiamondCost;
                    }
                }

                return base.FinalCost;
            }
        }

        public override MomoPlayerItemPaymentType FinalPaymentType
        {
            get
            {
                // Kept consistent with FinalCost: the unlock payment type wins whenever NeedUnlock
                // is true.
                if (this.NeedUnlock)
                {
                    return UnlockedPaymentType;
                }

                return base.FinalPaymentType;
            }
        }

        public int MaxLevel
        {
            get;
            internal set;
        }

        private void SetMaxLevel(int level)
        {
            // MaxLevel only grows from 0, so adding levels in any order leaves it at the highest
            // level seen.
            this.MaxLevel = Math.Max(this.MaxLevel, level);
        }

        public override object Clone()
        {
            // The id constructor restores the Character category, then CopyTo copies the remaining
            // fields.
            var item = new MomoPlayerCharacterItem(Id);
            this.CopyTo(item);
            return item;
        }

        protected void CopyTo(MomoPlayerCharacterItem item)
        {
            // base.CopyTo copies the shared item fields but not the chip reference, so the clone
            // has no chip until SetChips is called.
            base.CopyTo(item);
            item.IsLocked = this.IsLocked;
            item.UnlockedPaymentType = this.UnlockedPaymentType;
            item.MaxLevelBuff = this.MaxLevelBuff;
            item.MaxLevelBuffNum = this.MaxLevelBuffNum;
            item.MaxLevelBuffData = this.MaxLevelBuffData;
            item.UnlockCondition = this.UnlockCondition;
            item.UnlockProgress = this.UnlockProgress;
            item.UnlockRequirement = this.UnlockRequirement;
            item.UnlockedCoinCost = this.UnlockedCoinCost;
            item.UnlockedDiamondCost = this.UnlockedDiamondCost;
            item.UnlockCategory = this.UnlockCategory;
            item.SkillDescriptionFormat = this.SkillDescriptionFormat;
            // Levels, Skins and MaxLevelBuffData are copied by reference, so the clone and the
            // original share and mutate the same lists and array; the cached level entries are
            // shared the same way.
            item.Levels = this.Levels;
            item.Skins = this.Skins;
            item.Level = this.Level;
            item.currentLevel = this.currentLevel;
            item.SpecialSkill = this.SpecialSkill;
            item.SpecialSkillName = this.SpecialSkillName;
            item.baseLevel = this.baseLevel;
            item.MaxLevel = this.MaxLevel;
        }

        public int CompareTo(MomoPlayerCharacterItem item)
        {
            // Orders by SortingNumber ascending; a null argument throws NullReferenceException.
            return this.SortingNumber.CompareTo(item.SortingNumber);
        }

        public static MomoPlayerCharacterItem FindCharacterItemByCode(string code)
        {
            // Linear scan over every item in the database. The first item with a matching code
            // decides the result, and if that item is not a character, the as-cast yields null.
            IList<MomoPlayerItem> myCharacters = MomoClient.Instance.ItemsDB.GetAllItems();

            for (int i = 0; i < myCharacters.Count; i++)
            {
                if (myCharacters[i].Code.Equals(code))
                {
                    return myCharacters[i] as MomoPlayerCharacterItem;
                }
            }

            return null;
        }

        public static MomoPlayerCharacterItem FindCharacterItemByID(int id)
        {
            // Same first-match rule as FindCharacterItemByCode, keyed on Id instead of Code.
            IList<MomoPlayerItem> myCharacters = MomoClient.Instance.ItemsDB.GetAllItems();

            for (int i = 0; i < myCharacters.Count; i++)
            {
                if (myCharacters[i].Id == id)
                {
                    return myCharacters[i] as MomoPlayerCharacterItem;
                }
            }

            return null;
        }

        public void AddSkin(MomoPlayerCharacterSkin skin)
        {
            // Keeps skin codes unique: a skin whose code already exists replaces that entry in
            // place, keeping its position; otherwise the skin is appended.
            for (int i = 0; i < Skins.Count; i++)
            {
                if (Skins[i].Code.Equals(skin.Code))
                {
                    Skins[i] = skin;
                    return;
                }
            }
            Skins.Add(skin);
        }

        public MomoPlayerCharacterSkin FindSkin(string code)
        {
            for (int i = 0; i < this.Skins.Count; i++)
            {
                if (Skins[i].Code.Equals(code))
                {
                    return Skins[i];
                }
            }

            return null;
        }

        internal void AddLevel(MomoPlayerCharacterItemLevelInfo level)
        {
            // Level entries that belong to a different item are silently dropped.
            if (level.ItemId != Id)
            {
                return;
            }

            Levels.Add(level);
            // Sorting by Level keeps neighbours adjacent, so the loop below can link level n to
            // level n+1. For levels 0, 1 and 3, level 0 is linked to level 1, and level 1 stays
            // unlinked until GetNextlevel's scan resolves it.
            Levels.Sort();

            for (int i = 0; i < Levels.Count - 1; i++)
            {
                if (Levels[i].nextLevel == null && Levels[i + 1].Level == Levels[i].Level + 1)
                {
                    Levels[i].SetNextLevel(Levels[i + 1]);
                }
            }

            // Level 0 becomes the base used for skill increments. The entry matching the current
            // Level becomes current, so setting Level before adding levels fills this cache at
            // once; otherwise CheckCurrentLevel resolves it later.
            if (level.Level == 0)
            {
                this.baseLevel = level;
            }

            if (level.Level == this.Level)
            {
                this.currentLevel = level;
            }

            this.SetMaxLevel(level.Level);
        }

        internal void UpgradeToLevel(int level)
        {
            MomoPlayerCharacterItemLevelInfo target = null;

            // The fast path follows the cached next link for a one-step upgrade; any other target
            // is searched for in Levels. A level missing from Levels leaves all state unchanged.
            if (this.currentLevel != null && (this.currentLevel.Level + 1) == level && this.currentLevel.nextLevel != null)
            {
                target = this.currentLevel.nextLevel;
            }
            else
            {
                for (int i = 0; i < this.Levels.Count; i++)
                {
                    if (level == this.Levels[i].Level)
                    {
                        target = this.Levels[i];
                        break;
                    }
                }
            }

            if (target != null)
            {
                // Chips are spent only on a one-step upgrade from a known level with a chip
                // attached. They must be read before currentLevel moves, because
                // GetCurrentLevelUpgradeChips reads the requirement of the level after the current
                // one. For example, at level 2 with level 3 needing 10 chips and 25 held, 15
                // remain. A jump of two levels spends no chips.
                if (this.currentLevel != null && level == this.currentLevel.Level + 1 && this.chip != null)
                {
                    this.chip.UseChips(GetCurrentLevelUpgradeChips());
                }

                this.currentLevel = target;
                this.Level = level;
            }
        }

        internal void SetCurrentLevel(int level)
        {
            // Moves to an existing level without spending chips; an unknown level leaves all state
            // unchanged.
            MomoPlayerCharacterItemLevelInfo target = null;

            for (int i = 0; i < this.Levels.Count; i++)
            {
                if (level == this.Levels[i].Level)
                {
                    target = this.Levels[i];
                    break;
                }
            }

            if (target != null)
            {
                this.currentLevel = target;
                this.Level = level;
            }
        }

        private MomoPlayerCharacterItemLevelInfo GetLevel(int level)
        {
            for (int i = 0; i < this.Levels.Count; i++)
            {
                if (level == this.Levels[i].Level)
                {
                    return this.Levels[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 技能的基础CD时限
        /// </summary>
        public int GetBaseSkillCDTime()
        {
            // Returns 0 when no level-0 entry exists.
            if (!this.CheckBaseLevel())
            {
                return 0;
            }

            return this.baseLevel.SpecialSkillCD;
        }

        public bool IsMaxLevel()
        {
            if (!this.CheckCurrentLevel())
            {
                return false;
            }

            // Compares the current level number with the highest level added; returns false when
            // the current level cannot be resolved.
            return this.currentLevel.Level == this.MaxLevel;
        }

        public bool CurrentSkillHasDataComponent()
        {
            if (!this.CheckCurrentLevel())
            {
                return false;
            }

            // Expects SpecialSkillData to be set on the current entry.
            return this.currentLevel.SpecialSkillData.Length > 0;
        }

        /// <summary>
        /// 当前技能的CD时限增加部份
        /// </summary>
        public int GetCurrentSkillCDTimeIncreasement()
        {
            if (!this.CheckCurrentLevel())
            {
                return 0;
            }

            // Returns the difference from the base cooldown, which is negative when the cooldown
            // shortens: base 10 and current 8 give -2. Without a base entry the base counts as 0,
            // so the full current cooldown is returned.
            return this.currentLevel.SpecialSkillCD - this.GetBaseSkillCDTime();
        }

        /// <summary>
        /// 当前技能的CD时限
        /// </summary>
        public int GetCurrentSkillCDTime()
        {
            if (!this.CheckCurrentLevel())
            {
                return 0;
            }

            return this.currentLevel.SpecialSkillCD;
        }

        /// <summary>
        /// 下一等级的技能CD时限
        /// </summary>
        public int GetNextSkillCDTime()
        {
            // Returns 0 at the top level, or when no entry exists for the level after the current
            // one.
            MomoPlayerCharacterItemLevelInfo level = this.GetNextlevel();

            if (level == null)
            {
                return 0;
            }

            return level.SpecialSkillCD;
        }

        public float GetBaseSkillDataComponent(int component)
        {
            if (!this.CheckBaseLevel())
            {
                return 0;
            }

            // component must be a valid index into the base level's SpecialSkillData, or this
            // throws IndexOutOfRangeException.
            return this.baseLevel.SpecialSkillData[component];
        }

        public float GetCurrentSkillDataComponentIncreasement(int component)
        {
            if (!this.CheckCurrentLevel())
            {
                return 0;
            }

            if (this.currentLevel == null)
            {
                this.currentLevel = this.Levels[this.Level];
            }

            // Returns the current value minus the base value for one component: 0.5 at the current
            // level and 0.3 at base give about 0.2. Without a base entry, the full current value
            // is returned.
            return this.currentLevel.SpecialSkillData[component] - this.GetBaseSkillDataComponent(component);
        }

        /// <summary>
        /// 当前技能的数据组合
        /// </summary>
        public float[] GetCurrentSkillData()
        {
            if (!this.CheckCurrentLevel())
            {
                return null;
            }

            return this.currentLevel.SpecialSkillData;
        }

        public int GetCurrentLevelUpgradeChips()
        {
            if (!this.CheckCurrentLevel())
            {
                return 0;
            }

            // The chip requirement is stored on the target level, so the cost of upgrading is read
            // from the next entry; at the top level it is 0.
            MomoPlayerCharacterItemLevelInfo nextLevel = this.GetNextlevel();

            if (nextLevel != null)
            {
                return nextLevel.UpgradeChipsRequirement;
            }

            return 0;
        }

        public int GetCurrentLevelUpgradeCoins()
        {
            if (!this.CheckCurrentLevel())
            {
                return 0;
            }

            // Unlike the chip requirement, coin and diamond costs are read from the current
            // level's own entry.
            return this.currentLevel.UpgradeCoinsCost;
        }

        public int GetCurrentLevelUpgradeDiamond()
        {
            if (!this.CheckCurrentLevel())
            {
                return 0;
            }

            return this.currentLevel.UpgradeDiamondCost;
        }

        /// <summary>
        /// 返回当前技能的描述
        /// </summary>
        public string GetCurrentLevelSkill()
        {
            // Null skill data, which is what an unresolvable current level gives, yields an empty
            // string.
            return this.FormatSkillDescription(this.GetCurrentSkillData());
        }

        /// <summary>
        /// 返回下一技能描述
        /// </summary>
        public string GetNextLevelSkill()
        {
            if (this.IsMaxLevel())
            {
                return string.Empty;
            }

            MomoPlayerCharacterItemLevelInfo nextLevel = this.GetNextlevel();

            if (nextLevel == null)
            {
                return string.Empty;
            }

            float[] nextLevelSkillData = nextLevel.SpecialSkillData;

            return this.FormatSkillDescription(nextLevelSkillData);
        }

        private string FormatSkillDescription(float[] data)
        {
            // string.Format takes params object[], and a float[] would be passed as a single
            // object rather than expanded, so each supported length from 1 to 5 spreads its values
            // explicitly. Other lengths format with a single empty string. A format that refers to
            // more placeholders than supplied values throws FormatException. For example, format
            // {0}s with data [5] gives 5s.
            if (data != null)
            {
                if (data.Length == 1)
                {
                    return string.Format(this.SkillDescriptionFormat, data[0]);
                }
                else if (data.Length == 2)
                {
                    return string.Format(this.SkillDescriptionFormat, data[0], data[1]);
                }
                else if (data.Length == 3)
                {
                    return string.Format(this.SkillDescriptionFormat, data[0], data[1], data[2]);
                }
                else if (data.Length == 4)
                {
                    return string.Format(this.SkillDescriptionFormat, data[0], data[1], data[2], data[3]);
                }
                else if (data.Length == 5)
                {
                    return string.Format(this.SkillDescriptionFormat, data[0], data[1], data[2], data[3], data[4]);
                }
                else
                {
                    return string.Format(this.SkillDescriptionFormat, string.Empty);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        private MomoPlayerCharacterItemLevelInfo GetNextlevel()
        {
            if (!this.CheckCurrentLevel())
            {
                return null;
            }

            // Returns the cached link, or scans for level current+1 and caches it on the current
            // entry so later calls skip the scan. A gap in the levels returns null.
            if (this.currentLevel.nextLevel != null)
            {
                return this.currentLevel.nextLevel;
            }

            for (int i = 0; i < this.Levels.Count; i++)
            {
                if (this.Levels[i].Level == (this.currentLevel.Level + 1))
                {
                    this.currentLevel.nextLevel = this.Levels[i];
                    return this.currentLevel.nextLevel;
                }
            }

            return null;
        }

        private bool CheckBaseLevel()
        {
            // Lazily re-finds the level-0 entry when the cache is empty, as it is after
            // deserialization because the field is non-serialized. A false result makes callers
            // fall back to 0 or null.
            if (this.baseLevel == null) 
            {
                if (this.Levels != null)
                {
                    for (int i = 0; i < this.Levels.Count; i++)
                    {
                        if (this.Levels[i].Level == 0)
                        {
                            baseLevel = this.Levels[i];
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        private bool CheckCurrentLevel()
        {
            // Same lazy resolution for the entry whose Level equals this.Level; a Level with no
            // matching entry, such as a negative one, returns false.
            if (this.currentLevel == null)
            {
                if (this.Levels != null)
                {
                    for (int i = 0; i < this.Levels.Count; i++)
                    {
                        if (this.Levels[i].Level == this.Level)
                        {
                            this.currentLevel = this.Levels[i];
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
    }
}
