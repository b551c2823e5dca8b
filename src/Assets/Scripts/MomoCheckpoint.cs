/*
 * Loads checkpoint records from JSON into one shared static list and lets each record break its
 * semicolon-separated text fields into arrays or key/value maps. CreatCheckpointList must run
 * before CheckpointList is read, and both GetRewards and GetConditions pair alternating tokens
 * through GetStringKInt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

namespace LorvaTo.Client
{
    public class MomoCheckpoint
    {
        public static List<MomoCheckpoint> CheckpointList;

        public int id;
        public int posHeigth;
        public int checkpointType;
        public string name;
        public string openConditions;
        public string passConditions;
        public string characters;
        public string rewards;
        public string conditions;

        //generate from json data
        public static void CreatCheckpointList(string _json)
        {
            CheckpointList = JsonMapper.ToObject<List<MomoCheckpoint>>(_json);
            // An empty list replaces a null mapping result so later code can iterate
            // CheckpointList without a null check.
            if (CheckpointList == null)
                CheckpointList = new List<MomoCheckpoint>();
        }

        public string[] GetCharacters()
        {
            // Empty entries are kept, so a trailing semicolon yields an empty last element.
            return characters.Split(";".ToCharArray());
        }

        public Dictionary<string,string> GetRewards()
        {
            return GetStringKInt(rewards);
        }

        public Dictionary<string, string> GetConditions()
        {
            return GetStringKInt(conditions);
        }

        private Dictionary<string, string> GetStringKInt(string _s)
        {
            Dictionary<string, string> returnDic = new Dictionary<string, string>();
            string[] params1 = _s.Split(";".ToCharArray());
            // Tokens are read in pairs: "a;1;b;2;" splits to five tokens, giving a→1 and b→2,
            // while the unpaired empty last token is dropped.
            for (int i = 0; i < params1.Length - 1; i += 2)
            {
                try
                {
                    // Add throws on a duplicate key, and the empty catch swallows it, so the first
                    // value for a key is kept.
                    returnDic.Add(params1[i], params1[i + 1]);
                }catch { }
            }

            return returnDic;

        }
        
    }

}
