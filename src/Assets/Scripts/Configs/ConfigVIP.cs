/*
 * Loads the "MomoVIPData" JSON list into MomoVIP objects and returns that same list to callers.
 */
using LitJson;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;
namespace LorvaTo.Server.Configs
{
    public class ConfigVIP : Config
    {
        private List<MomoVIP> datas;

        public ConfigVIP()
            : base("MomoVIPData")
        {

        }

        protected override void Load()
        {
            string value = ResourceLoader.LoadConfigValue(Name);
            datas = JsonMapper.ToObject<List<MomoVIP>>(value);
        }

        /// <summary>
        /// Returns the stored list itself, which is null until Load runs.
        /// </summary>
        public List<MomoVIP> GetVIPConfig()
        {
            return datas;
        }
    }
}
