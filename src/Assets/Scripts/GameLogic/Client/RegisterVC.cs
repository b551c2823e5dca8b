/*
 * Runs the registration screen: Start hooks up the register, close and play buttons and refills
 * the name field from TempUserInput. Register checks the form and shows a waiting dialog. Play
 * starts MomoClient's quick-start registration coroutine with this controller. The result handlers
 * at the end hide the waiting dialog, then either go on to game preparation or open the retry
 * dialog built by fcError.
 */
using UnityEngine;

using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server;

public class RegisterVC : UI.UIViewController
{
	
	public GameObject RegisterBtn;
	public GameObject CloseBtn;
	public GameObject PlayBtn;
	
	public UIInput Username;
	public UIInput Password;
	public UIInput Name;

	// Use this for initialization
	void Start ()
	{
		// Handlers are added once, when Unity calls Start.
		UIEventListener.Get(RegisterBtn).onClick += OnRegisterBtnClicked;
		UIEventListener.Get(CloseBtn).onClick += OnCloseBtnClicked;
		UIEventListener.Get(PlayBtn).onClick += OnPlayBtnClicked;
		
		// StartVC stores the name typed at quick start here, so it reappears on this screen.
		if(!string.IsNullOrEmpty(TempUserInput.PlayerNameInput)){
			Name.value = TempUserInput.PlayerNameInput;
		}
	}
	
	void OnRegisterBtnClicked(GameObject obj)
	{
		string username = Username.value;
		string password = Password.value;
		string displayName = Name.value;
		
		//检查初始名称长度。
		int canUseBytesLenth = 0;
		int index = 0;
		// Characters with a code above 400 count as 2 and the rest as 1, and the loop runs while
		// the count is at most 14. With 20 ASCII letters it stops at index 15 with a count of 15,
		// so 15 letters are kept.
		for(; index < displayName.Length &&  canUseBytesLenth <= 14; index++){
			
			if(displayName[index] > 400){
				// A wide character met at a count of exactly 13 ends the loop, and that character
				// is dropped.
				if(canUseBytesLenth == 13){
					break;
				}
				canUseBytesLenth = canUseBytesLenth + 2;
			}else{
				canUseBytesLenth ++;
			}
		}
		// An empty name leaves index at 0, so the result is empty and the check below rejects it.
		displayName = displayName.Substring(0,index);
		//检查完成。
		
		if(string.IsNullOrEmpty(displayName))
		{
			DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputName, true);
			return;
		}
		
		if(string.IsNullOrEmpty(username))
		{
			DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputUsername, true);
			return;
		}
		
		if(string.IsNullOrEmpty(password))
		{
			DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputPassword, true);
			return;
		}

		DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, GUIMessages.WaitingRegiste);
	}

	void OnPlayBtnClicked(GameObject obj)
	{
		string displayName = Name.value;
		
		if(string.IsNullOrEmpty(displayName))
		{
			DialogWindow.SShowSimpleDialog(GUIMessages.DialogNeedInputName, true);
			return;
		}
		
		DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS, GUIMessages.WaitingRegiste);
		
		StartCoroutine(MomoClient.Instance.QuickStartRegister(this, displayName));
	}
	

	void OnCloseBtnClicked(GameObject obj)
	{
		UI.UIManager.SPopViewController();
	}
	

	
	
	/// <summary>
	/// Shows a two-button dialog with "again" and "close" labels, wired to the DialogButton1 and
	/// ExitGame overrides below.
	/// </summary>
	private void fcError()
	{
		DialogWindow.Instance.SetButtonText(GUIMessages.ButtonAgain,GUIMessages.ButtonClose);
		DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, GUIMessages.FailRegiste, DialogButton1, ExitGame);
	}

	protected override void DialogButton1 (DialogWindow.ButtonType buttonType)
	{
  	}
	
	
	protected override void ExitGame (DialogWindow.ButtonType buttonType)
	{
	}
	

	void  OnMomoRegistered(){
		DialogWindow.Instance.HideDiaologWindow();
		StartGamePrepartion();
	}
	
	void  OnMomoRegistrationFailed( MomoRequestResult result){
		
		DialogWindow.Instance.HideDiaologWindow();
		fcError();
	}
	
	
	void OnMomoQuickStartRegisterd()
	{
		DialogWindow.Instance.HideDiaologWindow();
		StartGamePrepartion();
	}
	
	void OnMomoQuickStartRegistrationFailed( MomoRequestResult result)
	{
		DialogWindow.Instance.HideDiaologWindow();
		fcError();
	}
	
	
}
