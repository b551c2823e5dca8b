/*
 * Base class for named config tables, and a static holder of one instance of each table. The
 * static constructor builds the system, color, string and UI tables on first use of Config. Maps,
 * VIP and Helps stay null until InitOnGameStart, which rebuilds all seven. Each instance stores
 * its name and calls the virtual Load, which subclasses override to read their data; ResolveConfig
 * parses key=value text for them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace LorvaTo.Server.Configs
{
	public class Config
    {
        public string Name { get; private set; }
        public static ConfigVIP VIP { get; private set; }
        public static ConfigMap Maps { get; private set; }
        public static ConfigSystem Systems { get; private set; }
        public static ConfigString String { get; private set; }
        public static ConfigColor Colors { get; private set; }
        public static ConfigUIResource UI { get; private set; }
        public static ConfigHelp Helps { get; private set; }

        static Config()
        {
            Systems = new ConfigSystem();
            Colors = new ConfigColor();
            String = new ConfigString();
            UI = new ConfigUIResource();
        }

        public static void InitOnGameStart()
        {
            Systems = new ConfigSystem();
            Colors = new ConfigColor();
            String = new ConfigString();
            Maps = new ConfigMap();
            VIP = new ConfigVIP();
            UI = new ConfigUIResource();
            Helps = new ConfigHelp();
        }

        public Config(string configName)
		{
			Name = configName;
			// Load runs from the base constructor, before the subclass constructor body but after
			// the subclass field initializers, so an override can use its initialized fields.
			Load();
		}

        public override string ToString()
        {
            return string.Format("[MomoBaseConfig: Name={0}]", Name);
        }

        protected virtual void Load()
        {

        }

        protected Dictionary<string, string> ResolveConfig(string _data)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(_data))
            {
                return dic;
            }

            using (StringReader sr = new StringReader(_data))
            {
                string line = null;
                while ((line = sr.ReadLine()) != null)
                {
                    #region set
                    // Spaces are removed everywhere, including inside keys and values: " max level
                    // = 30" yields key "maxlevel" and value "30".
                    line = line.Replace(" ", string.Empty);
                    line = line.Replace("\r", string.Empty);
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }

                    if (line.StartsWith("#"))
                    {
                        continue;
                    }

                    // Splits at the first '=', so "a=b=c" gives key "a" and value "b=c". Lines
                    // without '=' are ignored, and a repeated key keeps its last value.
                    int index = line.IndexOf('=');
                    if (index >= 0)
                    {
                        string key = line.Substring(0, index);
                        string value = line.Substring(index + 1);
                        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
                        {
                            continue;
                        }
                        dic[key] = value;
                    }
                    #endregion set
                }
            }
            return dic;
        }
    }
}
