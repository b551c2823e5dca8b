/*
 * Controller for an alert dialog: the InitInfo overloads set title, message and button labels,
 * choose a one- or two-button layout and store a callback. A button click sends its
 * BZMaskUIManager code to the callback, if one is set, before the dialog destroys itself.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class BZAlertViewCtr : MonoBehaviour 
{
	public delegate void BZAlertViewDelegate(int clickIndex);

	private const int OK_BUTTON_X_IN_TWO_BUTTON_LAYOUT = 7;
	private const int CANCLE_BUTTON_X_TWO_BUTTON_LAYOUT = -8;
	
	private const int OK_BUTTON_X_IN_ONE_BUTTON_LAYOUT = 0;
	
	public TextMesh titleLabel;
	public UnityTextMesh mesLabel;
	
	public GameObject OKButton;
	public GameObject CancelButton;
	
	BZAlertViewDelegate mDelegate;
	
	void Start () 
	{
	
	}

	public void InitInfo(string title, string mes, bool okCancelLayout, BZAlertViewDelegate del)
	{
		// Uses the default yes and no labels; the caller chooses the layout.
		InitInfo(title, mes, GUIMessages.ButtonDefaultYes, GUIMessages.ButtonDefaultNo, okCancelLayout, del);
	}
	
	public void InitInfo(string title, string mes, string yes, string no, BZAlertViewDelegate del)
	{
		// Custom labels always get the two-button layout.
		InitInfo(title, mes, yes, no, true, del);
	}
	
	void InitInfo(string title, string mes, string yes, string no, bool okCancelLayout, BZAlertViewDelegate del)
	{
		this.titleLabel.text =  title;
		this.mesLabel.SetText( mes );
		
		// A null or empty label leaves the text already on the button's Info child.
		if(!string.IsNullOrEmpty(yes))
		{
			OKButton.transform.FindChild("Info").GetComponent<TextMesh>().text = yes;
		}
		if(!string.IsNullOrEmpty(no))
		{
			CancelButton.transform.FindChild("Info").GetComponent<TextMesh>().text = no;
		}
		
		// Only the OK button's x changes, with y and z kept: 7 beside a shown cancel button, or 0
		// alone with cancel hidden.
		if(okCancelLayout)
		{
			OKButton.transform.localPosition= new Vector3(OK_BUTTON_X_IN_TWO_BUTTON_LAYOUT, OKButton.transform.localPosition.y,OKButton.transform.localPosition.z);
			CancelButton.SetActive(true);
		}
		else
		{
			OKButton.transform.localPosition = new Vector3(OK_BUTTON_X_IN_ONE_BUTTON_LAYOUT, OKButton.transform.localPosition.y,OKButton.transform.localPosition.z);
			CancelButton.SetActive(false);
		}
		mDelegate = del;
	}
	
	public void OnOkBtnClicked()
	{
		// OK reports 1; with no callback the click only closes the dialog.
		if(null != mDelegate)
		mDelegate(BZMaskUIManager.OK_BUTTON_CLICKED);
		Destroy(this.gameObject);
	}
	
	public void OnCancleBtnClicked()
	{
		if(null != mDelegate) 
		mDelegate(BZMaskUIManager.CANCEL_BUTTON_CLICKED);
		Destroy(this.gameObject);
	}
}
