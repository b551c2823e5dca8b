/*
 * Creates bot opponents for a match. The static constructor maps each difficulty to an array of
 * character indices. It also caches, per character code, the special skill, the first level's
 * skill data and the max-level buff, all read from the client item database. GetRandomAI makes a
 * batch of bots: the first two come from the difficulty's array and the rest from any character,
 * and each is checked against the bots already made. BuildAIData then turns each AIInfo into a
 * MomoPlayerInfo using those caches. GetRandomAIPlayer makes a single easiest-difficulty bot, with
 * a level near the local player's and an optional room entry effect.
 */
using LorvaTo.Server.Configs;
using System.Collections.Generic;
using UnityEngine;
using System;
using LorvaTo.Client;

namespace LorvaTo.Ragerun
{
    public static class AIManager
    {
        #region 扩展
        /// <summary>
        /// Sets how many bots in one GetRandomAI call are drawn from the difficulty's array. With
        /// count 5, bots 0 and 1 use the array and bots 2 to 4 use any character.
        /// BuildGameSkillLevels also divides by this value plus one.
        /// </summary>
        const int LevelCharactersCount = 2; //每个等级中人物2次不能重复
        /// <summary>
        /// Each difficulty array holds indices into CharacterManager.Characters. All four hold the
        /// same three entries, so difficulty does not yet change which characters the first bots
        /// get.
        /// </summary>
        private static int[] Idots = new int[]{
            CharacterManager.Wangnima,
            CharacterManager.Wangnimei,
            CharacterManager.Honey,
        };
        private static int[] JuSoSo = new int[]{
            CharacterManager.Wangnima,
            CharacterManager.Wangnimei,
            CharacterManager.Honey,
        };
        private static int[] Hard = new int[]{
            CharacterManager.Wangnima,
            CharacterManager.Wangnimei,
            CharacterManager.Honey
        };
        private static int[] Hell = new int[]{
            CharacterManager.Wangnima,
            CharacterManager.Wangnimei,
            CharacterManager.Honey
        };

        /// <summary>
        /// Keyed by character code and filled once by BuildCharacterSkills. CharacterBuffData holds
        /// a single-entry map of buff number to buff values per code.
        /// </summary>
        private static Dictionary<string, string> CharacterSkills = new Dictionary<string, string>();
        private static Dictionary<string, MomoPlayerCharacterItemLevelInfo> CharacterSkillsData = new Dictionary<string, MomoPlayerCharacterItemLevelInfo>();
        private static Dictionary<string, Dictionary<int, float[]>> CharacterBuffData = new Dictionary<string, Dictionary<int, float[]>>();
        private static Dictionary<GameDifficulty, int[]> LevelCharacters = new Dictionary<GameDifficulty, int[]>();
        /// <summary>
        /// Filled only by BuildGameSkillLevels, with one skill-level table per difficulty.
        /// </summary>
        private static Dictionary<GameDifficulty, Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel>> LevelSkills = new Dictionary<GameDifficulty, Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel>>();
        /// <summary>
        /// Runs once, on the first use of the class. BuildCharacterSkills reads
        /// MomoClient.Instance.ItemsDB here, so the item database must be loaded before anything
        /// touches AIManager. An exception here leaves the type unusable for the rest of the
        /// session.
        /// </summary>
        static AIManager()
        {
            LevelCharacters.Add(GameDifficulty.Idot, Idots);
            LevelCharacters.Add(GameDifficulty.JuSoSo, JuSoSo);
            LevelCharacters.Add(GameDifficulty.Hard, Hard);
            LevelCharacters.Add(GameDifficulty.Hell, Hell);

            BuildCharacterSkills();
        }

        private static int IdSeed = 1;
        /// <summary>
        /// Post-increment returns the current seed and then bumps it, giving "_AI_1", "_AI_2" and
        /// so on across the whole session.
        /// </summary>
        private static string GetNewId()
        {
            return "_AI_" + IdSeed++;
        }
        #endregion

        /// <summary>
        /// Uses its own counter, so ids run "__bot__0", "__bot__1" and never collide with the
        /// "_AI_" ids from GetRandomAI.
        /// </summary>
        public static AIInfo GetRandomAIPlayer()
        {
            AIInfo res = new AIInfo();
            res.Id = "__bot__" + (index++);
            res.Name = GUIMessages.AutoPlayerName();
            res.Level = GameDifficulty.Idot;
            // The integer Random.Range excludes its upper bound, so a level-10 player gets a bot
            // level from 1 to 12.
            res.PlayerLevel = UnityEngine.Random.Range(1, MomoClient.CurrentPlayer.Level + 3);
            res.Character = CharacterManager.GetRandomCharacter();
            res.Data = BuildAIData(res);
            // May be null, which means the bot has no entry effect.
            res.Effect = GetRandomRoomEffect();

            return res;
        }

        private static int index = 0;

        /// <summary>
        /// Filled lazily from the shop's room-enter-effect items. It stays null while that shop
        /// list is empty, so the lookup is retried on later calls.
        /// </summary>
        static string[] knownRoomEffects = null;
        private static string GetRandomRoomEffect()
        {
            if (knownRoomEffects == null)
            {
                List<MomoShopItem> eff = MomoShopItem.GetShopItemData(MomoShopItem.eShopItemType.RoomEnterEffect);
                if (eff != null && eff.Count > 0)
                {
                    knownRoomEffects = new string[eff.Count];
                    for (int i = 0; i < eff.Count; i++)
                    {
                        knownRoomEffects[i] = eff[i].icon;
                    }
                }
            }

            if (knownRoomEffects != null)
            {
                // Adds ten losing slots. With 4 known effects, rn falls in 0..13 and an effect is
                // returned only for 0..3, which is 4 chances in 14.
                int rn = UnityEngine.Random.Range(0, knownRoomEffects.Length + 10);
                if (rn < knownRoomEffects.Length)
                {
                    return knownRoomEffects[rn];
                }
            }
            return null;
        }

        /// <summary>
        /// The difficulty array must contain at least two entries, or GetCharacterAtLevel cannot
        /// finish; see its comment.
        /// </summary>
        public static AIInfo[] GetRandomAI(GameDifficulty level, int count)
        {
            AIInfo[] ais = new AIInfo[count];

            int charactersWithSpecifiedLevel = 0;
            for (int i = 0; i < count; i++)
            {
                AIInfo data = new AIInfo();
                data.Id = GetNewId();
                if (charactersWithSpecifiedLevel < LevelCharactersCount)
                {
                    // Passing i limits the duplicate check to slots 0..i-1, which are the only
                    // slots filled so far.
                    data.Character = GetNonDuplicateCharacter(ais, i, true, level);
                    charactersWithSpecifiedLevel++;
                }
                else
                {
                    data.Character = GetNonDuplicateCharacter(ais, i, false, level);
                }
                // The level argument is not used by CharacterToName.
                data.Name = CharacterToName(data.Character, level);
                data.Level = level;

                data.Data = BuildAIData(data);
                ais[i] = data;
            }

            return ais;
        }

        /// <summary>
        /// Characters missing from the caches keep MomoPlayerInfo's default skill values.
        /// </summary>
        public static MomoPlayerInfo BuildAIData(AIInfo ai)
        {
            //player data
            MomoPlayerInfo res = new MomoPlayerInfo(ai.Id);
            res.Character = ai.Character;
            if (CharacterSkills.ContainsKey(res.Character))
                res.Skill = CharacterSkills[res.Character];

            if (CharacterSkillsData.ContainsKey(res.Character))
            {
                res.SkillData = CharacterSkillsData[res.Character].SpecialSkillData;
                res.SkillCDTime = CharacterSkillsData[res.Character].SpecialSkillCD;
            }

            // Only Hell bots receive the max-level buff.
            if (ai.Level == GameDifficulty.Hell && CharacterBuffData.ContainsKey(res.Character))
            {
                Dictionary<int, float[]> pairs = CharacterBuffData[res.Character];
                // The loop keeps the last pair. BuildCharacterSkills stores exactly one pair per
                // code, so that pair is the one used.
                foreach (KeyValuePair<int, float[]> pair in pairs)
                {
                    res.Buff = pair.Key;
                    res.BuffData = pair.Value;
                }
            }
            res.Running = string.Empty;

            return res;
        }

        /// <summary>
        /// Holds the index of the last pick. It is shared by every difficulty and every call to
        /// GetCharacterAtLevel.
        /// </summary>
        private static int lastRand = -1;
        /// <summary>
        /// Compares the candidate with existingAI[0..count-1], all of which must be non-null. Each
        /// clash redraws and counts an attempt. After three clashes, attempt reaches 4 and the
        /// fourth candidate is returned without being checked, so duplicates remain possible.
        /// </summary>
        public static string GetNonDuplicateCharacter(AIInfo[] existingAI, int count, bool getAtSpecifiedLevel, GameDifficulty level)
        {
            int maxAttempt = 3;
            int attempt = 1;
            string character = null;
            if (getAtSpecifiedLevel)
            {
                character = GetCharacterAtLevel(level);
            }
            else
            {
                character = CharacterManager.GetRandomCharacter();
            }

            while (attempt <= maxAttempt)
            {
                bool equals = false;
                for (int i = 0; i < count; i++)
                {
                    // The candidate must be non-null, since Equals is called on it.
                    if (character.Equals(existingAI[i].Character))
                    {
                        equals = true;
                        if (getAtSpecifiedLevel)
                        {
                            character = GetCharacterAtLevel(level);
                        }
                        else
                        {
                            character = CharacterManager.GetRandomCharacter();
                        }
                        break;
                    }
                }

                if (equals)
                {
                    attempt++;
                }
                else
                {
                    return character;
                }
            }

            return character;
        }

        /// <summary>
        /// Relies on GUIMessages.ArrayCharacterNames running parallel to
        /// CharacterManager.Characters. An unknown code is returned unchanged as the name.
        /// </summary>
        public static string CharacterToName(string character, GameDifficulty level)
        {
            for (int i = 0; i < CharacterManager.Characters.Length; i++)
            {
                if (CharacterManager.Characters[i].Equals(character))
                {
                    return GUIMessages.ArrayCharacterNames[i];
                }
            }
            return character;
        }

        private static void BuildCharacterSkills()
        {
            IList<MomoPlayerItem> items = MomoClient.Instance.ItemsDB.GetAllItems();
            CharacterSkills.Clear();

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].IsCategory(MomoPlayerItemCategory.Character))
                {
                    // Assumes every item in the Character category is a MomoPlayerCharacterItem.
                    // Otherwise the as-cast gives null.
                    MomoPlayerCharacterItem characterItem = items[i] as MomoPlayerCharacterItem;
                    if (characterItem.Levels.Count > 0)
                    {
                        // Only the first level's skill data and cooldown are kept.
                        CharacterSkillsData.Add(characterItem.Code, characterItem.Levels[0]);
                    }
                    // Dictionary.Add throws ArgumentException if two items share a code.
                    CharacterSkills.Add(characterItem.Code, characterItem.SpecialSkill);
                    Dictionary<int, float[]> pairs = new Dictionary<int, float[]>();
                    pairs.Add(characterItem.MaxLevelBuffNum, characterItem.MaxLevelBuffData);
                    CharacterBuffData.Add(characterItem.Code, pairs);
                }
            }
        }

        /// <summary>
        /// Works in two passes. The first finds the lowest and highest level item for each skill,
        /// and an item can count for several skills. The second picks the intermediate levels.
        /// </summary>
        private static void BuildGameSkillLevels()
        {
            IList<MomoPlayerSkillLevel> items = MomoClient.Instance.SkillsDB.GetAllItems();
            Array skillsArray = Enum.GetValues(typeof(MomoPlayerSkill));

            Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel> maxLevels = new Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel>();
            Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel> minLevels = new Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel>();

            foreach (MomoPlayerSkillLevel item in items)
            {
                foreach (MomoPlayerSkill skill in skillsArray)
                {
                    if (item.IsSkill(skill))
                    {
                        if (maxLevels.ContainsKey(skill))
                        {
                            if (maxLevels[skill].Level < item.Level)
                            {
                                maxLevels[skill] = item;
                            }
                        }
                        else
                        {
                            maxLevels.Add(skill, item);
                        }

                        if (minLevels.ContainsKey(skill))
                        {
                            if (minLevels[skill].Level > item.Level)
                            {
                                minLevels[skill] = item;
                            }
                        }
                        else
                        {
                            minLevels.Add(skill, item);
                        }
                    }
                }
            }

            Dictionary<MomoPlayerSkill, int> splitLevels = new Dictionary<MomoPlayerSkill, int>();
            foreach (KeyValuePair<MomoPlayerSkill, MomoPlayerSkillLevel> max in maxLevels)
            {
                // Integer division. With min 1 and max 10, split is 9/3 = 3, so Hard takes level 7
                // and JuSoSo takes level 4.
                int split = (max.Value.Level - minLevels[max.Key].Level) / (LevelCharactersCount + 1);
                splitLevels.Add(max.Key, split);
            }

            Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel> hardLevel = new Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel>();
            Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel> juSoSoLevel = new Dictionary<MomoPlayerSkill, MomoPlayerSkillLevel>();
            foreach (MomoPlayerSkillLevel item in items)
            {
                foreach (MomoPlayerSkill skill in skillsArray)
                {
                    if (item.IsSkill(skill))
                    {
                        // A skill with no item at exactly this level is left out of the table. Two
                        // items at that level make Add throw.
                        if (item.Level == maxLevels[skill].Level - splitLevels[skill])
                        {
                            hardLevel.Add(skill, item);
                        }

                        if (item.Level == minLevels[skill].Level + splitLevels[skill])
                        {
                            juSoSoLevel.Add(skill, item);
                        }
                    }
                }
            }
            // Idot gets the minimum levels and Hell the maximum. A second call would throw,
            // because these keys already exist.
            LevelSkills.Add(GameDifficulty.Idot, minLevels);
            LevelSkills.Add(GameDifficulty.JuSoSo, juSoSoLevel);
            LevelSkills.Add(GameDifficulty.Hard, hardLevel);
            LevelSkills.Add(GameDifficulty.Hell, maxLevels);
        }

        /// <summary>
        /// Adds all six skills with value 0, whatever level is passed.
        /// </summary>
        private static void buildAISkills(GameDifficulty level, MomoPlayerInfo data)
        {
            data.Add(MomoPlayerSkill.BuffProps, 0);
            data.Add(MomoPlayerSkill.GroupProps, 0);
            data.Add(MomoPlayerSkill.Jump, 0);
            data.Add(MomoPlayerSkill.Speed, 0);
            data.Add(MomoPlayerSkill.SpeedReducingProps, 0);
            data.Add(MomoPlayerSkill.StunningProps, 0);
        }

        #region Private methods
        /// <summary>
        /// The loop ends only on an index different from the previous pick, so two calls in a row
        /// never return the same index. The array therefore needs at least two entries once
        /// lastRand is set. The first call, with lastRand at -1, takes a single draw.
        /// </summary>
        private static string GetCharacterAtLevel(GameDifficulty level)
        {
            int[] array = LevelCharacters[level];
            int index = lastRand;
            while (index == lastRand)
            {
                index = UnityEngine.Random.Range(0, array.Length);
            }
            lastRand = index;
            return CharacterManager.Characters[array[index]];
        }
        #endregion
    }
}
