/*
 * Bridges a Unity game to an Android login SDK. Login stores the caller's callback and asks the
 * Android side to start a login. The result comes back later through onGotAuthorizationCode, which
 * wraps the code in an SDKLoginResult and passes it to that stored callback. Persistence and the
 * anti-addiction query forward to named Android methods, and the query's answer is shown as a
 * short toast.
 */
using UnityEngine;
using LorvaTo.SDK.SDKHelper;


namespace LorvaTo.SDK.WelnodorSDK
{
    public class SDK360 : AndroidSDKBase, IUserSDK
    {
        #region Fields
        private SDKTool androidTool;
        private SDKUserLoginCallback loginCallback;
        #endregion


        #region Constructors
        public SDK360()
            : base(SDKType.SDK360)
        {
            androidTool = SDKTool.Instance;
        }
        #endregion


        #region implementation of base SDK class
        protected override void OnInitialize()
        {

        }
        #endregion


        #region Methods
        public void Login(SDKUserLoginCallback callback)
        {
            // The callback is stored before the Android call because the result arrives later
            // through onGotAuthorizationCode.
            this.loginCallback = callback;
            this.WelnodorLogin();
        }
        public void LoginPersistence(string userId, string acceccToken)
        {
               this.WelnodorPersistence(userId,acceccToken);
  
        }
        private void WelnodorLogin()
        {
            this.Context.Call("LoginNoTransparent");
        }

        private void WelnodorPersistence(string welnodorUserID, string welnodorAccessToken)
        {
            Debug.Log("will call Android Method:welnodorUserID :"+welnodorUserID);
            this.Context.Call("WelnodorPersistence", welnodorUserID, welnodorAccessToken);
        }

        private void WelnodorAntiAddictionQuery()
        {
            this.Context.Call("AntiAddictionQuery");
        }


        private void onGotAuthorizationCode(string authorizationCode)
        {
            Debug.Log("360SDK 授权码: " + authorizationCode);
            SDKLoginResult result = new SDKLoginResult();

            // A null or empty code is reported as a failure, and AuthorizationCode is left unset.
            if (string.IsNullOrEmpty(authorizationCode))
            {
                result.IsSuccessful = false;
            }
            else
            {
                result.AuthorizationCode = authorizationCode;
                result.IsSuccessful = true;
            }
            this.loginCallback(result);
        }


        private void OnAntiAddictionQueryCallback(string data)
        {
            // The raw data string is appended unchanged to the toast text.
            androidTool.ShowToast("360SDK AntiAddictionQuery:" + data, (int)AndroidToast.LENGTH_SHORT);
        }

        #endregion

    }
}
