/*
 * Login screen controller: Start hooks the login and close buttons, and a login click checks that
 * a username was typed, shows a button-less waiting dialog and starts the MomoClient.Login
 * coroutine with this controller as its first argument. OnMomoLoggedIn and OnMomoLoginFailed each
 * hide that waiting dialog. On success the per-user settings are reset and game preparation
 * starts; on failure an OK-only error dialog is shown.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using UI;

public class LoginVC : UIViewController {
	
	public GameObject LoginBtn;
	public GameObject CloseBtn;
	public GameObject WelnodorUserLoginBtn;
	public UIInput Username;
	public UIInput Password;

	public static LoginVC Instance;

	void Start () {

        // Only the first instance to start becomes Instance; a later one leaves the existing
        // reference in place.
        if (Instance == null)
            Instance = this;

		UIEventListener.Get (LoginBtn).onClick += OnLoginBtnClicked;
		UIEventListener.Get (CloseBtn).onClick += OnCloseBtnClicked;
	}

	private void OnCloseBtnClicked(GameObject obj)
	{
		UIManager.SPopViewController ();
	}

	private void OnLoginBtnClicked(GameObject obj)
	{
		string username = Username.value;
		string password = Password.value;
		// Only the username is checked here, so an empty password still reaches the login request.
		if (string.IsNullOrEmpty (username))
		{
			DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputUsername , true);
			return;
		}
		
		
		DialogWindow.Instance.ShowDialog (DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, GUIMessages.WaitingLogIn, null);
		StartCoroutine (MomoClient.Instance.Login (this, (int)GameSettings.LoginType, string.Empty, string.Empty, username, password));
	}

	public void OnMomoLoggedIn (MomoUser user)
	{
		Debug.Log ("OnMomoLoggedIn: ");
		GameSettings.NewUserLogin ();
		DialogWindow.Instance.HideDiaologWindow ();
		StartGamePrepartion();
	}

	public void OnMomoLoginFailed (MomoRequestResult result)
	{
		Debug.Log ("OnMomoLoginFailed: " + result.ServerResponse);
		DialogWindow.Instance.HideDiaologWindow ();
		DialogWindow.Instance.ShowDialog (DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, GUIMessages.FailLogin, null);
	}

	public void OnUserIsLogining()
	{
		DialogWindow.Instance.ShowDialog (DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, GUIMessages.WaitingLogIn, null);
	}
}
