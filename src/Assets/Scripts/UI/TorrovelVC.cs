/*
 * Account login screen whose label text depends on TempUserInput.IsTorrovelLogin. The login button
 * requires both a username and a password, shows a waiting dialog and starts the MomoClient.Login
 * coroutine. On failure a two-button dialog either retries with the current input or quits the
 * application. On success it hides the dialog, publishes an analytics event for that login type
 * only, resets game and money state for the new user and starts game preparation.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using UI;

public class TorrovelVC : UIViewController {
	
	public UILabel UsernameLabel;
	public UIInput Username;
	public UIInput Password;

	void Start () {
		if (TempUserInput.IsTorrovelLogin)
		{
			UsernameLabel.text = GUIMessages.DialogNeedInputTorrovelAccount;
		}
		else
		{
			UsernameLabel.text = GUIMessages.DialogNeedInputAccount;
		}
	}

	public void OnCloseBtnClicked()
	{
		UIManager.SPopViewController ();
	}

	public void OnLoginBtnClicked()
	{
		string username = Username.value;
		string password = Password.value;
		if (string.IsNullOrEmpty (username))
		{
			DialogWindow.Instance.ShowDialog (DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, GUIMessages.DialogNeedInputUsername, null);
			return;
		}
		
		if (string.IsNullOrEmpty (password))
		{
			DialogWindow.Instance.ShowDialog (DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, GUIMessages.DialogNeedInputPassword, null);
			return;
		}
		
		
		DialogWindow.Instance.ShowDialog (DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, GUIMessages.WaitingLogIn, null);
		StartCoroutine (MomoClient.Instance.Login (this, (int)GameSettings.LoginType, string.Empty, string.Empty, username, password));
	}
	
	private void fcError()
	{
		// The button texts are set before ShowDialog so the dialog opens with retry and exit
		// labels.
		DialogWindow.Instance.SetButtonText (GUIMessages.ButtonAgain, GUIMessages.ButtonExit);
		DialogWindow.Instance.ShowDialog (DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.FailLogin, new DialogWindow.DialogWindowButtonCallBack (DialogButton1), new DialogWindow.DialogWindowButtonCallBack (ExitGame));
	}
	
	protected override void DialogButton1 (DialogWindow.ButtonType buttonType)
	{
		// Retrying re-reads both input fields, so any edits made since the failure are used.
		OnLoginBtnClicked ();
	}
	
	protected override void ExitGame (DialogWindow.ButtonType buttonType)
	{
		Application.Quit ();
	}
        
	void OnMomoLoggedIn()
	{
		DialogWindow.Instance.HideDiaologWindow ();
		if (TempUserInput.IsTorrovelLogin)
		{
			GameAnalytics.PublishEvent("login_torrovel");
		}
		GameSettings.NewUserLogin ();
		MoneyManager.NewUserLogin();
		StartGamePrepartion ();
	}

	void OnMomoLoginFailed(MomoRequestResult result)
	{
		DialogWindow.Instance.HideDiaologWindow ();
		fcError();
	}
}
