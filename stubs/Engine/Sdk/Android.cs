// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass) and for the Java side behind it: the
// phone's activity and the game's Android plugins (NativeUtils: toasts, dialogs, phone info, Xinge push; the China
// Mobile MM billing and the 360 login). Calls are recorded; Java answers the game as Android does, with
// UnitySendMessage to the game object that registered itself by "Init", delivered on the next frame.
// Billing always answers that the order failed (unpaid), unless a test's own call sets AndroidPhone.PayAnswersPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		public string ClassName { get; private set; }

		public AndroidJavaObject(string className, params object[] args)
		{
			ClassName = className;
			Sdk.Recorder.Add("Android", "new " + className, args);
		}

		public void Call(string methodName, params object[] args) { AndroidPhone.Run(this, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return AndroidPhone.As<T>(AndroidPhone.Run(this, methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { AndroidPhone.Run(this, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return AndroidPhone.As<T>(AndroidPhone.Run(this, methodName, args)); }
		public T Get<T>(string fieldName) { return AndroidPhone.As<T>(AndroidPhone.Run(this, fieldName, null)); }
		public T GetStatic<T>(string fieldName) { return AndroidPhone.As<T>(AndroidPhone.Run(this, fieldName, null)); }
		public void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>The phone: the Java code behind the bridge. Settings a test or the start may change; Sdk.Recorder.Reset() puts them back.</summary>
	public static partial class AndroidPhone
	{
		/// <summary>The application's meta-data (AndroidManifest), read with getMetaDataValue.</summary>
		public static readonly Dictionary<string, string> MetaData = new Dictionary<string, string>();
		/// <summary>False: every order fails unpaid. Only a test's own call may set it.</summary>
		public static bool PayAnswersPaid;
		/// <summary>The account the user signs in with in the 360 login (user id, name and access token); empty: the user cancels the login.</summary>
		public static string LoginUserId = "", LoginUserName = "", LoginAccessToken = "";
		/// <summary>The Xinge push token of the device.</summary>
		public static string PushToken = "";

		static readonly Dictionary<string, string> receivers = new Dictionary<string, string>();
		static readonly Queue<string[]> messages = new Queue<string[]>();
		static Bridge bridge;
		static int logins;

		public static void Reset()
		{
			MetaData.Clear();
			PayAnswersPaid = false;
			LoginUserId = LoginUserName = LoginAccessToken = "";
			logins = 0;
			PushToken = "";
			receivers.Clear();
			lock (messages) messages.Clear();
		}

		/// <summary>The user presses "switch account" in the SDK's user center: the SDK logs out and tells the game.</summary>
		public static void SwitchAccount() { Send(Activity, "OnLogout", "switch"); }

		const string Activity = "com.unity3d.player.UnityPlayerActivity";

		internal static object Run(AndroidJavaObject obj, string method, object[] args)
		{
			args = args ?? new object[0];
			Sdk.Recorder.Add("Android", obj.ClassName + "." + method, args);
			switch (method)
			{
				case "currentActivity":
					return new AndroidJavaObject(Activity);
				case "Init":
					if (args.Length > 0) receivers[obj.ClassName] = args[0] as string;
					return null;
				case "getMetaDataValue":
					string value;
					return MetaData.TryGetValue((string)args[0], out value) ? value : null;
				case "Billing":
					if (PayAnswersPaid) Send(obj.ClassName, "OnGotOrderSucceedAndReturnPayCode", "trade-" + (args.Length > 2 ? args[2] : args[0]));
					else Send(obj.ClassName, "OnOrderFailed", "unpaid");
					return null;
				case "LoginNoTransparent":
					Send(obj.ClassName, "onGotAuthorizationCode", string.IsNullOrEmpty(LoginUserId) ? "" : "auth-" + (++logins));
					return null;
				case "getLoginUserId":
					return LoginUserId;
				case "getLoginUserName":
					return LoginUserName;
				case "getLoginAccessToken":
					return LoginAccessToken;
				case "OnApplySDKLogout":
					Send(obj.ClassName, "OnLogout", "logout");
					return null;
				case "GetXGToken":
					return PushToken;
				default:
					return null;
			}
		}

		internal static T As<T>(object value) { return value == null ? default(T) : (T)value; }

		static void Send(string className, string method, string message)
		{
			string target;
			if (!receivers.TryGetValue(className, out target)) return;
			UnitySendMessage(target, method, message);
		}

		/// <summary>Java's UnityPlayer.UnitySendMessage: the message reaches the game object on the next frame.</summary>
		public static void UnitySendMessage(string objectName, string method, string message)
		{
			lock (messages) messages.Enqueue(new[] { objectName, method, message ?? "" });
			if (bridge == null)
			{
				var go = new GameObject("AndroidPhone");
				Object.DontDestroyOnLoad(go);
				bridge = go.AddComponent<Bridge>();
			}
		}

		/// <summary>Hands the queued messages to the game at the frame's Update, as the Unity player does.</summary>
		public partial class Bridge : MonoBehaviour
		{
			void Update()
			{
				while (true)
				{
					string[] m;
					lock (messages) { if (messages.Count == 0) return; m = messages.Dequeue(); }
					var target = GameObject.Find(m[0]);
					if (target == null) Debug.Log("UnitySendMessage: object " + m[0] + " not found");
					else target.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
