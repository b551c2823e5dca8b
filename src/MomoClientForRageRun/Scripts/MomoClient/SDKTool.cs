/*
 * Singleton bridge to the Java class com.momo.tools.NativeUtils through static calls. It covers
 * push tokens and local push scheduling, stamina notifications gated by a PlayerPrefs flag,
 * toasts, manifest metadata, exit dialogs and device information. Awake keeps the first instance,
 * destroys duplicates and makes the survivor persist across scene loads. It also creates the Java
 * class once and passes this game object's name to Init. Every other native method depends on
 * Context, so Awake must have run before any of them is called.
 */
using UnityEngine;
using System;
using cn.sharesdk.unity3d;
using LitJson;

namespace LorvaTo.SDK.SDKHelper
{
    /// <summary>
    /// Unity adds a ShareSDK component to this game object, and the surviving instance closes it in
    /// OnDestroy.
    /// </summary>
    [RequireComponent(typeof(ShareSDK))]
    public class SDKTool : MonoBehaviour
    {
        #region enum
        /// <summary>
        /// Dialog results are matched against these names as strings, not against their numbers.
        /// </summary>
        public enum AndroidDialogCallBackType
        {
            OnPositiveButtonClick = 0,
            OnNegativeButtonClick = 1
        }
        #endregion


        #region Fields
        private AndroidJavaClass Context;
        public static SDKTool Instance;
        string ShareSDK_AppKey;
        #endregion


        #region Unity Functions
        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                // Destroys the duplicate's entire game object, not only this component.
                DestroyImmediate(this.gameObject);
                return;
            }

            Instance = this;

            DontDestroyOnLoad(this.gameObject);

            if (Context == null)
            {
                Context = new AndroidJavaClass("com.momo.tools.NativeUtils");
                // The game object name lets the native side address this object. The exit dialogs
                // also name OnAndroidDialogButtonClicked as their callback.
                Context.CallStatic("Init", this.gameObject.name);
            }
        }

        void OnDestroy()
        {
            // Only the active singleton closes ShareSDK, so destroying a duplicate leaves it open.
            if (Instance == this)
                ShareSDK.close();
        }
        #endregion


        #region Xinge
        public string GetToken()
        {
            return Context.CallStatic<string>("GetXGToken");
        }

        /// <summary>
        /// 在信鸽推送后台注册一个本地推送
        /// </summary>
        /// <param name="title">推送标题</param>
        /// <param name="content">推送内容</param>
        /// <param name="dt">推送时间</param>
        public void EnableXGLocalMessagePush(string title, string content, DateTime dt)
        {
            // Sends the date as yyyyMMdd and the hour and minute as two-digit strings, so 9:05
            // becomes "09" and "05".
            Context.CallStatic("EnableXGLocalMessage", title, content, GetDateString(dt), GetString(dt.Hour), GetString(dt.Minute));
            if (Debug.isDebugBuild)
            {
                Debug.Log("Android enableXGLocalMessage succeed : date-> "+GetDateString(dt) +" ,hour-> "+GetString(dt.Hour)+" ,min-> "+GetString(dt.Minute));
            }
        }

        private String GetDateString(DateTime dt)
        {
            return String.Format("{0:yyyyMMdd}", dt);
        }

        /// <summary>
        /// Pads one-character values with a leading zero, so 7 becomes "07" while 12 is unchanged.
        /// </summary>
        private String GetString(int _value)
        {
            String str = _value.ToString();
            if (str.Length < 1)
                return "00";
            if (str.Length > 0 && str.Length < 2)
                return "0" + str;
            return str;
        }
        #endregion


        #region 体力
        /// <summary>
        /// 开启体力恢复通知
        /// </summary>
        public void EnableTiLiNotice()
        {
            // PlayerPrefs returns an empty string for a missing key, so the first call goes
            // through and later calls are skipped until DisableTiLiNotice resets the flag.
            if (PlayerPrefs.GetString("enableTiLiNotice").Equals("True"))
                        return;
            
            Context.CallStatic("enableTiLiNotice");
            
            PlayerPrefs.SetString("enableTiLiNotice", "True");

            if (Debug.isDebugBuild)
            {
                ShowToast("您开启了 体力信息通知功能", (int)AndroidToast.LENGTH_SHORT);
            }
        }

        /// <summary>
        /// 关闭体力恢复通知
        /// </summary>
        public void DisableTiLiNotice()
        {
            // Always calls the native side, then sets the flag to "False" so the next enable runs
            // again.
            Context.CallStatic("disableTiLiNotice");
            PlayerPrefs.SetString("enableTiLiNotice", "False");

            if (Debug.isDebugBuild)
            {
                ShowToast("您取消了 体力信息通知功能", (int)AndroidToast.LENGTH_SHORT);
            }
        }
        #endregion


        #region Android SDK
        /// <summary>
        /// 在屏幕上显示Toast提醒
        /// </summary>
        /// <param name="msg">提示内容</param>
        /// <param name="duraction">显示时间</param>
        public void ShowToast(string msg, int duraction)
        {
            Context.CallStatic("showToast", msg, duraction);
        }


        public string GetMetaDataValue(string name)
        {
            return Context.CallStatic<string>("getMetaDataValue", name);
        }



        public void ExitGame(string title, string msg)
        {
            Context.CallStatic("showAndroidDialog", title, msg, "OnAndroidDialogButtonClicked");
        }

        public void ExitGame()
        {
            Context.CallStatic("showAndroidDialog", "天天暴走", "游戏退出？", "OnAndroidDialogButtonClicked");
        }

        public string GetPhoneSIMCardType()
        {
            return Context.CallStatic<string>("getOperators");
        }
        #endregion

        /// <summary>
        /// Quits only when the message equals the text "OnPositiveButtonClick"; any other message
        /// is ignored.
        /// </summary>
        void OnAndroidDialogButtonClicked(string msg)
        {
            if (msg.Equals(AndroidDialogCallBackType.OnPositiveButtonClick.ToString()))
            {
                Application.Quit();
            }
        }

        #region 机型
        public string GetPhoneModel()
        {
            return Context.CallStatic<string>("getPhoneModel");
        }
        #endregion

        #region 手机操作系统
        public string GetPhoneSystemVersion()
        {
            return Context.CallStatic<string>("getSystemVersion");
        }
        #endregion

        #region IMEI码
        public string getPhoneIMEI()
        {
            return Context.CallStatic<string>("getIMEIStr");
        }
        #endregion

        public string getMacAddress()
        {
            return Context.CallStatic<string>("getLocalMacAddress");
        }

        public void ShowSIMSelectingDialog()
        {
            Context.CallStatic("ShowSIMSelecttingDialog");
        }

        public void InitSDKManual()
        {
            Context.CallStatic("InitSDKManual");
        }
    }
}
