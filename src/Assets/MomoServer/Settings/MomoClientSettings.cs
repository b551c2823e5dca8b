/*
 * Holds a client's id, server address and key as obscured values, filled by the constructor from
 * decoded strings. Each getter converts its obscured value to a plain string once and caches it.
 * The private setters store a new value and clear that cache, so the next read converts again. A
 * non-empty static sIP replaces the stored server address for every instance.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace LorvaTo.Client
{
	[Serializable]
	public class MomoClientSettings
	{
        private const string ServerId = "46579283402";
        private string clientIdValue;
        private string serverAddressValue;
        private string key;

        private ObscuredString _ClientId = string.Empty;
        private ObscuredString _ServerAddress = string.Empty;
        private ObscuredString _Key = string.Empty;

        /// <summary>
        /// Shared by all instances: when non-empty, ServerAddress returns it instead of the stored
        /// address.
        /// </summary>
        public static string sIP = string.Empty;

        public string ClientId
        {
            get
            {
                if (clientIdValue == null)
                {
                    clientIdValue = _ClientId.ToString();
                }

                return clientIdValue;
            }
            private set
            {
                _ClientId = value;
                clientIdValue = null;
            }
        }
        public string ServerAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(sIP)) return sIP;

                if (serverAddressValue == null)
                {
                    serverAddressValue = _ServerAddress.ToString();
                }
                return serverAddressValue;
            }
            internal set
            {
                _ServerAddress = value;
                serverAddressValue = null;
            }
        }
        public ObscuredString Key
		{
			get 
			{ 
				if (key == null)
				{
					key = _Key.ToString();
				}

				// The cached plain string is converted back to an ObscuredString on return.
				return key;
			}
			private set 
			{ 
				_Key = value;
				key = null;
			}
		}
        public MomoServerType ServerType
        {
            get;
            private set;
        }
        public Dictionary<string, string> OtherSettings
        {
            get;
            private set;
        }

        public MomoClientSettings(string clientId, string serverAddress, string key, MomoServerType serverType)
        {
            _ClientId.SetEncrypted(MomoUtility.DecodeString(clientId));
            _ServerAddress.SetEncrypted(MomoUtility.DecodeString(serverAddress));
            _Key.SetEncrypted(MomoUtility.DecodeString(key));
            ServerType = serverType;
            // Starts empty on every instance, so callers can add entries without a null check.
            OtherSettings = new Dictionary<string, string>();
        }
	}
}
