/*
 * Loads "MomoStringData" JSON key/value entries and groups them by key. GetString returns one of a
 * key's values at random, which lets a single key carry several alternative texts.
 */
using LitJson;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using UnityEngine;
using System;

namespace LorvaTo.Server.Configs
{
    public class ConfigString : Config
    {
        private Dictionary<string, List<MomoString>> StringDic = null;
        
        public ConfigString()
            : base("MomoStringData")
        {

        }

        private class MomoString
        {
            public string key;
            public string value;
        }

        protected override void Load()
        {
            string value = ResourceLoader.LoadConfigValue(Name);
            List<MomoString> tmps = JsonMapper.ToObject<List<MomoString>>(value);
            StringDic = new Dictionary<string, List<MomoString>>();
            for (int i = 0; i < tmps.Count; i++)
            {
                if (tmps[i] == null) continue;
                // The same key may appear many times; each entry is appended to that key's list.
                if (!StringDic.ContainsKey(tmps[i].key))
                {
                    StringDic.Add(tmps[i].key, new List<MomoString>());
                }
                StringDic[tmps[i].key].Add(
                    tmps[i]
                    );
            }
        }

        public string GetString(string _key)
        {
            if (!StringDic.ContainsKey(_key)) return string.Empty;
            List<MomoString> _momoString = StringDic[_key];
            if (_momoString == null || _momoString.Count == 0) return string.Empty;
            // The integer Random.Range excludes its upper bound, so 3 entries give an index of 0,
            // 1 or 2 with equal chance.
            MomoString result = _momoString[UnityEngine.Random.Range(0, _momoString.Count)];
            if (result == null) return string.Empty;
            return result.value;
        }
    }
}
