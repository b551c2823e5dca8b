/*
 * Connects the game to the Android platform SDK through one persistent singleton. The game calls
 * InvokeSDKFunction with an eInvoke and an optional callback. The callback is stored per function,
 * and ApplySDKFunction routes the request to the SDK object, to SDKTool, or by name to the current
 * activity. Results come back through Answer, from the SDK's login and order callbacks or from the
 * native side calling OnLogout. OnApplySDKInit has to run first: until it creates the SDK from the
 * application's SDKType meta-data, login falls back to the game's own window and payment does
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.SDK.SDKHelper;


namespace LorvaTo.SDK
{
	/// <summary>
	/// The functions the game asks of the platform SDKs.
	/// </summary>
	public enum eInvoke
	{
		/// <summary>
		/// For members without their own case in ApplySDKFunction, the member's name is the Java
		/// method called on the activity, so renaming one changes the native call.
		/// </summary>
		OnApplySDKInit,
		OnApplySDKOpenLogin,
		OnApplySDKLogout,
		OnApplySDKOpenUserCenter,
		OnApplySDKPay,
		OnApplySDK3PID,
		OnApplySDKDevServer,
		OnApplySDKExitMainCity,
		OnApplyGetToken,
		OnApplyPushSetTag,
		OnApplyPushLocalNot,
		OnApplyGAEvent,
		OnApplyGABuyItem,
		OnApplyGAUserLogin,
		OnApplyGAPlayerInfo,
		OnApplyGAStartGame
	}


	/// <summary>
	/// Creates the SDK the build is made for (named by the "SDKType" meta-data of the application),
	/// calls it for the game, and hands its answers to the callbacks the game set.
	/// </summary>
	public class SDKManager : MonoBehaviour
	{
		#region Fields
		/// <summary>
		/// Set by Awake; Instance creates a GameObject while it is null, and that new component's
		/// Awake fills it.
		/// </summary>
		private static SDKManager instance;
		/// <summary>
		/// One callback per function: a later registration replaces the earlier one.
		/// </summary>
		private readonly Dictionary<eInvoke, Action<string[]>> callbacks = new Dictionary<eInvoke, Action<string[]>>();
		/// <summary>
		/// The current Unity activity, fetched in Awake; every native call goes through it.
		/// </summary>
		private AndroidJavaObject context;
		/// <summary>
		/// Null until OnApplySDKInit runs.
		/// </summary>
		private ISDK sdk;

		public static string PushServiceToken;
		#endregion


		#region Properties
		public static SDKManager Instance
		{
			get
			{
				if (instance == null)
				{
					// AddComponent runs Awake at once on this new active object, which sets
					// instance before the return below.
					new GameObject("SDKManager").AddComponent<SDKManager>();
				}
				return instance;
			}
		}

		/// <summary>
		/// True when the SDK of this build can sell.
		/// </summary>
		public static bool IsPayEnabled
		{
			get { return Instance.sdk is IBillingSDK; }
		}
		#endregion


		#region Unity Functions
		void Awake()
		{
			// A second manager destroys only its own component, not its game object, and the first
			// one stays the instance.
			if (instance != null && instance != this)
			{
				Destroy(this);
				return;
			}
			instance = this;
			DontDestroyOnLoad(gameObject);
			context = CurrentActivity();
			// Gives the native side this game object's name.
			context.Call("Init", gameObject.name);
		}
		#endregion


		#region Static API
		public static bool GetBoolProperty(string name, bool defaultValue)
		{
			// Works before any manager exists by asking the current activity directly. Example:
			// meta-data "true" gives true, while a missing or unparsable value such as "yes" gives
			// defaultValue.
			AndroidJavaObject activity = instance != null ? instance.context : CurrentActivity();
			string value = activity.Call<string>("getMetaDataValue", name);
			bool result;
			return bool.TryParse(value, out result) ? result : defaultValue;
		}

		public static void InvokeSDKFunction(eInvoke func, Action<string[]> callback = null, params object[] args)
		{
			if (callback != null)
			{
				// A null callback leaves any callback already registered for func in place.
				Instance.callbacks[func] = callback;
			}
			// A null params array becomes empty, so the cases below and the native call never get
			// null.
			Instance.ApplySDKFunction(func, args ?? new object[0]);
		}

		public static void InvokeSDKOnlySetCallback(eInvoke func, Action<string[]> callback)
		{
			Instance.callbacks[func] = callback;
		}

		public static void ClearSDKCallback(eInvoke func, Action<string[]> callback)
		{
			Action<string[]> current;
			// Removes only when the stored callback is the one given, so it does not clear a
			// callback that another caller registered later.
			if (instance != null && instance.callbacks.TryGetValue(func, out current) && current == callback)
			{
				instance.callbacks.Remove(func);
			}
		}
		#endregion


		#region Methods
		private static AndroidJavaObject CurrentActivity()
		{
			AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			return player.GetStatic<AndroidJavaObject>("currentActivity");
		}

		public void OnEnterMainCityDelay()
		{
			// Invoke finds the method by this name string after one second, so renaming
			// OnEnterMainCity requires changing the string too.
			Invoke("OnEnterMainCity", 1f);
		}

		private void OnEnterMainCity()
		{
			context.Call("OnEnterMainCity");
		}

		private void ApplySDKFunction(eInvoke func, object[] args)
		{
			switch (func)
			{
				case eInvoke.OnApplySDKInit:
					InitSDK();
					break;

				case eInvoke.OnApplySDKOpenLogin:
					IUserSDK user = sdk as IUserSDK;
					if (user == null)
					{
						// no login SDK in this build: a player not signed in yet signs in on the game's own login window
						if (!LorvaTo.Client.MomoClient.Instance.IsLoggedIn)
						{
							UI.UIManager.SPopSelfAndPush("UIWStart", true);
						}
						Answer(func, null);
					}
					else
					{
						user.Login(OnLoggedIn);
					}
					break;

				case eInvoke.OnApplySDK3PID:
					// Without a user SDK the request is dropped and no answer is sent.
					if (sdk is IUserSDK)
					{
						((IUserSDK)sdk).LoginPersistence(args[0] as string, string.Empty);
					}
					break;

				case eInvoke.OnApplySDKPay:
					Pay(args);
					break;

				case eInvoke.OnApplyGetToken:
					// Without SDKTool nothing is answered, so the caller's callback is not called.
					if (SDKTool.Instance != null)
					{
						Answer(func, new string[] { SDKTool.Instance.GetToken() });
					}
					break;

				case eInvoke.OnApplyPushLocalNot:
					if (SDKTool.Instance != null)
					{
						// args must hold two strings and then a DateTime, in that order, or the
						// casts throw.
						SDKTool.Instance.EnableXGLocalMessagePush((string)args[0], (string)args[1], (DateTime)args[2]);
					}
					break;

				default:
					// logout, user center, dev server, main city, push tag and the SDK's own analytics: the native side
					context.Call(func.ToString(), args);
					break;
			}
		}

		private void InitSDK()
		{
			if (sdk == null)
			{
				// MM is used when the meta-data has no SDKType; a name outside SDKType makes
				// Enum.Parse throw.
				SDKType type = SDKType.MM;
				string name = context.Call<string>("getMetaDataValue", "SDKType");
				if (!string.IsNullOrEmpty(name))
				{
					type = (SDKType)Enum.Parse(typeof(SDKType), name);
				}
				// Only Android-based SDKs get the activity to initialize with.
				sdk = SDKFactory.CreateSDK(this, type);
				if (sdk is AndroidSDKBase)
				{
					((AndroidSDKBase)sdk).Initialize(context);
				}
			}
			// Answered on every init call, including repeated ones; the string is the SDK type
			// name, or empty when the factory returned none.
			Answer(eInvoke.OnApplySDKInit, new string[] { sdk == null ? string.Empty : sdk.Type.ToString() });
		}

		private void OnLoggedIn(SDKLoginResult result)
		{
			if (!result.IsSuccessful)
			{
				Answer(eInvoke.OnApplySDKOpenLogin, null);
				return;
			}
			// session, user id, user name, auth key of the signed-in user
			string userId = context.Call<string>("getLoginUserId");
			string userName = context.Call<string>("getLoginUserName");
			string accessToken = context.Call<string>("getLoginAccessToken");
			Answer(eInvoke.OnApplySDKOpenLogin, new string[] { result.AuthorizationCode, userId, userName, accessToken });
		}

		private void Pay(object[] args)
		{
			IBillingSDK billing = sdk as IBillingSDK;
			if (billing == null)
			{
				return;
			}
			string id = Convert.ToString(args[0]);
			string itemName = Convert.ToString(args[1]);
			string price = Convert.ToString(args[2]);
			// Count defaults to 1 when args has only three entries; with fewer than three, the
			// indexing above throws.
			int count = args.Length > 3 ? Convert.ToInt32(args[3]) : 1;
			// Example: when the SDK has no code for the item name, the id itself becomes the
			// paycode.
			string paycode = billing.GetItemCode(itemName) ?? id;
			// The id followed by the current tick count, so repeated orders of one item get
			// numbers that differ by time.
			string orderNumber = id + "-" + DateTime.Now.Ticks;
			billing.Order(paycode, count, price, orderNumber, id, OnOrdered);
		}

		private void OnOrdered(SDKOrderResult result)
		{
			// A failed order is only logged; the pay callback is not called.
			if (!result.IsSuccessful)
			{
				Debug.Log("SDK order failed: " + result.Message);
				return;
			}
			Answer(eInvoke.OnApplySDKPay, new string[] { result.SDKOrderNumber });
		}

		private void Answer(eInvoke func, string[] result)
		{
			Action<string[]> callback;
			// When no callback is set, the answer is dropped.
			if (callbacks.TryGetValue(func, out callback) && callback != null)
			{
				callback(result);
			}
		}
		#endregion


		#region Calls from native android code
		/// <summary>
		/// Called by name from the native side; the message becomes the single entry of the logout
		/// answer.
		/// </summary>
		private void OnLogout(string msg)
		{
			Answer(eInvoke.OnApplySDKLogout, new string[] { msg });
		}
		#endregion
	}
}
