/*
 * Loads "MomoColorData" JSON entries, each an enum name with 0–255 channel values, into a map from
 * eColor to a Unity Color. GetColor looks a color up and falls back to white.
 */
using System;
using System.Collections.Generic;
using LitJson;
using LorvaTo.Ragerun;
using UnityEngine;

namespace LorvaTo.Server.Configs
{
    public class ConfigColor : Config
    {
        private Dictionary<eColor, Color> ColorDic = null;
        private class MomoColor
        {
            public string id;
            public int r;
            public int g;
            public int b;
            public int a;

            public eColor eid
            {
                // Enum.Parse throws for a null id or a name that is not an eColor member, and that
                // aborts Load.
                get { return (eColor)Enum.Parse(typeof(eColor), id); }
            }

            public Color color
            {
                // Scales each channel into 0–1. For example, 128 becomes 128/255 ≈ 0.502.
                get { return new Color(r / 255f, g / 255f, b / 255f, a / 255f); }
            }
        }

        public ConfigColor()
            : base("MomoColorData")
        {

        }

        protected override void Load()
        {
            string value = ResourceLoader.LoadConfigValue(Name);
            List<MomoColor> tmps = JsonMapper.ToObject<List<MomoColor>>(value);
            ColorDic = new Dictionary<eColor, Color>();
            if (tmps == null) return;
            for (int i = 0; i < tmps.Count; i++)
            {
                if (tmps[i] == null) continue;
                // The first entry wins when two entries share an id.
                if (!ColorDic.ContainsKey(tmps[i].eid))
                {
                    ColorDic.Add(tmps[i].eid, tmps[i].color);
                }
            }
        }

        /// <summary>
        /// ColorDic is null until Load runs.
        /// </summary>
        public Color GetColor(eColor _e)
        {
            if (ColorDic.ContainsKey(_e)) return ColorDic[_e];
            else return Color.white;
        }
    }

}
