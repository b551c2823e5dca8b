/*
 * Holds one level's stats for a character: skill cooldown and skill data, plus the coin, diamond
 * and chip costs, tagged with the owning item's id. Entries sort by Level, which
 * MomoPlayerCharacterItem relies on when it links each entry to the next one.
 */
using System;

namespace LorvaTo.Client
{
    [Serializable]
    public class MomoPlayerCharacterItemLevelInfo : IComparable<MomoPlayerCharacterItemLevelInfo>
    {
        /// <summary>
        /// Link to the level+1 entry, set by the owning item. The field is non-serialized, so it is
        /// null after deserialization and rebuilt on demand.
        /// </summary>
        [NonSerialized]
        internal MomoPlayerCharacterItemLevelInfo nextLevel;

        public MomoPlayerCharacterItemLevelInfo()
        {
        }

        /// <summary>
        /// 角色物品ID
        /// </summary>
        public int ItemId
        {
            get;
            internal set;
        }

        /// <summary>
        /// 角色物品等级
        /// </summary>
        public int Level
        {
            get;
            internal set;
        }

        /// <summary>
        /// 技能CD时限
        /// </summary>
        public int SpecialSkillCD
        {
            get;
            internal set;
        }

        /// <summary>
        /// 技能数据
        /// </summary>
        public float[] SpecialSkillData
        {
            get;
            internal set;
        }

        /// <summary>
        /// 升级所需金币
        /// </summary>
        public int UpgradeCoinsCost
        {
            get;
            internal set;
        }

        /// <summary>
        /// 升级所需钻石
        /// </summary>
        public int UpgradeDiamondCost
        {
            get;
            internal set;
        }

        /// <summary>
        /// 升级所需碎片
        /// </summary>
        public int UpgradeChipsRequirement
        {
            get;
            internal set;
        }

        public void SetNextLevel(MomoPlayerCharacterItemLevelInfo next)
        {
            this.nextLevel = next;
        }

        public int CompareTo(MomoPlayerCharacterItemLevelInfo obj)
        {
            // Sorts ascending by Level; a null argument throws NullReferenceException.
            return this.Level.CompareTo(obj.Level);
        }
    }
}
