using System;
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;

using LorvaTo.SDK;
using LorvaTo.Server.Configs;

namespace LorvaTo.Client
{
    public static class MomoClientSettingsLoader
    {
        public const string A = "WwFZWV5EUVNWRl4FVQpfVQJWX1IHAQ5dBwI=";
        public const string B1 = "WkRHRgMaHAcBHAEEAhcNHQkC";
        public const string B2 = "WkRHRgMaHAACAR4GDxcDBx8CAAA=";
        public const string C = "SkNWUE5QVVdDVgIAAgsGV1BDVkMHAxoREBVwAQ==";
        public const string D = "WkRHRgMaHAACAR4GDxcDBx8CAAAcUlxXRlYPUQ1IBkQ=";

        public const string E = "d";
        public const string E1 = "l";

        public static bool? usePrdServer;

        public static bool DevSwitcherOn
        {
            get
            {
                return PlayerPrefs.GetInt("__DevServerSwitcher", 1) == 1;
            }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("__DevServerSwitcher", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("__DevServerSwitcher", 0);
                }

                PlayerPrefs.Save();
            }
        }

        private static bool switcherResponseReceived = false;
        private static bool isWaitingForSwitcher = false;
        public static IEnumerator WaitForSwitcherCheck(MonoBehaviour component)
        {
            if (!DevSwitcherOn)
            {
                yield break;
            }

            while (!switcherResponseReceived)
            {
                while (isWaitingForSwitcher)
                {
                    yield return null;
                }

                if (switcherResponseReceived) continue;

                yield return component.StartCoroutine(LoadSwitcher());
                yield break;
            }
        }
        public static IEnumerator LoadSwitcher()
        {
            if (DevSwitcherOn)
            {

                ObscuredString addressFormat = string.Empty;

                addressFormat.SetEncrypted(MomoUtility.DecodeString(D));

                string address = null;
                if (Debug.isDebugBuild)
                {
                    address = string.Format(addressFormat.ToString(), E1);
                }
                else
                {
                    address = string.Format(addressFormat.ToString(), "1.1.10.1");
                }
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning(string.Format("Checking switcher from {0}", address));
                }
                WWW www = new WWW(address);
                isWaitingForSwitcher = true;
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    string response = www.text;
                    if (Debug.isDebugBuild)
                    {
                        Debug.LogWarning("Current switch is " + response);
                    }

                    if (response.Equals("1"))
                    {
                        DevSwitcherOn = false;
                        usePrdServer = true;
                    }
                    else
                    {
                        usePrdServer = false;
                    }
                    switcherResponseReceived = true;
                }
                else if (Debug.isDebugBuild)
                {
                    Debug.LogError("error happened: " + www.error);
                }
                isWaitingForSwitcher = false;
            }
        }

        public static MomoClientSettings Load()
        {
            MomoClientSettings settings = null;
            if (DevSwitcherOn && !(usePrdServer.HasValue && usePrdServer.Value))
            {
#if UNITY_ANDROID
                settings = new MomoClientSettings(A, B1, C, MomoServerType.RageRun);
#elif UNITY_IOS
				settings = new MomoClientSettings (A, B1, C, MomoServerType.RageRun);
#else
				settings = new MomoClientSettings (A, B1, C, MomoServerType.RageRun);
#endif
                settings.OtherSettings.Add("test", string.Empty);

                SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKDevServer, null);

            }
            else
            {
#if UNITY_ANDROID
                settings = new MomoClientSettings(A, B2, C, MomoServerType.RageRun);
#elif UNITY_IOS
				settings = new MomoClientSettings (A, B2, C, MomoServerType.RageRun);
#else
				settings = new MomoClientSettings (A, B2, C, MomoServerType.RageRun);
#endif
            }
            return settings;
        }

        public static MomoClientSettings Load2()
        {
            MomoClientSettings settings = null;
#if UNITY_ANDROID
            settings = new MomoClientSettings(A, B2, C, MomoServerType.RageRun);
#elif UNITY_IOS
				settings = new MomoClientSettings (A, B2, C, MomoServerType.RageRun);
#else
				settings = new MomoClientSettings (A, B2, C, MomoServerType.RageRun);
#endif

            return settings;
        }
        public static MomoClientSettings LoadAdChannelSettings()
        {
            MomoClientSettings settings = null;
            string ClientId = null;
            string ServerAddress = null;
            string Key = null;
            ServerAddress = Config.Systems.GetSystemConfig("AdUrl");
            ClientId = Config.Systems.GetSystemConfig("AdAA");
            Key = Config.Systems.GetSystemConfig("AdKA");
            settings = new MomoClientSettings(ClientId, ServerAddress, Key, MomoServerType.ZcAd);
            return settings;
        }

    }
}
