/*
 * Runs the login screen and its two ways in. In quick start, a name typed or randomised here is
 * checked and registered through MomoClient. In SDK login, the SDK callback passes a string array
 * that is kept in loginInfo. An array of length 4 is sent to Login and one of length 5 to Login3P.
 * MainObjects are hidden while a request runs and shown again when it fails.
 */
using UnityEngine;

using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server;
using LorvaTo.Server.Configs;
using LorvaTo.SDK;

namespace UI
{
    public class StartVC : UI.UIViewController
    {
		public GameObject fastBtn;
		public GameObject TorroVelBtn;
		public UIInput input;
		public UILabel uilLoginName;

		[SerializeField]
		private UIInput inputIfNeed;

		/// <summary>
		/// Kept so that AgainLogin can resend it and the name prompt can replace entry 2.
		/// </summary>
		private string[] loginInfo;
		private SDKUserLoginCallback loginCallback;

		protected override void fcStart()
		{
			base.fcStart();
		}

		private void DisableQuickRegister()
		{
			input.gameObject.SetActive(false);
			fastBtn.gameObject.SetActive(false);
			// Moves the remaining button to y = 20, keeping its x.
			TorroVelBtn.transform.localPosition = new Vector3(TorroVelBtn.transform.localPosition.x, 20f, 0f);
		}

        public void OnRandomBtnClicked()
        {
            input.value = GUIMessages.AutoPlayerName();
			// Copies the random name into the fallback name field too.
			inputIfNeed.value = input.value;
        }

        public void OnLoginBtnClicked()
        {
            TempUserInput.IsTorrovelLogin = true;
			UIManager.SPushViewController("UIWTorrovelLogin" , true);
        }

		//登陆SDK
		private void SDKloginCallback(string[] _ss)
		{
			Debug.Log("Login End, Value = " + _ss[0]);
			StartLogin(_ss);
		}
		
		//开始登录
		private void StartLogin(string[] _ss)
		{
			loginInfo = _ss;
			for(int i = 0; i < MainObjects.Length;i++)
			{
				MainObjects[i].SetActive( false );
			}
			
			// A null array or one with fewer than 4 entries starts no request.
			if(loginInfo == null || loginInfo.Length < 4 )
			{
				return;
			}
			
			StartLogin();
		}
		
		//开始登录
		private void StartLogin()
		{
			UILoading.Open();
			
			// A length of 6 or more shows a failure dialog. Its retry button calls AgainLogin,
			// which runs StartLogin again with the same array.
			switch(loginInfo.Length)
			{
			case 4:
				StartCoroutine(MomoClient.Instance.Login(this, (int)GameSettings.LoginType, loginInfo[0],loginInfo[1],loginInfo[2],loginInfo[3]));
				break;
			case 5:
				StartCoroutine(MomoClient.Instance.Login3P(this, (int)GameSettings.LoginType, loginInfo[0], loginInfo[1], loginInfo[2], loginInfo[3], loginInfo[4]));
				break;
			default:
		        DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain,GUIMessages.ButtonExit);
		        DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,GUIMessages.FailLogin, AgainLogin, ExitGame);
				break;
			}
		}
		
		private void OpenNameInputIfNameIsNull()
		{
			inputIfNeed.gameObject.SetActive( true );
		}

		public void InputIfNameIsNullEnd()
		{
			inputIfNeed.gameObject.SetActive( false );
			if(!ValidatePlayerName(inputIfNeed.value))
			{
				return;
			}
			
			// StartLogin() reads loginInfo.Length, so it must not run with a null array.
			if(loginInfo == null)
			{
				return;
			}
			if(loginInfo.Length >= 4)
			{
				loginInfo[2] = inputIfNeed.value;
			}
			StartLogin();
		}
		
		private void AgainLogin( DialogWindow.ButtonType _b)
		{
			StartLogin( loginInfo );
		}
		
		private void ExitGame(DialogWindow.ButtonType _b)
		{
			Application.Quit();
		}

        void OnMomoLoggedIn( MomoUser user)
        {
            UILoading.Close();

            // Per-user state is reset before game preparation starts.
            GameSettings.NewUserLogin();
            MoneyManager.NewUserLogin();
            StartGamePrepartion();

            // The "s_login" event goes out only while EnterGameCount is 0. Setting it to 1 keeps
            // later logins from sending it again.
            if (GameSettings.EnterGameCount == 0)
            {
                //玩家进入游戏副本（仅限于第一次进入的玩家）
                GameAnalytics.PublishEvent("s_login");
                GameSettings.EnterGameCount = 1;
            }
        }

		void OnMomoLoginFailed( MomoRequestResult result)
		{
			UILoading.Close();
            // The result object is appended to the failure text. The main objects come back so the
            // player can try again.
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, GUIMessages.FailLogin + result.ResultObject, null);
			for (int i = 0; i < MainObjects.Length; i++)
			{
				MainObjects[i].SetActive(true);
			}
		}
		public void OnFastLoginBtnClicked()
        {
            string displayName = input.value;
            
            if (string.IsNullOrEmpty(displayName))
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputName, true);
                return;
            }
            
			if(ValidatePlayerName(displayName))
			{
				for(int i = 0; i < MainObjects.Length; i++)
				{
					MainObjects[i].SetActive(false);
				}
				// RegisterVC reads this value to refill its name field.
				TempUserInput.PlayerNameInput = displayName;
	            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, GUIMessages.WaitingRegiste);
	            StartCoroutine(MomoClient.Instance.QuickStartRegister(this, displayName));
			}
		}


		/// <summary>
		/// Limits come from the system config, 10 characters and 14 bytes if unset. The character
		/// count is checked first, so an 11-character name fails on length whatever its byte size.
		/// Each failure shows a dialog and returns false.
		/// </summary>
		private bool ValidatePlayerName(string name)
		{
			int canUseCharLength = Config.Systems.GetSystemConfigInt("PlayerNameMaxChars", 10);
			int canUseBytesLenth = Config.Systems.GetSystemConfigInt("PlayerNameMaxBytes", 14);
			if(name.Length > canUseCharLength)
            {
                DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.FailPlayerNameTooLong2,canUseCharLength), true);
				return false;
            }
			if(MomoUtility.GetStringBytesLength(name) > canUseBytesLenth)
            {
                DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.FailPlayerNameTooLong,canUseBytesLenth), true);
				return false;
            }
			return true;
		}
        
        
        void OnMomoQuickStartRegisterd()
        {
            DialogWindow.ShowLog("OnMomoQuickStartRegisterd: ");
            DialogWindow.Instance.HideDiaologWindow();
            StartGamePrepartion();
        }
        
		void OnMomoQuickStartRegistrationFailed( MomoRequestResult result)
        {
            // Only server-returned errors are logged. Every failure still shows the OK dialog and
            // restores the main objects.
            if(result.ServerResponse == MomoServerResponseType.ReturnedError)
			{
                DialogWindow.ShowLog("OnMomoQuickStartRegistrationFailed: " + result.ResultObject.ToString());
			}
            DialogWindow.Instance.HideDiaologWindow();
			
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, GUIMessages.FailRegiste+ result.ResultObject, null);
			
			for (int i = 0; i < MainObjects.Length; i++)
			{
				MainObjects[i].SetActive(true);
			}
		}
        
    }
}
