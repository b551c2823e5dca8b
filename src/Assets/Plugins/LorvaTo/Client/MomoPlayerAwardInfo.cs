/*
 * Holds one player's post-game results: before, added, extra and after values for coins, physical
 * power, experience, diamonds and level, plus parallel lists of reward entries for props,
 * characters and skins. Values are set from inside the assembly through internal setters and read
 * back through the Gained flags. GetReward flattens everything into one semicolon-separated reward
 * string. The public ID lists must be matched position by position by their Num (and Time) lists
 * before GetReward runs.
 */
using System.Text;
using System.Collections.Generic;

namespace LorvaTo.Client
{
    public class MomoPlayerAwardInfo
    {
        
        public MomoPlayerAwardInfo ()
		{
		}

        /// <summary>
        /// Free-form reward text that GetReward appends as it is, followed by ';', just before the
        /// terminator; left empty it adds nothing.
        /// </summary>
        public string reward = string.Empty;

        /// <summary>
        /// Prop ID, count and time are kept as three parallel lists: entry i of PropsNum and
        /// PropsTime describes PropsID[i], so all three must be appended together.
        /// </summary>
        public List<string> PropsID = new List<string>();

        public List<string> PropsNum = new List<string>();

        public List<string> PropsTime = new List<string>();

        /// <summary>
        /// Same parallel-list layout as the props lists; GetReward writes these entries under the
        /// goods tag.
        /// </summary>
        public List<string> CharacterID = new List<string>();

        public List<string> CharacterNum = new List<string>();

        public List<string> CharacterTime = new List<string>();

        /// <summary>
        /// Skin IDs are paired by index with SkinNum and have no time list; GetReward writes a
        /// fixed 1 in the field that other entries use for a count.
        /// </summary>
        public List<string> SkinID = new List<string>();

        public List<string> SkinNum = new List<string>();

        // 玩家游戏前拥有的金币
        public int CoinsBeforeGame
        {
            get;
            internal set;
        }

        // 玩家游戏后获得的金币
        public int CoinsAdded
        {
            get;
            internal set;
        }

        // 玩家游戏后获得额外的奖励金币
        public int CoinsExtra
        {
            get;
            internal set;
        }

        // 玩家游戏后的金币数
        public int CoinsAfterGame
        {
            get;
            internal set;
        }

        public bool GainedCoins
        {
            get
            {
                // Strictly positive: a zero or negative amount counts as not gained, while
                // GetReward still writes a negative amount because it only tests for nonzero.
                return CoinsAdded > 0;
            }
        }

        public bool GainedExtraCoins
        {
            get
            {
                return CoinsExtra > 0;
            }
        }

        // 玩家游戏前拥有的体力
        public int PhysicalPowerBeforeGame
        {
            get;
            internal set;
        }

        // 玩家游戏后获得的体力
        public int PhysicalPowerAdded
        {
            get;
            internal set;
        }

        // 玩家游戏后获得额外的奖励体力
        public int PhysicalPowerExtra
        {
            get;
            internal set;
        }

        // 玩家游戏后的体力
        public int PhysicalPowerAfterGame
        {
            get;
            internal set;
        }

        public bool GainedPhysicalPower
        {
            get
            {
                return PhysicalPowerAdded > 0;
            }
        }

        public bool GainedExtraPhysicalPower
        {
            get
            {
                return PhysicalPowerExtra > 0;
            }
        }

        // 玩家游戏前的等级
        public int LevelBeforeGame
        {
            get;
            internal set;
        }

        // 玩家游戏后提升的等级
        public int LevelAdded
        {
            get;
            internal set;
        }

        // 玩家游戏后的等级
        public int LevelAfterGame
        {
            get;
            internal set;
        }

        public bool LevelUpgraded
        {
            get
            {
                return LevelAdded > 0;
            }
        }

        // 玩家游戏前的经验数
        public int ExperienceBeforeGame
        {
            get;
            internal set;
        }

        // 玩家游戏后获得的经验数
        public int ExperienceAdded
        {
            get;
            internal set;
        }

        // 玩家游戏后获得额外的奖励经验数
        public int ExperienceExtra
        {
            get;
            internal set;
        }

        // 玩家游戏后的经验数
        public int ExperienceAfterGame
        {
            get;
            internal set;
        }

        public bool GainedExperience
        {
            get
            {
                return ExperienceAdded > 0;
            }
        }

        public bool GainedExtraExperience
        {
            get
            {
                return ExperienceExtra > 0;
            }
        }

        // 玩家游戏前拥有的砖石数
        public int DiamondsBeforeGame
        {
            get;
            internal set;
        }

        // 玩家游戏后获得的砖石数
        public int DiamondsAdded
        {
            get;
            internal set;
        }

        // 玩家游戏后获得额外的奖励砖石数
        public int DiamondsExtra
        {
            get;
            internal set;
        }

        // 玩家游戏后的砖石数
        public int DiamondsAfterGame
        {
            get;
            internal set;
        }

        public bool GainedDiamonds
        {
            get
            {
                return DiamondsAdded > 0;
            }
        }

        public bool GainedExtraDiamonds
        {
            get
            {
                return DiamondsExtra > 0;
            }
        }

        public int GradeExp
        {
            get;
            internal set;
        }

        public int NextGradeExp
        {
            get;
            internal set;
        }

        public int SkillPoint
        {
            get;
            internal set;
        }

        /// <summary>
        /// Builds the reward string in a fixed order: gold, exp, diamond and physical, then one
        /// entry per prop, goods and skin, then reward, and always the End,Null terminator last.
        /// Each entry ends in ';'. For example, CoinsAdded 50, CoinsExtra 10 and ExperienceAdded 20
        /// give gold,50,goldExtra,10;exp,20;End,Null. With nothing set, the result is just
        /// End,Null.
        /// </summary>
        public string GetReward ()
        {
            StringBuilder strBuilder = new StringBuilder ();

            // The extra amount is written only together with a nonzero base amount; an extra
            // paired with a zero base amount is left out entirely.
            if (CoinsAdded != 0 && CoinsExtra != 0) {
                strBuilder.AppendFormat ("gold,{0},goldExtra,{1};", CoinsAdded, CoinsExtra);
            } else if (CoinsAdded != 0){
                strBuilder.AppendFormat ("gold,{0};", CoinsAdded);
            }

            if (ExperienceAdded != 0 && ExperienceExtra != 0) {
                strBuilder.AppendFormat ("exp,{0},expExtra,{1};", ExperienceAdded, ExperienceExtra);
            } else if (ExperienceAdded != 0) {
                strBuilder.AppendFormat("exp,{0};", ExperienceAdded);
            }

            if (DiamondsAdded != 0 && DiamondsExtra != 0) {
                strBuilder.AppendFormat ("diamond,{0},diamondExtra,{1};", DiamondsAdded, DiamondsExtra);
            } else if (DiamondsAdded != 0){
                strBuilder.AppendFormat ("diamond,{0};", DiamondsAdded);
            }

            if (PhysicalPowerAdded != 0 && PhysicalPowerExtra != 0) {
                strBuilder.AppendFormat ("physical,{0},physicalExtra,{1};", PhysicalPowerAdded, PhysicalPowerExtra);
            } else if (PhysicalPowerAdded != 0) {
                strBuilder.AppendFormat ("physical,{0};", PhysicalPowerAdded);
            }

            if (PropsID.Count > 0) {
                // Indexes PropsNum and PropsTime by the PropsID position, so those lists need at
                // least as many entries as PropsID or this throws ArgumentOutOfRangeException.
                for (int i = 0; i < PropsID.Count; i++) {
                    strBuilder.Append ("prop,");
                    strBuilder.Append (PropsID[i]);
                    strBuilder.Append (",");
                    strBuilder.Append (PropsNum[i]);
                    strBuilder.Append (",");
                    strBuilder.Append (PropsTime[i]);
                    strBuilder.Append (";");
                }
            }

            if (CharacterID.Count > 0) {
                for (int i = 0; i < CharacterID.Count; i++) {
                    strBuilder.Append ("goods,");
                    strBuilder.Append (CharacterID[i]);
                    strBuilder.Append (",");
                    strBuilder.Append (CharacterNum[i]);
                    strBuilder.Append (",");
                    strBuilder.Append (CharacterTime[i]);
                    strBuilder.Append (";");
                }
            }

            if (SkinID.Count > 0) {
                for (int i = 0; i < SkinID.Count; i++) {
                    strBuilder.Append ("skin,");
                    strBuilder.Append (SkinID[i]);
                    // Skin entries have the shape skin,id,1,num: the literal 1 sits where other
                    // entries carry a count, and SkinNum fills the last field.
                    strBuilder.Append (",1,");
                    strBuilder.Append (SkinNum[i]);
                    strBuilder.Append (";");
                }
            }

            if (!string.IsNullOrEmpty (reward)) {
                strBuilder.Append (reward);
                strBuilder.Append (";");
            }

            // Appended unconditionally, so the result is never empty and every earlier entry's ';'
            // is followed by this terminator.
            strBuilder.Append ("End,Null");

            return strBuilder.ToString ();
        }
    }
}
