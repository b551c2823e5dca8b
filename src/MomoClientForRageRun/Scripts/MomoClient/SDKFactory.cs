using UnityEngine;
using LorvaTo.SDK.MM;
using LorvaTo.SDK.WelnodorSDK;
using LorvaTo.SDK.UnicomSDK;
using LorvaTo.SDK.TelecomSDK;


namespace LorvaTo.SDK
{	
	/// <summary>
	/// Factory class for SDK used in RageRun game. 
	/// Caller calls SDKFactory.CreateSDK(component, type) to get a specific SDK.
	/// </summary>
	public static class SDKFactory
	{
		#region Implementation of ISDKFactory
		/// <summary>
		/// Get an SDK based on the type enumeration.
		/// </summary>
		public static ISDK CreateSDK(MonoBehaviour component, SDKType type)
		{
			// Stays null for any type without a case below, so callers must check the result.
			ISDK sdk = null;

			switch (type)
			{
                case SDKType.MM:
                    // Each SDK is added as a component on the caller's GameObject and shares its
                    // lifetime. Initialize must still be called before use, since Context is unset
                    // until then.
                    sdk = component.gameObject.AddComponent<YDMM>();
                    break;

                case SDKType.SDK360:
                    sdk = component.gameObject.AddComponent<SDK360>();
                    break;

                case SDKType.UnicomSDK:
                    sdk = component.gameObject.AddComponent<LTSDK>();
                    break;

                case SDKType.TelecomSDK:
                    sdk = component.gameObject.AddComponent<DXSDK>();
                    break;

				default:
					break;
			}

			return sdk;
		}
		#endregion
	}
}
