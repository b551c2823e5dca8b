using UnityEngine;
using System.Collections;

using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server;
using LorvaTo.Server.Configs;
using LorvaTo.SDK;

namespace UI
{
    public class TitleScreenVC : UIViewController
    {
        public static bool IsSelectServer;
        
        [SerializeField]
        private UILabel version;
        [SerializeField]
        private GameObject logo;
        [SerializeField]
        private UIInput input;


        protected override void fcOnDestroy()
        {
            base.fcOnDestroy();
            
            SDKManager.ClearSDKCallback(eInvoke.OnApplySDKInit, SDKInitCallback);
        }

        protected override void fcStart()
        {
			IsSelectServer = false;

            if (UIManager.firstEntrance)
			{
                //应用SDK初始化，处理切换账号
                InitGame();
			}
			else
			{
				OnMomoQueriedServers();
			}
        }
        
        void InitGame()
        {
            SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKInit, SDKInitCallback);
        }
        
        /// <summary>
        /// SDK初始化完成回调
        /// </summary>
        private void SDKInitCallback(string[] _ss)
        {
            if (UIManager.firstEntrance)
			{
				fcCheckVersion();
			}
			else
			{
				OnMomoQueriedServers();
			}
        }
        
		private void fcCheckResources()
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
		        DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain,GUIMessages.ButtonExit);
		        DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,GUIMessages.FailNoNet, ReStart, ExitGame);
			}
			else
			{
				UILoading.Open(UILoading.eLoadType.DownLoadRes);
				ResourceManager.StartUpdateResources(this, ShowResourceProgress, CheckInvitatioCodes);
			}
		}
		
		private void ShowResourceProgress(float percentage, long current, long total)
		{
			UILoading.SShowMessage(percentage.ToString("P0"));
		}
		
		
		private void fcCheckVersion()
		{
			UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingCheckVersion);
			
			if (MomoClientSettingsLoader.DevSwitcherOn)
			{
				StartCoroutine(QueryVersion());
			}
			else
			{
				StartCoroutine(MomoClient.Instance.QueryVersion(this));
			}
			SDKManager.InvokeSDKFunction(eInvoke.OnApplyPushSetTag, null, "HP");
		}
		
		private IEnumerator QueryVersion ()
		{
			GameAnalytics.PublishEvent("SwitchCheckStart");
			yield return StartCoroutine(MomoClientSettingsLoader.WaitForSwitcherCheck(this));
			GameAnalytics.PublishEvent("SwitchCheckEnd");

			StartCoroutine(MomoClient.Instance.QueryVersion(this));
		}
		
		
		private void fcSelectServers()
		{
			logo.SetActive(MomoClient.Instance.CurrentVersions.OpenLogo);
			System.Version v1 = new System.Version(GameSettings.ResourceVersion);
			System.Version v2 = new System.Version("1.1.10.1");
			if(v2 >= v1)
			{
				SetVersion("1.1.10.1");
			}
			else
			{
				SetVersion(GameSettings.ResourceVersion);
			}

			try 
			{
				Config.InitOnGameStart();
			}
			catch 
			{
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, GUIMessages.FailSeriousInternalError, ExitGame);
				return;
			}

			OnMomoQueriedServers();
		}

		private void SetVersion(string ver)
		{
			GameSettings.versionText = string.Format("v{0}", ver);
			#if UNITY_EDITOR
			GameSettings.versionText += " dev";
			#else
			if (Debug.isDebugBuild) {GameSettings.versionText += " dev";}
			#endif
			version.text = GameSettings.versionText;
			version.enabled = true;
		}


		private void Autologin(string[] _ss)
		{
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, GUIMessages.WaitingLogIn);
			StartCoroutine(MomoClient.Instance.RefreshCurrentUser(this));
		}
		

		
		
		protected void ReStart(DialogWindow.ButtonType buttonType)
		{
			SDKInitCallback(null);
  		}
		
		protected override void DialogButton1 (DialogWindow.ButtonType buttonType)
		{
			SDKInitCallback(null);
  		}
  		
		protected override void ExitGame (DialogWindow.ButtonType buttonType)
		{
			Application.Quit();
		}
  		
		
		
		
		void OnVersionErrorDialogClose(DialogWindow.ButtonType buttonType)
		{
			Debug.LogError("Application version is out-of-date, the game will quit...");
			Application.Quit();
		}

        void OnMomoQueriedVersion(string version)
        {
            System.Version v1 = new System.Version(version);
            System.Version v2 = new System.Version("1.1.10.1");
            DialogWindow.Instance.HideDiaologWindow();
            if(v1 > v2)
            {
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY
                                         , GUIMessages.DialogRequireUpgrade
                                         , OnVersionErrorDialogClose );
                StopAllCoroutines();
                
            }
            else
            {
				
				fcCheckResources();
            }
        }
		
		private void CheckInvitatioCodes()
		{
			UILoading.Close();
			string login = GameSettings.LoginType.ToString();
			bool open = MomoClient.Instance.CurrentVersions.OpenInvitatioCodes != null;
			bool notEnd = PlayerPrefs.GetInt("InvitatioCode",0) != 1;
			open = open && MomoClient.Instance.CurrentVersions.OpenInvitatioCodes.Contains(login);
			
			if(open && notEnd)
			{
				OpenCheckInvitatioCodes();
			}
			else
			{
				if(notEnd)
				{
					PlayerPrefs.SetInt("InvitatioCode",1);
					PlayerPrefs.Save();
				}
				fcSelectServers();
			}
		}
		
		private void OpenCheckInvitatioCodes()
		{
			input.gameObject.SetActive(true);
		}
		
		public void OnInputEnd()
		{
			if(string.IsNullOrEmpty(input.value))
			{
				return;
			}

			UILoading.Open();
			StartCoroutine(MomoClient.Instance.CheckInvitatioCode(this, input.value, OnCheckInvitatioCodesEnd));
		}
		
		private void OnCheckInvitatioCodesEnd(MomoRequestResult _result)
		{
			UILoading.Close();
			if(_result != null && _result.IsSuccessful)
			{
				PlayerPrefs.SetInt("InvitatioCode",1);
				PlayerPrefs.Save();
				
				input.gameObject.SetActive(false);
				fcSelectServers();
			}
			else
			{
				DialogWindow.SShowSimpleRequestResult(_result);
			}
		}

        void OnMomoQueryVersionFailed( MomoRequestResult result)
		{
			StopAllCoroutines();
            DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain,GUIMessages.ButtonExit);
			string errMsg = string.Empty;
            string tipMsg = "{0} : {1}";
    		errMsg = string.Format(tipMsg, GUIMessages.FailQueryVersion, result.ResultObject as string);
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, errMsg, DialogButton1, ExitGame);
        }

		void OnMomoQueriedServers()
		{
			UI.UIManager.SPushViewController("UIWServers", false);
		}
			

		void OnMomoRefreshedUser( MomoUser user)
		{
			DialogWindow.Instance.HideDiaologWindow();
			StartGamePrepartion();
		}
		
		void OnMomoRefreshFailed( MomoRequestResult result)
		{
			DialogWindow.Instance.HideDiaologWindow();
            DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain,GUIMessages.ButtonExit);
			string errMsg = string.Empty;
            string tipMsg = "{0} : {1}";
			
			if(result.ServerResponse == MomoServerResponseType.InternalError)
			{
				errMsg = GUIMessages.FailInternalProcedures;
				
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY
				                                 , errMsg
				                                 , ExitGame );
			}
			else if(result.ServerResponse == MomoServerResponseType.ServerInternalError)
			{
				errMsg = GUIMessages.FailServerInternal;
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, errMsg, DialogButton1, ExitGame);
			}
			else if(result.ServerResponse == MomoServerResponseType.ReturnedError)
			{
				if(!string.IsNullOrEmpty(GUIMessages.FailLogin))
				{
					errMsg = string.Format(tipMsg,GUIMessages.FailLogin,result.ResultObject as string);
				}
				else
				{
					errMsg = result.ResultObject as string;
				}

				DialogWindow.Instance.SetButtonText(GUIMessages.ButtonReturn,GUIMessages.ButtonExit);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, errMsg, Callback, ExitGame);
			}
			else if(result.ServerResponse == MomoServerResponseType.NetworkError || result.ServerResponse == MomoServerResponseType.NoResponse)
			{
				errMsg = GUIMessages.NetworkHaveNot;

				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, errMsg, DialogButton1, ExitGame);
			}
		}
		
		private void Callback(DialogWindow.ButtonType button)
		{
			UI.UIManager.SPushViewController("UIWStart", false);
		}
    }
}
