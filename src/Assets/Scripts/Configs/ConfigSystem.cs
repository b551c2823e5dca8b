/*
 * Reads system settings from "MomoSystemData" through ResolveConfig into a string map. Typed
 * getters parse those strings and fall back to defaults when a key is missing or unparsable. The
 * static properties go through Config.Systems, so they work only after that instance has loaded.
 */
using System;
using System.Collections.Generic;
using LorvaTo;
using LorvaTo.Ragerun;
using LitJson;
using UnityEngine;
using LorvaTo.Client;

namespace LorvaTo.Server.Configs
{
    /// <summary>
    /// 系统配置读取
    /// </summary>
	public class ConfigSystem : Config
	{
        private Dictionary<string, string> systemDic;
		public ConfigSystem()
            : base("MomoSystemData")
        {

        }

        /// <summary>
        /// Each static read looks the key up and parses it again. A missing key gives 0 unless a
        /// default is passed.
        /// </summary>
        public static int MaxOneTeamPlayers
        { get { return Config.Systems.GetSystemConfigInt("MaxOneTeamPlayers"); } }
        public static int MaxWeekTaskScore
        { get { return Config.Systems.GetSystemConfigInt("MaxWeekTaskScore"); } }
        public static int RollSystemAndHornMessageSpeed
        { get { return Config.Systems.GetSystemConfigInt("RollSystemAndHornMessageSpeed"); } }
        /// <summary>
        /// Reads the key "MaxPH", so the config entry must use that spelling.
        /// </summary>
        public static int MaxHP
        { get { return Config.Systems.GetSystemConfigInt("MaxPH"); } }

        public static int MaxPlayers
        { get { return Config.Systems.GetSystemConfigInt("MaxPlayers"); } }
        public static int SystemMessageReShowTime
        { get { return Config.Systems.GetSystemConfigInt("SystemMessageReShowTime"); } }
        public static int RefreshServerListTime
        { get { return Config.Systems.GetSystemConfigInt("RefreshServerListTime"); } }
        /// <summary>
        /// Falls back to 10 when the key is missing or not numeric.
        /// </summary>
        public static int JoinRoomTimeout
        { get { return Config.Systems.GetSystemConfigInt("JoinRoomTimeout", 10); } }
        /// <summary>
        /// True only when the value truncates to 1. "1" and "1.5" give true, while "2" or a missing
        /// key give false.
        /// </summary>
        public static bool RechargeSwitch
        { get { return Config.Systems.GetSystemConfigInt("RechargeSwitch") == 1; } }
        public static bool ShareSwitch
        { get { return Config.Systems.GetSystemConfigInt("ShareSwitch") == 1; } }
        public static bool OneDollarsSwitch
        { get { return Config.Systems.GetSystemConfigInt("OneDollarsSwitch") == 1; } }
        public static bool QuickJoinLevelCheck
        { get { return Config.Systems.GetSystemConfigInt("QuickJoinLevelCheck", 0) == 1; } }

        public static string NewbieMap
        { get { return Config.Systems.GetSystemConfig("NewbieMap", "01_01"); } }
        public static string NewbieMapName
        { get { return Config.Systems.GetSystemConfig("NewbieMapName", string.Empty); } }
        public static string NewbieAIName
        { get { return Config.Systems.GetSystemConfig("NewbieAIName", string.Empty); } }
        public static string NewbieAICharacter
        { get { return Config.Systems.GetSystemConfig("NewbieAICharacter", string.Empty); } }

        public static int[] TaskScroeGift
        { get { return Config.Systems.GetSystemConfigInts("TaskScroeGift"); } }
        public static string[] FirstRechargeReward
        { get { return Config.Systems.GetSystemConfigs("FirstRechargeReward"); } }
        public static string[] OneDollarsReward
        { get { return Config.Systems.GetSystemConfigs("OneDollarsReward"); } }
        static string[] _CloseItemIds;
        /// <summary>
        /// Caches only a non-null result. A missing or empty key returns null and is looked up
        /// again on every read.
        /// </summary>
        public static string[] CloseItemIds
        { get { if(_CloseItemIds==null){_CloseItemIds=Config.Systems.GetSystemConfigs("CloseItemIds");} return _CloseItemIds; } }

        protected override void Load()
        {
            string value = ResourceLoader.LoadConfigValueNoShield(Name);
            systemDic = ResolveConfig(value);
        }

        public string GetSystemConfig(string _key)
        {
            return GetSystemConfig(_key, string.Empty);
        }

        /// <summary>
        /// systemDic is null until Load runs.
        /// </summary>
        public string GetSystemConfig(string _key, string _default)
        {
            if (systemDic.ContainsKey(_key)) return systemDic[_key];
            return _default;
        }

        public int GetSystemConfigInt(string _key)
        {
            return GetSystemConfigInt(_key, 0);
        }

        public int GetSystemConfigInt(string _key, int _default)
        {
            // The cast truncates toward zero, so "2.9" gives 2 and "-1.5" gives -1.
            return (int)GetSystemConfigFloat(_key, _default);
        }

        public float GetSystemConfigFloat(string _key)
        {
            return GetSystemConfigFloat(_key, 0);
        }

        /// <summary>
        /// A missing key yields an empty string, and float.Parse throws on it, which leads to the
        /// default. float.Parse follows the current culture's number format.
        /// </summary>
        public float GetSystemConfigFloat(string _key, float _default)
        {
            float value = 0;
            try
            {
                value = float.Parse(GetSystemConfig(_key));
            }
            catch
            {
                value = _default;
            }

            return value;
        }

        public bool GetSystemConfigBool(string _key)
        {
            return GetSystemConfigBool(_key,false);
        }

        /// <summary>
        /// 读取布尔
        /// </summary>
        public bool GetSystemConfigBool(string _key, bool _default)
        {
            // A null default marks a missing key apart from a present but empty one.
            string v = GetSystemConfig(_key, null);
            if (v == null) return _default;
            try
            {
                // Tries a number first: "1" gives true, while "0" and "2" give false. Non-numeric
                // text falls through to the JSON attempt.
                return (int)float.Parse(v) == 1;
            }
            catch
            {
            }

            try
            {
                // Accepts JSON booleans such as "true" and "false". Anything else returns the
                // default.
                return JsonMapper.ToObject<bool>(v);
            }
            catch { return _default; }
        }

        public string[] GetSystemConfigs(string _key)
        {
            return GetSystemConfigs(_key, ',');
        }

        public string[] GetSystemConfigs(string _key, char _depart)
        {
            string v = GetSystemConfig(_key);
            // A missing or empty value gives null, not an empty array.
            if (string.IsNullOrEmpty(v)) return null;
            // Empty pieces are kept, so "a,,b" gives three entries with an empty middle.
            return v.Split(_depart);
        }

        public int[] GetSystemConfigInts(string _key)
        {
            return GetSystemConfigInts(_key, ',');
        }

        public int[] GetSystemConfigInts(string _key, char _depart)
        {
            string[] vs = GetSystemConfigs(_key, _depart);
            if (vs == null || vs.Length == 0) return null;
            int[] vis = new int[vs.Length];
            for (int i = 0; i < vs.Length; i++)
            {
                // An empty piece also makes int.Parse throw, and the catch then stores 0 as well.
                if (string.IsNullOrEmpty(vs[i])) 
                    vis[i] = 0;
                    
                try
                {
                    // int.Parse rejects decimals, so "1.5" becomes 0.
                    vis[i] = int.Parse(vs[i]);
                }
                catch
                {
                    vis[i] = 0;
                }
            }

            return vis;
        }

        /// <summary>
        /// 新手或初级的分界线
        /// </summary>
        public int JuniorLevel
        { get { return Config.Systems.GetSystemConfigInt("JuniorLevel", 5); } }
        /// <summary>
        /// 允许游戏匹配AI的玩家等级
        /// </summary>
        public int AIEnterLevel
        { get { return Config.Systems.GetSystemConfigInt("AIEnterLevel", 30); } }

        /// <summary>
        /// 开启组队模式最低人数
        /// </summary>
        public int TeamMinPlayers
        { get { return Config.Systems.GetSystemConfigInt("TeamMinPlayers", 3); } }

        /// <summary>
        /// 开启单人模式最低人数
        /// </summary>
        public int IndividualMinPlayers
        { get { return Config.Systems.GetSystemConfigInt("IndividualMinPlayers", 2); } }

        /// <summary>
        /// 保存HP到客户端的最低天数
        /// </summary>
        public int HPLocalNotDays
        { get { return Config.Systems.GetSystemConfigInt("HPLocalNotDays", 3); } }

        /// <summary>
        /// 网络检查时间间隔(秒)
        /// </summary>
        public int NetworkCheckInterval
        { get { return Config.Systems.GetSystemConfigInt("NetworkCheckInterval", 2); } }
    }
}
