using System;
using UnityEngine;
using System.Collections.Generic;

namespace LorvaTo.Client
{
	/// <summary>
	/// A player skill can have many levels. This can describe one level of a player's skill.
	/// Player skill is a single use item that can be used to improve something about a player,
	/// usually only applies to this session.
	/// </summary>
	[System.Serializable]
	public class MomoPlayerSkillLevel : MomoObjectWithId
	{
		public MomoPlayerSkillLevel (int id, int skillId) : base(id)
		{
			this.SkillId = skillId;
		}

		public MomoPlayerSkillLevel () : base()
		{
		}

		/// <summary>
		/// Shared by every instance and filled only through SetSkillId. Until a skill is
		/// registered, GetSkillId returns -1 and IsSkill returns false for it.
		/// </summary>
		private static Dictionary<MomoPlayerSkill, int> SkillIds = new Dictionary<MomoPlayerSkill, int> ();

		/// <summary>
		/// Marks a missing neighbour in LastLevel and NextLevel. Only exactly -1 counts, so 0 or
		/// other negatives are treated as real levels.
		/// </summary>
		private const int NULL_LEVEL = -1;

		/// <summary>
		/// Gets the skill id of what kind of skill this is from the passed in enum,
		/// returns -1 if nothing found.
		/// </summary>
		/// <returns>The skill identifier.</returns>
		/// <param name="skill">Skill.</param>
		public static int GetSkillId (MomoPlayerSkill skill) {
			// An unregistered skill logs its numeric enum value and returns -1, so callers must be
			// ready for -1.
			if (SkillIds.ContainsKey(skill)) {
				return SkillIds[skill];
			} else {
				Debug.LogError("Skill id not found for " + (int) skill);
				return -1;
			}
		}

		public static void SetSkillId (MomoPlayerSkill skill, int id) {

			// A second call for the same skill replaces the earlier id instead of throwing on a
			// duplicate key.
			if (SkillIds.ContainsKey(skill)) {
				SkillIds[skill] = id;
			} else {
				SkillIds.Add(skill, id);
			}
		}

		/// <summary>
		/// Gets the skill id of what kind of skill this is. See MomoPlayerSkill for the definition of each
		/// skill.
		/// </summary>
		/// <value>The skill identifier.</value>
		public int SkillId {
			get;
			private set;
		}
		/// <summary>
		/// Determines whether this instance is the passed in skill.
		/// </summary>
		/// <returns><c>true</c> if this instance is skill the specified skill; otherwise, <c>false</c>.</returns>
		/// <param name="skill">Skill.</param>
		public bool IsSkill (MomoPlayerSkill skill) {
			// The key is checked first so an unregistered skill gives false instead of a
			// KeyNotFoundException. An instance whose SkillId happens to be -1 still never
			// matches.
			return SkillIds.ContainsKey(skill) && this.SkillId == SkillIds[skill];
		}

		/// <summary>
		/// Gets the skill image.
		/// </summary>
		/// <value>The skill image.</value>
		public string SkillImage {
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets the name of the skill.
		/// </summary>
		/// <value>The name of the skill.</value>
		public string SkillName {
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets the level.
		/// </summary>
		/// <value>The level.</value>
		public int Level {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the last level of the skill, or -1 if this is the first level and there isn't any
		/// last level.
		/// </summary>
		/// <value>The last level.</value>
		public int LastLevel {
			get;
			internal set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is first level.
		/// </summary>
		/// <value><c>true</c> if this instance is first level; otherwise, <c>false</c>.</value>
		public bool IsFirstLevel {
			get {
				return this.LastLevel == NULL_LEVEL;
			}
		}
		
		/// <summary>
		/// Gets the next level of the skill, or -1 if this is the top level and there isn't any
		/// next level to look for.
		/// </summary>
		/// <value>The next level.</value>
		public int NextLevel {
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is top level.
		/// </summary>
		/// <value><c>true</c> if this instance is top level; otherwise, <c>false</c>.</value>
		public bool IsTopLevel {
			get {
				return this.NextLevel == NULL_LEVEL;
			}
		}
		
		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description {
			get;
			internal set;
		}

		/// <summary>
		/// Finds the next level based on the current level and skill Id, if not found, null will be returned.
		/// </summary>
		/// <returns>The next level.</returns>
		public MomoPlayerSkillLevel FindNextLevel () {
			// Walks every item in SkillsDB on each call and returns the first whose SkillId and
			// Level match. On a top level the level searched for is -1.
			foreach (MomoPlayerSkillLevel levelIter in MomoClient.Instance.SkillsDB.GetAllItems()) {
				if (levelIter.SkillId == this.SkillId && levelIter.Level == this.NextLevel) {
					return levelIter;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Gets the skill point cost.
		/// </summary>
		/// <value>The skill points cost.</value>
		public int SkillPointsCost {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the coin cost.
		/// </summary>
		/// <value>The coin cost.</value>
		public int CoinCost {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the power, depending on the skill, it can be damage, defense, hp, health of speed.
		/// </summary>
		/// <value>The power.</value>
		public int Power {
			get;
			internal set;
		}
	}
}
