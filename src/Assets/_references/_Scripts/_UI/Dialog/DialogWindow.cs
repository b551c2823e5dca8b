/*
 * Shows a single modal dialog with OK and/or Cancel buttons, and gives static helpers for server
 * error messages, floating toast messages and debug logging. ShowDialog picks a layout, Show
 * activates the root and wires each button's click through Config, and every click first runs
 * HideDiaologWindow and then fires the stored callback once. Buttons without a fixed layout sit at
 * left and right anchor positions captured in Init; HideDiaologWindow returns them there. A dialog
 * with no buttons opens UILoading instead, and the stored `current` type tells HideDiaologWindow
 * to close it.
 */
using UnityEngine;
using System.Text;
using UI;
using LorvaTo.Client;
using LorvaTo.Ragerun;

public class DialogWindow : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the newest instance; the static helpers use it, and ShowMomoClientError and
	/// OnMomoClientBackAndNormalShow do not check it for null.
	/// </summary>
	public static DialogWindow Instance;

    public enum DialogType
    {
		DIALOG_WINDOW_OK_CANCEL = 0,
		DIALOG_WINDOW_OK_ONLY = 1,
		DIALOG_WINDOW_CANCEL_ONLY = 2,
		DIALOG_WINDOW_WITHOUT_BUTTONS = 3,
		NONE,
    }
    public enum ButtonType
    {
        BUTTON_OK = 0,
        BUTTON_CANCEL = 1,
    }
   
	/// <summary>
	/// Written only by the single-callback ShowDialog and read by HideDiaologWindow.
	/// </summary>
	private DialogType current = DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS;

	private Vector3 leftPoint, midPoint, rightPoint;
	public GameObject LeftPointObj, MidPointObj, RightPointObj;
	public GameObject DialogWindowRoot;
    public GameObject OkButton;
	public UILabel OkButtonLabel;
	public GameObject CancelButton;
	public UILabel CancelButtonLabel;
    public UILabel Message;

    public DialogWindowSimple simple;
	
	public string OKButtonText
	{
		get
		{
			return OkButtonLabel.text;
		}
		set
		{
			OkButtonLabel.text = value;
		}
	}
	
	public string CancelButtonText
	{
		get
		{
			return CancelButtonLabel.text;
		}
		set
		{
			CancelButtonLabel.text = value;
		}
	}
    
    public delegate void DialogWindowButtonCallBack(ButtonType btnType);
    /// <summary>
    /// Used by both buttons in single-callback mode but only by OK in two-callback mode; each
    /// invocation is followed by setting the field to null, so a handler fires for one click.
    /// </summary>
    private event DialogWindowButtonCallBack buttonCallBack;
    /// <summary>
    /// Used only by the two-callback Show, for the Cancel button.
    /// </summary>
    private event DialogWindowButtonCallBack cancelCallBack;

    /// <summary>
    /// Show overwrites the underlying field, so handlers added before a Show are lost.
    /// </summary>
    public event DialogWindowButtonCallBack DialogCallBack
    {
        add
        {
            buttonCallBack += value;
        }
        remove
        {
           buttonCallBack -= value;
        }
    }
    public event DialogWindowButtonCallBack DialogCallBack2
    {
        add
        {
            cancelCallBack += value;
        }
        remove
        {
            cancelCallBack -= value;
        }
    }

    private void Awake()
    {
		if (DialogWindow.Instance != null)
		{
			// Destroys the older instance's whole GameObject, so only the newest dialog survives.
			Destroy(DialogWindow.Instance.gameObject);
		}
		
		DialogWindow.Instance = this;

		Init ();
    }

    private void OnDestroy()
    {
        // Stops a destroyed older instance from clearing the reference to its replacement.
        if (DialogWindow.Instance == this)
            DialogWindow.Instance = null;
    }

    private void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();
    }

    private void Init()
    {
		// Captured once, so anchors moved later are not seen.
		leftPoint = LeftPointObj.transform.localPosition;
		midPoint = MidPointObj.transform.localPosition;
		rightPoint = RightPointObj.transform.localPosition;
    }
    
    /// <summary>
    /// Finds the button's role from the part of its GameObject name after the last underscore.
    /// </summary>
    private void Config(GameObject button)
    {
        UIButton ui = button.GetComponent<UIButton>();
        string name = ui.gameObject.name;
        string[] strArr = name.Split(new char[]{'_'});
        // For "Btn_OK" the split gives ["Btn","OK"] and uses "OK"; for "Btn_CANCEL_" the last
        // piece is empty, so "CANCEL" is used. Any other suffix makes the click only hide the
        // window.
        name = !string.IsNullOrEmpty(strArr[strArr.Length - 1]) ? strArr[strArr.Length - 1] : strArr[strArr.Length - 2];
        EventDelegate.Set(ui.onClick, () =>
        {
            // Runs before the callback, so the callback sees the window closed and default button
            // texts restored.
            HideDiaologWindow();
            if (name.Equals("OK")) 
            {
                if (buttonCallBack != null)
                {
                    buttonCallBack(ButtonType.BUTTON_OK);
                    buttonCallBack = null;
                }
            }
            else if (name.Equals("CANCEL")) 
            {
                if (buttonCallBack != null)
                {
                    buttonCallBack(ButtonType.BUTTON_CANCEL);
                    buttonCallBack = null;
                }
            }
        });
    }
    
    private void Config(GameObject _btn1, GameObject _btn2)
    {
        // Always lays out OkButton and CancelButton, whatever buttons are passed in.
        SetButtonToPoint(OkButton, leftPoint, null);
        SetButtonToPoint(CancelButton, rightPoint, null);
        UIButton btn1 = _btn1.GetComponent<UIButton>();
        UIButton btn2 = _btn2.GetComponent<UIButton>();
        EventDelegate.Set(btn1.onClick, () => 
        {
            HideDiaologWindow();
            if (buttonCallBack != null)
            {
                buttonCallBack(ButtonType.BUTTON_OK);
                buttonCallBack = null;
            }
        });
        EventDelegate.Set(btn2.onClick, () =>
        {
            HideDiaologWindow();
            if (cancelCallBack != null)
            {
                cancelCallBack(ButtonType.BUTTON_CANCEL);
                cancelCallBack = null;
            }
        });
    }

    #region set state of buttons
	void SetButtonToPoint(GameObject targetButton, Vector3 point, GameObject btnToDisable)
    {
        if (btnToDisable)
            SetUIElementState(btnToDisable, false);
		targetButton.transform.localPosition = point;
    }

    void SetUIElementState(GameObject ele, bool showOrHide)
    {
		ele.SetActive (showOrHide);
    }
	#endregion
	
	/// <summary>
	/// Single-callback display: targetButton moves to point and btnToDisable is hidden; a null
	/// targetButton wires both buttons.
	/// </summary>
	void Show(GameObject targetButton, Vector3 point, GameObject btnToDisable, string msg, DialogWindowButtonCallBack callBackFunc ) {
        SetUIElementState(DialogWindowRoot, true);
		ResetDialogWindow ();
        // The two-button case is not repositioned here and relies on HideDiaologWindow having left
        // the buttons at left and right.
        if (targetButton)
            SetButtonToPoint(targetButton, point, btnToDisable);
        Message.text = msg;
        if (targetButton)
            Config(targetButton);
        else
        {
            Config(OkButton);
            Config(CancelButton);
        }
        // Assigned after Config; the click handlers read the field when clicked, so this order
        // still works.
        if (callBackFunc != null) buttonCallBack = callBackFunc;
        else
            buttonCallBack = null;
	}

    void Show(Vector3 point, string msg, DialogWindowButtonCallBack callBackFunc1, DialogWindowButtonCallBack callBackFunc2)
    {
        SetUIElementState(DialogWindowRoot, true);
        ResetDialogWindow();
        Message.text = msg;
        if (callBackFunc1 != null) buttonCallBack = callBackFunc1;
        else
            buttonCallBack = null;
        if (callBackFunc2 != null) cancelCallBack = callBackFunc2;
        else
            cancelCallBack = null;
        Config(OkButton, CancelButton);
    }

	void ResetDialogWindow()
    {
        SetUIElementState(OkButton, true);
        SetUIElementState(CancelButton, true);
    }

	void SetText(UILabel uil, string msg)
	{
		uil.text = msg;
	}

    #region DIALOG_ONLY
    public void NoticeClose()
    {
        if (NoticeVC.Instance == null)
        {
            return;
        }
        NoticeVC.Instance.CloseNoticeWindow();
    }
    #endregion

    public void HideDiaologWindow()
	{
        SetButtonToPoint(OkButton, leftPoint, null);
        SetButtonToPoint(CancelButton, rightPoint, null);
        SetUIElementState(OkButton, true);
        SetUIElementState(CancelButton, true);
        SetText(Message, string.Empty);
        SetUIElementState(DialogWindowRoot, false);
        // Button texts set with SetButtonText last for one dialog only.
        SetButtonText(GUIMessages.ButtonDefaultYes, GUIMessages.ButtonDefaultNo);
        // Only a button-less dialog used UILoading, so only that type closes it.
        if (current == DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS)
            UILoading.Close ();
	}

    public void SetButtonText(string okButtonText, string cancelButtonText)
    {
        OKButtonText = okButtonText;
        CancelButtonText = cancelButtonText;
    }

    /// <summary>
    /// For example, DIALOG_WINDOW_CANCEL_ONLY centres CancelButton at midPoint, hides OkButton, and
    /// reports BUTTON_CANCEL to callbackfunc. NONE matches no case and does nothing.
    /// </summary>
    public void ShowDialog(DialogType dt, string msg, DialogWindowButtonCallBack callbackfunc = null)
    {
		current = dt;
		switch (current)
		{
        case DialogType.DIALOG_WINDOW_OK_CANCEL:
            Show (null, Vector3.zero, null, msg, callbackfunc);
			break;
        case DialogType.DIALOG_WINDOW_OK_ONLY:
            Show (OkButton, midPoint, CancelButton, msg, callbackfunc);
			break;
        case DialogType.DIALOG_WINDOW_CANCEL_ONLY:
            Show (CancelButton, midPoint, OkButton, msg, callbackfunc);
			break;
        case DialogType.DIALOG_WINDOW_WITHOUT_BUTTONS:
            // No root is shown and callbackfunc is not stored; the message stays up until
            // HideDiaologWindow runs with current still set to this type.
            UILoading.Open(UILoading.eLoadType.Message, msg);
                break;
		}
    }

    public void ShowDialog(DialogType dt, string msg, DialogWindowButtonCallBack callbackfunc1, DialogWindowButtonCallBack callbackfunc2)
    {
        // Other types are ignored, and `current` is not updated.
        if (dt == DialogType.DIALOG_WINDOW_OK_CANCEL)
            Show(Vector3.zero, msg, callbackfunc1, callbackfunc2);
    }

    /// <summary>
    /// Turns the server response type into a message and shows it in an OK-only dialog.
    /// </summary>
    public static void ShowMomoClientError(string message, MomoRequestResult result, DialogWindowButtonCallBack callback)
    {
        string resultString = string.Empty;
        string format = "{0} : {1}";
        if (result.ServerResponse == MomoServerResponseType.InternalError)
        {
            resultString = GUIMessages.FailInternalProcedures;
        }
        else if (result.ServerResponse == MomoServerResponseType.ServerInternalError)
        {
            resultString = GUIMessages.FailServerInternal;
        }
        else if (result.ServerResponse == MomoServerResponseType.ReturnedError)
        {
            if (!string.IsNullOrEmpty(message))
                resultString = string.Format(format, message, result.ResultObject as string);
            else
                resultString = result.ResultObject as string;
        }
        else if (result.ServerResponse == MomoServerResponseType.NetworkError || result.ServerResponse == MomoServerResponseType.NoResponse)
        {
            resultString = GUIMessages.NetworkHaveNot;
        }
        // Response types not handled above show an empty message.
        Instance.ShowDialog(DialogType.DIALOG_WINDOW_OK_ONLY, resultString, callback);
    }

    public static void SShowSimpleRequestResult(MomoRequestResult result)
    {
        if (result == null)
            return;
        // Shown in override mode, so it replaces an earlier override toast that is still moving.
        if (result.ResultObject != null)
            SShowSimpleDialog(result.ResultObject.ToString(), true);
    }

    public static void SShowSimpleDialog(string _mess)
    {
        SShowSimpleDialog(_mess, false);
    }

    public static void SShowSimpleDialog(string _mess, bool shouldOverride)
    {
        if (Instance == null)
            return;
        Instance.simple.StartWork(_mess, shouldOverride);
    }

    public static void OnMomoClientBackAndNormalShow(MomoRequestResult _result)
    {
        Instance.HideDiaologWindow();
        // A null result hides the dialog and shows nothing else.
        if (_result == null || (!_result.IsSuccessful))
            SShowSimpleRequestResult(_result);
        else
            SShowSimpleDialog(GUIMessages.DialogOpreatSuccess);
    }

    /// <summary>
    /// One buffer is shared by the three log methods and cleared at the start of each call.
    /// </summary>
    private static StringBuilder sb = new StringBuilder();

    public static void ShowLog(params object[] _os)
    {
        if (Debug.isDebugBuild)
        {
            sb.Length = 0;
            // Arguments are joined with no separator: ("hp ", 5) logs "hp 5".
            for (int i = 0; i < _os.Length; i++)
                sb.Append(_os[i]);
            Debug.Log(sb.ToString());
        }
    }
    public static void ShowLogWarning(params object[] _os)
    {
        if (Debug.isDebugBuild)
        {
            sb.Length = 0;
            for (int i = 0; i < _os.Length; i++)
                sb.Append(_os[i]);
            Debug.LogWarning(sb.ToString());
        }
    }
    public static void ShowLogError(params object[] _os)
    {
        if (Debug.isDebugBuild)
        {
            sb.Length = 0;
            for (int i = 0; i < _os.Length; i++)
                sb.Append(_os[i]);
            Debug.LogError(sb.ToString());
        }
    }
}
