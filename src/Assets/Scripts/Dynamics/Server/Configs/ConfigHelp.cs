/*
 * Loads the "MomoHelpData" JSON list of help entries, each with an icon, a name and a description.
 * GetAllHelpData hands them out as plain string arrays.
 */
using System.Collections.Generic;
using LorvaTo.Ragerun;
using LitJson;

namespace LorvaTo.Server.Configs
{
    /// <summary>
    /// 帮助的配置
    /// </summary>
    public class ConfigHelp : Config
    {
        private struct sHelp
        {
            public string icon;
            public string name;
            public string des;
        }

        private List<sHelp> helpList = new List<sHelp>();

        public ConfigHelp()
            : base("MomoHelpData")
        {

        }

        protected override void Load()
        {
            string value = ResourceLoader.LoadConfigValue(Name);
            // Replaces the initial empty list. A null parse here would make GetAllHelpData fail on
            // Count.
            helpList = JsonMapper.ToObject<List<sHelp>>(value);
        }

        /// <summary>
        /// Builds a new list on each call. Every row is a three-element array of icon, name and
        /// description, in that order.
        /// </summary>
        public List<string[]> GetAllHelpData()
        {
            List<string[]> vals = new List<string[]>();

            for (int i = 0; i < helpList.Count; i++)
            {
                string[] ss = new string[3];
                ss[0] = helpList[i].icon;
                ss[1] = helpList[i].name;
                ss[2] = helpList[i].des;
                vals.Add(ss);
            }

            return vals;
        }
    }
}
