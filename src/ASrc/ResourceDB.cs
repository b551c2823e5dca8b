/*
 * Keeps, for each downloaded resource file, its MD5 string and its version, plus one overall
 * resource version. The table is written to version.txt under the app's persistent data folder as
 * lines of the form name,md5,version, and the overall version is kept in PlayerPrefs. Load reads
 * both back, and ShouldUseLocalResource uses the table to choose between a downloaded file and a
 * built-in one. AddResource marks the table dirty, and Save writes the file only while it is
 * dirty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class ResourceDB
    {
        /// <summary>
        /// {0} is replaced with Application.persistentDataPath in the constructor.
        /// </summary>
        public const string LOCAL_CONFIG_PATH = "{0}/version.txt";
        public const char CONFIG_SPLIT_SYMBOL = ',';

        /// <summary>
        /// The two dictionaries share keys. AddResource and Load always set both for a name, and
        /// Save looks up the version for every MD5 key.
        /// </summary>
        private Dictionary<string, string> resourceMd5;
        private Dictionary<string, Version> resourceVersions;
        private string localConfigPath;

        public ResourceDB()
        {
            resourceMd5 = new Dictionary<string, string>();
            resourceVersions = new Dictionary<string, Version>();
            localConfigPath = string.Format(LOCAL_CONFIG_PATH, Application.persistentDataPath);
            // Starts low, so ShouldUpdate reports an update for a server version such as 1.0. Load
            // replaces it when PlayerPrefs holds a saved value.
            ResourceVersion = new Version("0.0.0.1");
            IsConfigLoaded = false;
        }

        public bool IsConfigLoaded { get; private set; }

        public bool IsDirty { get; private set; }

        public Version ResourceVersion { get; private set; }

        public bool ShouldUpdate(Version serverResourceVersion)
        {
            // Strictly greater, so an equal server version means no update.
            return serverResourceVersion > ResourceVersion;
        }

        public void SetVersion(Version serverResourceVersion)
        {
            ResourceVersion = serverResourceVersion;
        }

        public bool ResourceExists(string name)
        {
            return resourceMd5.ContainsKey(name);
        }

        public bool CheckResourceMD5(string name, string expectedMd5)
        {
            // The match is exact and case-sensitive; an unknown name gives false.
            return resourceMd5.ContainsKey(name) && resourceMd5[name].Equals(expectedMd5);
        }

        public bool ShouldUseLocalResource(string name)
        {
            // A downloaded copy is preferred only when it is recorded with a version at least
            // GameSettings.Version2.
            return resourceMd5.ContainsKey(name)
                && resourceVersions.ContainsKey(name)
                && resourceVersions[name] >= GameSettings.Version2;
        }

        public void AddResource(string name, string md5, string version)
        {
            // A malformed version string throws here, before either dictionary is changed.
            Version resVersion = new Version(version);
            resourceMd5[name] = md5;
            resourceVersions[name] = resVersion;
            IsDirty = true;
        }

        public bool Save()
        {
            // Nothing was added since the last successful save, so there is nothing to write and
            // this counts as success.
            if (!IsDirty)
            {
                return true;
            }

            try
            {
                using (StreamWriter writer = new StreamWriter(localConfigPath, false))
                {
                    foreach (KeyValuePair<string, string> pair in resourceMd5)
                    {
                        writer.Write(pair.Key.Trim());
                        writer.Write(CONFIG_SPLIT_SYMBOL);
                        writer.Write(pair.Value.Trim());
                        writer.Write(CONFIG_SPLIT_SYMBOL);
                        writer.WriteLine(resourceVersions[pair.Key].ToString());
                    }
                    writer.Flush();
                }

                // Reached only after the file is written. On an exception IsDirty stays true, so a
                // later Save writes again.
                IsDirty = false;
                PlayerPrefs.SetString("__LocalResourceVersion", ResourceVersion.ToString());
                PlayerPrefs.Save();
            }
            catch (System.Exception e)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("Error while saving resource config db");
                    Debug.LogException(e);
                }
                return false;
            }
            return true;
        }

        public bool Load()
        {
            string path = localConfigPath;
            // A missing file is a first run and counts as success with empty tables.
            if (!File.Exists(path))
            {
                IsConfigLoaded = true;
                return true;
            }

            try
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    string line = string.Empty;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split(CONFIG_SPLIT_SYMBOL);
                        // Lines with fewer than three fields or an empty field are skipped, and
                        // fields past the third are ignored. When a name appears twice, the later
                        // line wins.
                        if (parts.Length < 3 || string.IsNullOrEmpty(parts[0]) || string.IsNullOrEmpty(parts[1]) || string.IsNullOrEmpty(parts[2]))
                        {
                            continue;
                        }

                        string name = parts[0].Trim();
                        string md5 = parts[1].Trim();
                        string version = parts[2].Trim();
                        resourceMd5[name] = md5;
                        // A malformed version throws. Load then returns false, keeps the entries
                        // read so far and leaves IsConfigLoaded false.
                        resourceVersions[name] = new Version(version);
                    }
                }

                string savedVersion = PlayerPrefs.GetString("__LocalResourceVersion");
                if (!string.IsNullOrEmpty(savedVersion))
                {
                    ResourceVersion = new Version(savedVersion);
                }
                IsConfigLoaded = true;
            }
            catch (System.Exception e)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("Error happened while loading resource config db.");
                    Debug.LogException(e);
                }
               return false;
           }
           return true;
        }
    }
}
