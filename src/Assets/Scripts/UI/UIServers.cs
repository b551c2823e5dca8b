/*
 * Drives the server choice and login screen. After WaitForData queries the server list,
 * StartWhenAllReady builds one cloned row per server, preselects the server saved in PlayerPrefs
 * or else a recommended one, opens the SDK login and schedules periodic list refreshes. The SDK
 * callback registers or logs in through the client, and StartGame then checks login, the chosen
 * server and its status, saves the choice and asks the client whether a role exists. If none does,
 * MainObjects are hidden and the name input is shown, and role creation proceeds on success.
 * Instance points here only while enabled.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.SDK;
using LorvaTo.Server.Configs;

namespace UI
{
    public class UIServers : UIViewController
    {
        /// <summary>
        /// Set in fcOnEnable and cleared in fcOnDisable, so other code sees null whenever this
        /// screen is disabled.
        /// </summary>
        public static UIServers Instance;

		[SerializeField]private UIInput inputName;
		public GameObject goAlreadyRoot;
		public GameObject goChoiceRoot;
		public GameObject switchServerButton;
		
		public UIServerItem uisCurrentLogin;
		public UIServerItem uisLastLogin;
		
		public UIGrid guiList;
		
		/// <summary>
		/// One row per non-null server, in the order the client returned them; RefreshDataAndSet
		/// relies on this order to update rows by position.
		/// </summary>
		private List<UIServerItem> Childs = new List<UIServerItem>();
		/// <summary>
		/// The server StartGame will enter; it stays null until a row is clicked, the saved server
		/// matches, or a recommended server exists.
		/// </summary>
		private MomoServer currentChoice;
		private string lastLogin = string.Empty;

		/// <summary>
		/// Third field of the SDK login result, offered as the default role name when the role
		/// check finds no role.
		/// </summary>
		private string sdkName = string.Empty;
		
		/// <summary>
		/// Counts taps on the debug switch-server button; reaching tapCountRequired reveals the
		/// button's children, and the next tap switches settings.
		/// </summary>
		private int tapCount = 0;
		private int tapCountRequired = 5;
		
		public void OnServerItemClicked(MomoServer _server)
		{
			currentChoice = _server;
			// Every row updates its highlighted state against the clicked server, then the picker
			// closes and the current-server display refreshes.
			for(int i = 0; i<Childs.Count; i++)
			{
				Childs[i].SetChoiceState(_server);
			}
			OnSureChiceServer();
		}
		
		public void OnOpenChoice()
		{
			// Swaps the summary panel for the full list; OnSureChiceServer swaps them back.
			goChoiceRoot.SetActive(true);
			goAlreadyRoot.SetActive(false);
		}
		
		public void OnSureChiceServer()
		{
			goChoiceRoot.SetActive(false);
			goAlreadyRoot.SetActive(true);
			
			ShowCurrentServer();
		}
		
		public void StartGame()
		{
			// A user who is not logged in gets the SDK login again instead of starting.
			if(!MomoClient.Instance.IsLoggedIn)
			{
				StartLogin();
				return;
			}

			//选择服务器前开始游戏
			if(currentChoice==null)
			{
				DialogWindow.SShowSimpleDialog(GUIMessages.DialogPleaseChoiceServer,true);
				return;	
			}
			//选择服务器前服务器维护
			if(currentChoice.status==MomoServerStatus.Maintenance||currentChoice.status==MomoServerStatus.Shutdown)
			{
				// A server-supplied custom message takes precedence over the generic maintenance
				// text.
				string _nstrMessage = (!string.IsNullOrEmpty(currentChoice.CustomMessage))?currentChoice.CustomMessage:GUIMessages.DialogServerInMaintenance;
				DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY,_nstrMessage);
				return;
			}
			// The choice is saved before entering, so the next SetList preselects it even if the
			// role check later fails.
			SaveLogin();
			MomoClient.Instance.SelectServer(currentChoice);

            UINetworkHelper.CurrentInstance.SelectGameServer();
            StartCoroutine(MomoClient.Instance.CheckRole(this, OnCheckRoleEnd)); //检测是否角色名已存在决定是否设置角色名            
		}
		
		public void OnRefreshData()
		{
			StartCoroutine(RefreshDataAndSet());
		}
		
		public void OnOpenNotice()
		{
			UIManager.SPushViewController("UIWNotice", false);
		}
		
		#region override

        protected override System.Collections.IEnumerator WaitForData()
		{
			UILoading.Open();
			popIfLoadDataError = false;
			
			// The list query runs while the loading overlay is open, and the overlay closes only
			// after the query coroutine ends.
			yield return StartCoroutine(MomoClient.Instance.QueryServers(this, OnGetDataEnd));
			
			UILoading.Close();
		}
		
		protected override void StartWhenAllReady()
		{
			SetList();	
			StartLogin();
			// RefreshServerListTime serves as both the first delay and the repeat interval in
			// seconds, e.g. 30 refreshes at 30 s, 60 s and so on. InvokeRepeating calls
			// OnRefreshData by name, so that method must keep its name.
			int _ntime = ConfigSystem.RefreshServerListTime;
			InvokeRepeating("OnRefreshData",_ntime,_ntime);
		}
		
		protected override void fcOnEnable ()
		{
			base.fcOnEnable ();
			Instance = this;	
			// The debug switch-server button appears only in debug builds and only until the tap
			// sequence is completed.
			if(switchServerButton!=null && UnityEngine.Debug.isDebugBuild && tapCount < tapCountRequired)
			{
				switchServerButton.SetActive(true);
			}
		}
		
		protected override void fcOnDisable ()
		{
			Instance = null;
			base.fcOnDisable ();
		}
		
		#endregion
		
		private void SetList()
		{
			// lastLogin is read before rows are built, because each row and the preselection
			// compare against it.
			GetLastLogin();
			
			// Old rows are destroyed and the list is cleared, so repeated calls do not duplicate
			// rows.
			Global.DestroyChild(guiList.transform);
			this.Childs.Clear();
			
			List<MomoServer> lservers = new List<MomoServer>();
			lservers.AddRange(MomoClient.Instance.Servers.GetAllItems());
			
			bool bhaslogined= false;
			MomoServer recommendserver = null;
			
			for(int i = 0; i<lservers.Count; i++)
			{
				if(lservers[i] == null)
				{
					continue;
				}
				
				// uisLastLogin's object is the template cloned for every row.
				GameObject gobj = (GameObject)Instantiate(this.uisLastLogin.pGameObject);
				gobj.SetActive(true);
				gobj.transform.parent = guiList.transform;
				gobj.transform.localScale = Vector3.one;
				
				UIServerItem _uisitem = gobj.GetComponent<UIServerItem>();
				_uisitem.SetServerItem(lservers[i],this,lastLogin);
				Childs.Add(_uisitem);
				
				//选择的就是上次登录的服务器
				if(lastLogin.Equals(lservers[i].Name))
				{
					currentChoice = lservers[i];
					ShowLastLogin(lservers[i]);
					ShowCurrentServer();
					bhaslogined = true;
				}
				
				// If several servers are recommended, the last one in the list wins.
				if(lservers[i].IsRecommended)
				{
					recommendserver = lservers[i];
				}
			}
			
			// A remembered server found in the list takes precedence, and otherwise the
			// recommended one is used. Whenever any server ends up chosen, the last-login panel is
			// hidden.
			if(currentChoice == null)
			{
				if(recommendserver != null)
					currentChoice = recommendserver;
			}
			
			if(currentChoice != null)
			{
				ShowCurrentServer();
				bhaslogined = true;
				uisLastLogin.fcSetActive(false);
			}
			
			// With no choice at all, both the current and the last-login panels are hidden.
			if(!bhaslogined)
			{
				HideLastLogin();
			}
			
			guiList.Reposition();
		}
		
		private void ShowCurrentServer()
		{
			uisCurrentLogin.SetServerItem(currentChoice);
		}
		
		private void ShowLastLogin(MomoServer _server)
		{
			uisLastLogin.SetServerItem(_server);
		}
		
		private void HideLastLogin()
		{
			uisCurrentLogin.fcSetActive(false);
			uisLastLogin.fcSetActive(false);
		}
		
		private void GetLastLogin()
		{
			// Reads the name that SaveLogin writes under the same key, so the two keys must change
			// together.
			lastLogin = PlayerPrefs.GetString("Last_Login_Server_Name",string.Empty);
		}
		
		private void SaveLogin()
		{
			if(currentChoice!=null)
			{
				PlayerPrefs.SetString("Last_Login_Server_Name",currentChoice.Name);
				// Save writes the preference to disk immediately rather than waiting for a normal
				// quit.
				PlayerPrefs.Save();
			}
		}
		
		/// <summary>
		/// Requeries the list and rewrites the existing rows by position without adding or removing
		/// rows. Servers beyond the row count get no row.
		/// </summary>
		private IEnumerator RefreshDataAndSet()
		{
			
			yield return StartCoroutine(MomoClient.Instance.QueryServers(this, OnGetDataEnd));
			
			List<MomoServer> _lms = new List<MomoServer>();
			_lms.AddRange(MomoClient.Instance.Servers.GetAllItems());
			
			// The loop stops at the shorter list; for example, 8 servers and 6 rows update rows 0
			// to 5.
			for(int i = 0;i<_lms.Count && i < Childs.Count;i++)
			{
				Childs[i].SetServerItem(_lms[i]);
			}
		}

        public void OnRandomBtnClicked()
        {
            inputName.value = GUIMessages.AutoPlayerName();
        }

        public void OnCreatRoleName()
        {
            if (string.IsNullOrEmpty(inputName.value))
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputName);
                return;
            }
            if (!ValidatePlayerName(inputName.value))
            {
                return;
            }
            // The name input is swapped back to the main objects while the create request runs;
            // AlreadyLogin hides them again on success.
            foreach (var o in MainObjects)
            {
                o.SetActive(true);
            }
            inputName.gameObject.SetActive(false);
            StartCoroutine(MomoClient.Instance.CreatRole(this, inputName.value, OnCreatRoleNameEnd));

        }

        void OnCreatRoleNameEnd(MomoRequestResult _result)
        {
            if (_result == null || !_result.IsSuccessful)
            {
                DialogWindow.SShowSimpleRequestResult(_result);
                foreach (var o in MainObjects)
                {
                    o.SetActive(true);
                }
                return;
            }
            AlreadyLogin();
        }


        private bool ValidatePlayerName(string name)
        {
            // The character count is checked first, then the byte length from MomoUtility. The
            // limits come from system config and default to 10 characters and 14 bytes, so a
            // 10-character name taking 20 bytes passes the first check and fails the second. Each
            // failure shows its own dialog.
            int maxCharLen = Config.Systems.GetSystemConfigInt("PlayerNameMaxChars", 10);
            int maxBytesLen = Config.Systems.GetSystemConfigInt("PlayerNameMaxBytes", 14);
            if (name.Length > maxCharLen)
            {
                DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.FailPlayerNameTooLong2, maxCharLen), true);
                return false;
            }
            else if (MomoUtility.GetStringBytesLength(name) > maxBytesLen)
            {
                DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.FailPlayerNameTooLong, maxBytesLen), true);
                return false;
            }
            return true;
        }

        #region midas
        private void StartLogin()
        {
            // s_resource is published only while EnterGameCount is still 0, that is, before
            // AlreadyLogin first sets it to 1.
            if(GameSettings.EnterGameCount == 0)
            {
                GameAnalytics.PublishEvent("s_resource");
            }
            UILoading.Close();
            SDKManager.InvokeSDKFunction(eInvoke.OnApplySDKOpenLogin,SDKloginCallback);
        }
		
        private void Autologin(string[] _ss)
        {
		   DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS,GUIMessages.WaitingLogIn);
           StartCoroutine(MomoClient.Instance.RefreshCurrentUser(this));
        }
		
		
		private void SDKloginCallback(string[] _ss)
        {
			
			// Results with fewer than four fields are ignored and nothing further happens.
			if(_ss == null || _ss.Length < 4)
			{
				return;
			}
			// Field 2 is kept as the role name default in both the four-field and the five-field
			// form.
			sdkName = _ss[2];
			switch(_ss.Length)
			{
				// Four fields register using fields 0, 1 and 3. Five fields log in through Login3P
				// with all five. Any longer result reaches the default branch, which offers retry
				// or exit.
				case 4:
                        StartCoroutine(MomoClient.Instance.Register(this, (int)GameSettings.LoginType, _ss[0], _ss[1], _ss[3]));
					
				break;
				
				case 5:
                        StartCoroutine(MomoClient.Instance.Login3P(this, (int)GameSettings.LoginType, _ss[0], _ss[1], _ss[2], _ss[3], _ss[4]));
	
				break;
				
				default:
                        DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain, GUIMessages.ButtonExit);
						DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.FailLogin, this.AgainLogin, this.ExitGame);
				break;
			}
		}
		
		private void AgainLogin(DialogWindow.ButtonType _b)
		{
			StartLogin();
		}
		
		
		private void ExitGame(DialogWindow.ButtonType _b)
        {
            Application.Quit();
        }
		
		
		private void OnMomoRegistered()
        {
            // The analytics sign-in and the hand-off of the third-party id to the SDK happen only
            // when a current user exists; the loading overlay closes either way.
            if(MomoClient.Instance.CurrentUser != null)
            {
                GameAnalytics.UserSignIn(MomoClient.Instance.CurrentUser.Id);

				SDKManager.InvokeSDKFunction(eInvoke.OnApplySDK3PID,null,MomoClient.Instance.CurrentUser.ThirdPartyUserId);
            }
			UILoading.Close();
        }
		 
        private void OnMomoRegistrationFailed(MomoRequestResult result)
        {
            UILoading.Close();
            DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain, GUIMessages.ButtonExit);
            // The failure text is followed by the result object. Again calls OnReLogin, and Exit
            // quits the application.
            DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,GUIMessages.FailLogin + result.ResultObject, OnReLogin, ExitGame);
            foreach(var o in MainObjects)
            {
                o.SetActive(true);
            }
        }
		
		private void OnReLogin(DialogWindow.ButtonType _b)
        {
			fcOnEnable();
        }
		
        private void OnCheckRoleEnd(MomoRequestResult _result)
        {
            if (_result == null || !_result.IsSuccessful)
            {
                foreach (var o in MainObjects)
                {
                    o.SetActive(true);
                }
                DialogWindow.SShowSimpleRequestResult(_result);
                return;
            }
            // The role check result is an int: 1 means a role exists and the game starts; any
            // other value hides the main objects and shows the name input.
            int nresult = (int)_result.ResultObject;
            if (nresult == 1)
            {
                AlreadyLogin();
            }
            else
            {
                foreach (var o in MainObjects)
                {
                    o.SetActive(false);
                }
                inputName.gameObject.SetActive(true);
				// The SDK name prefills the input only when one was received.
				if(!string.IsNullOrEmpty(this.sdkName))
					inputName.value = sdkName;
            }
        }
		
        private void OnMomoRefreshedUser(MomoUser user)
        {
			// Hides the waiting dialog that Autologin opened before starting game preparation.
			DialogWindow.Instance.HideDiaologWindow();
            StartGamePrepartion();
        }
		
		
        private void OnMomoRefreshFailed(MomoRequestResult result)
        {
			// Each handled response type shows its own dialog and returns; any other type leaves
			// the dialog hidden and shows nothing.
			DialogWindow.Instance.HideDiaologWindow();
			
			DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain, GUIMessages.ButtonExit);
        	string _strFailMessage = string.Empty;
			string _strReturnLackMessageFormat = "{0} : {1}";


            if (result.ServerResponse == MomoServerResponseType.InternalError)
            {
				_strFailMessage = GUIMessages.FailInternalProcedures;
                // Internal errors offer only an exit button.
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_CANCEL_ONLY, _strFailMessage, ExitGame);
				return;
            }

            if (result.ServerResponse == MomoServerResponseType.ServerInternalError)
            {
                _strFailMessage = GUIMessages.FailServerInternal;
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, _strFailMessage, DialogButton1, ExitGame);
                return;

            }


            if (result.ServerResponse == MomoServerResponseType.ReturnedError)
            {
                if (!string.IsNullOrEmpty(GUIMessages.FailLogin))
                {
                    // With a non-empty login failure text, the message reads as that text, then "
                    // : ", then the server's string; otherwise the server's string is shown alone.
                    _strFailMessage = string.Format(_strReturnLackMessageFormat, GUIMessages.FailLogin, result.ResultObject as string);
                }
                else
                {
                    _strFailMessage = result.ResultObject as string;
                }


                // Button labels become return and exit here, and no handler is passed for the
                // first button.
                DialogWindow.Instance.SetButtonText(GUIMessages.ButtonReturn, GUIMessages.ButtonExit);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, _strFailMessage,null,ExitGame);
				return;
            }
            if (result.ServerResponse == MomoServerResponseType.NetworkError || result.ServerResponse == MomoServerResponseType.NoResponse )
            {
				_strFailMessage = GUIMessages.NetworkHaveNot;
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, _strFailMessage, DialogButton1, ExitGame);
				return;
            }
			
        }


        private void AlreadyLogin()
        {
            // Hides MainObjects, resets per-user game and money state, then starts game
            // preparation. On the first entry it publishes s_login and sets EnterGameCount to 1,
            // which also stops StartLogin from publishing s_resource again.
            foreach (var o in MainObjects)
            {
                o.SetActive(false);
            }
            GameSettings.NewUserLogin();
            MoneyManager.NewUserLogin();
            StartGamePrepartion();

            if(GameSettings.EnterGameCount == 0)
            {
                GameAnalytics.PublishEvent("s_login");
                GameSettings.EnterGameCount = 1;
            }
        }
        #endregion
		
		public void SwitchServer() {
			
			// Taps below tapCountRequired only count, and the tap that reaches it reveals the
			// button's children. Every later tap starts the logoff coroutine without waiting for
			// it, switches client settings and exits to login.
			if(tapCount < tapCountRequired) {
				tapCount ++;
				if(tapCount == tapCountRequired) {
					for(int i=0;i<switchServerButton.transform.childCount;++i) {
						switchServerButton.transform.GetChild(i).gameObject.SetActive(true);
					}
				}
			}
			else {
				
                StartCoroutine(MomoClient.Instance.Logoff(this));
				MomoClient.SwitchSettings();
				UIManager.SExitToLogin();
			}
		}
    }
}
