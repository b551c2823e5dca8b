/*
 * Loads the "MomoUIResource" JSON list of id/atlas pairs into a map. GetAtlastName returns the
 * atlas for an id, or an empty string when the id is unknown.
 */
using System.Collections.Generic;
using LitJson;
using LorvaTo.Ragerun;


namespace LorvaTo.Server.Configs
{
    public class ConfigUIResource : Config
    {
        Dictionary<string, string> resDic = new Dictionary<string, string>();

        public ConfigUIResource()
            : base("MomoUIResource")
        {

        }

        private class uiResource
        {
            public string id;
            public string atlas;
        }

        protected override void Load()
        {
            string value = ResourceLoader.LoadConfigValue(Name);
            List<uiResource> tmps = JsonMapper.ToObject<List<uiResource>>(value);
            // A null parse returns early and leaves any earlier entries in place.
            if (tmps == null) return;
            for (int i = 0; i < tmps.Count; i++)
            {
                // A later entry with the same id overwrites the earlier atlas.
                if (resDic.ContainsKey(tmps[i].id))
                {
                    resDic[tmps[i].id] = tmps[i].atlas;
                }
                else
                {
                    resDic.Add(tmps[i].id, tmps[i].atlas);
                }
            }
        }

        public string GetAtlastName(string _id)
        {
            if (resDic.ContainsKey(_id)) return resDic[_id];
            return string.Empty;
        }
    }
}
