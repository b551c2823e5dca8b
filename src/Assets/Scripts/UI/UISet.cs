/*
 * Runs the settings screen. On start it mirrors the music and sound flags onto paired on/off
 * objects, shows the current player's server name and the version, and labels the account button
 * by LogoutType. Its handlers toggle audio settings, change account directly or through the SDK
 * user center, and redeem the gift code typed into the input.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using LorvaTo.SDK;

namespace UI
{
    public class UISet : UIViewController
    {
        [SerializeField]
        private UILabel server;
        public UILabel ButtonName;
        public UILabel version;
        /// <summary>
        /// Index 0 is shown when the setting is on and index 1 when it is off, so both arrays need
        /// at least two entries.
        /// </summary>
        public GameObject[] musicChange;
        public GameObject[] soundChange;

        [SerializeField]
        private UIInput input;

        public void Close()
        {
            UIManager.SPopViewController();
        }

        protected override void fcStart()
        {

            base.fcStart();
            musicChange[0].SetActive(GameSettings.IsMusicOn);
            musicChange[1].SetActive(!GameSettings.IsMusicOn);

            soundChange[0].SetActive(GameSettings.IsAudioOn);
            soundChange[1].SetActive(!GameSettings.IsAudioOn);

            // ServerId is a string parsed with int.Parse, which throws FormatException on
            // non-numeric text. A server missing from the list leaves only the label prefix.
            MomoServer _server = MomoClient.Instance.Servers.FindById(int.Parse(MomoClient.CurrentPlayer.ServerId));

            server.text = GUIMessages.NounServer + (_server != null ? _server.Name : string.Empty);
            
            // LogoutType 0 gives the logout label and 1 the user-center label; any other value
            // keeps the label set in the scene.
            switch(GameSettings.LogoutType)
            {
                case 0:
                    ButtonName.text =  GUIMessages.NounLogout;
                    break;

                case 1:
                    ButtonName.text =  GUIMessages.NounUserCenter;
                    break;
            }
			version.text = string.Format(GUIMessages.NounVersionFormat,GameSettings.versionText);

        }

        private void ReturnLast()
        {
            UIManager.SPopViewController();
        }

        #region 回调

        public void OnAccountChange()
        {
            switch(GameSettings.LogoutType)
            {
                case 0:
                    UIManager.SAccountChanged(null);
                    break;

                case 1:
                    // The logout callback is registered before the user center opens, so an SDK
                    // logout made there reaches SAccountChanged.
                    SDKManager.InvokeSDKOnlySetCallback(eInvoke.OnApplySDKLogout,UIManager.SAccountChanged);
                    SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKOpenUserCenter);
                    break;
            }

        }

        public void OnMusicChange()
        {
            // The toggle returns the new state, which then drives both objects.
            bool _ben = GameSettings.ToggleMusicSwitch();
            musicChange[0].SetActive(_ben);
            musicChange[1].SetActive(!_ben);

        }

        public void OnSoundChange()
        {
            bool _ben = GameSettings.ToggleAudioSwitch();
            soundChange[0].SetActive(_ben);
            soundChange[1].SetActive(!_ben);

        }

        public void OnGetGiftCode()
        {
            UILoading.Open();
            StartCoroutine(MomoClient.Instance.GetGiftCode(this, input.value, OnGetGiftCodeEnd));
        }

        private void OnGetGiftCodeEnd(MomoRequestResult _result)
        {
            UILoading.Close();
            // A successful result is cast to award info. A failure in the cast or reward step is
            // caught and only logged, while failed requests show the standard result dialog.
            if (_result != null && _result.IsSuccessful)
            {
                try
                {
                    MomoPlayerAwardInfo _info = (MomoPlayerAwardInfo)_result.ResultObject;
                    string _list = _info.GetReward();
                    UIGetSomething.Instance.OpenGetSomething(_list);
                }
                catch
                {
                    DialogWindow.ShowLogError("{Mail} - Result info has some error!");
                }
                return;
            }

            DialogWindow.SShowSimpleRequestResult(_result);

        }
        #endregion

    }
}
