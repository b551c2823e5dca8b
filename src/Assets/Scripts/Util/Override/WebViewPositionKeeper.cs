/*
 * Fits a UniWebView between four marker objects. Start projects each marker to screen space with
 * the main camera and turns the results into edge insets. It then sets the URL, the insets, the
 * back-button setting and the spinner text. Loading and showing are separate calls.
 */
using UnityEngine;

public class WebViewPositionKeeper : MonoBehaviour
{
	public string URL;

	public GameObject NoticeWindow;

	float inssetsLeft;
	float inssetsRight;
	float inssetsBottom;
	float inssetsTop;
	public GameObject PaddingLeft;
	public GameObject PaddingRight;
	public GameObject PaddingTop;
	public GameObject PaddingBottom;

	void Start()
	{
		inssetsLeft = CalPadding(PaddingLeft).x;
		// Screen y grows upward, so the top inset is measured from the top edge. For example,
		// height 1080 with a marker at y 980 gives 100.
		inssetsTop = (Screen.height - CalPadding(PaddingTop).y);
		inssetsRight = (Screen.width - CalPadding(PaddingRight).x);
		inssetsBottom = CalPadding(PaddingBottom).y;

		_webView = GetComponent<UniWebView>();
		ConfigWebViewBehaviour();

	}

	UniWebView _webView;

	Vector3 CalPadding(GameObject go)
	{
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}

	void ConfigWebViewBehaviour()
	{
		_webView.url = URL;

		// Arguments are passed in the order top, left, bottom, right. Fractions are truncated.
		_webView.insets = new UniWebViewEdgeInsets(
			(int)inssetsTop,
			(int)inssetsLeft,
			(int)inssetsBottom,
			(int)inssetsRight);

		_webView.backButtonEnable = false;
		_webView.SetSpinnerLabelText(LorvaTo.Ragerun.GUIMessages.WaitingLoading);
	}

	void WebViewLoad()
	{
		_webView.Load();
	}

	void ShowWebView()
	{
		_webView.Show();
	}

	void ToggleNoticeWindow(bool flag)
	{
		// The notice window is destroyed and the web view reference is dropped.
		Destroy(NoticeWindow);
		_webView = null;
	}


}
