/*
 * Holds a player's race loadout: per-skill levels in a dictionary keyed by skill id, plus
 * character, skill, running and buff settings. The skill properties and the enum Add overload both
 * map a MomoPlayerSkill to its id through MomoPlayerSkillLevel.GetSkillId. Values added by raw id
 * are therefore read back only if they use those same ids.
 */
using System.Collections.Generic;

namespace LorvaTo.Client
{
    public class MomoPlayerInfo
    {
        /// <summary>
        /// Maps skill id to level and is filled only through Add.
        /// </summary>
        private Dictionary<int, int> Data = new Dictionary<int, int>();

        public MomoPlayerInfo(string id)
        {
            this.Id = id;
        }

        public string Id
        {
            get;
            private set;
        }

        public int Jump
        {
            get
            {
                // Throws KeyNotFoundException if this skill was never added; the other skill
                // properties behave the same way.
                return Data[MomoPlayerSkillLevel.GetSkillId(MomoPlayerSkill.Jump)];
            }
        }

        public int Speed
        {
            get
            {
                return Data[MomoPlayerSkillLevel.GetSkillId(MomoPlayerSkill.Speed)];
            }
        }

        public int SpeedReducingProps
        {
            get
            {
                return Data[MomoPlayerSkillLevel.GetSkillId(MomoPlayerSkill.SpeedReducingProps)];
            }
        }

        public int StunningProps
        {
            get
            {
                return Data[MomoPlayerSkillLevel.GetSkillId(MomoPlayerSkill.StunningProps)];
            }
        }

        public int GroupProps
        {
            get
            {
                return Data[MomoPlayerSkillLevel.GetSkillId(MomoPlayerSkill.GroupProps)];
            }
        }

        public int BuffProps
        {
            get
            {
                return Data[MomoPlayerSkillLevel.GetSkillId(MomoPlayerSkill.BuffProps)];
            }
        }

        public string Character
        {
            get;
            internal set;
        }

        public string Skill
        {
            get;
            internal set;
        }

        public float[] SkillData
        {
            get;
            internal set;
        }

        public float SkillCDTime
        {
            get;
            internal set;
        }

        public string Running
        {
            get;
            internal set;
        }

        public int Buff
        {
            get;
            internal set;
        }

        public float[] BuffData
        {
            get;
            internal set;
        }

        public void Add(MomoPlayerSkill skill, int data)
        {
            // Dictionary.Add throws ArgumentException when the skill id is already present, so
            // each skill can be added only once.
            this.Data.Add(MomoPlayerSkillLevel.GetSkillId(skill), data);
        }

        public void Add(int id, int data) 
        {
            this.Data.Add(id, data);
        }
    }
}
