/*
 * Shows a notice web page in a UniWebView component, placed inside the screen area marked by four
 * padding objects. fcStart loads client settings once and renames the object to "NoticeVC".
 * StartWhenAllReady restores the name, then either disables the web view on special screens or
 * configures and shows it. CloseNoticeWindow stops the view, pops the controller and fires onEnd
 * once. A notice version stored in PlayerPrefs, compared with the server's, drives HasNewNotice.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using UI;
public class NoticeVC : UIViewController
{

    public static UICallBack onEnd = null;

    public static NoticeVC Instance;
	public static bool NoticeClose;

    private static Camera UniWebRenderCamera;

    public GameObject PaddingLeft;
    public GameObject PaddingRight;
    public GameObject PaddingTop;
    public GameObject PaddingBottom;
    public string URL;

	public GameObject Noob;
	public GameObject Notice;

    private UniWebView _webView;

	private static MomoClientSettings address;

	private static int LastLoadedTime
	{
		get { return PlayerPrefs.GetInt ("__Notice_LastLoad", 0); }
		set
		{
			PlayerPrefs.SetInt ("__Notice_LastLoad", value);
			PlayerPrefs.Save ();
		}
	}

	private string currentName = string.Empty;

	protected override void fcStart()
	{
		if (address == null)
			address = MomoClientSettingsLoader.Load();
		Instance = this;
		NoticeClose = false;

		// The original name is kept so StartWhenAllReady can put it back; the object is called
		// "NoticeVC" only in between.
		currentName = pGameObject.name;
		pGameObject.name = "NoticeVC";
	}

	protected override void fcOnDestroy()
	{
		Instance = null;
		if (_webView != null)
		{
			_webView.Stop ();
			_webView.Hide ();
		}
		base.fcOnDestroy();

	}

	protected override void StartWhenAllReady()
	{
		pGameObject.name = currentName;
	
		_webView = this.GetComponent<UniWebView>();
		if (UIUtilities.IsSpecialScreen)
		{
			_webView.enabled = false;
		} else
		{
			_webView.CleanCache();
			ConfigWebViewBehaviour();
			_webView.Show();
		}
	}

    private Vector3 CalPadding(GameObject go)
    {
		return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    private void ConfigWebViewBehaviour()
    {
		// A fixed default root, replaced below when the server's version data carries a non-empty
		// notice address.
		string root = "http://203.0.113.10/client/Web/";
		if (!string.IsNullOrEmpty (MomoClient.Instance.CurrentVersions.NoticeAddress))
		{
			root = MomoClient.Instance.CurrentVersions.NoticeAddress;
		}
        // Debug builds load the page under /d and other builds under /a, so a root R gives
        // R/a/notice.html in a release build.
        string str = "{0}/a/notice.html";
        if (Debug.isDebugBuild)
            str = "{0}/d/notice.html";

        _webView.url = string.Format(str, root);
        // Screen y grows upward, so the top inset is the distance from the top edge: with a height
        // of 1080 and the top marker at y 980, top is 100. The right inset is measured the same
        // way from the right edge.
        var top = (int)(Screen.height - CallingPadding(PaddingTop.transform.position).y);
        var left = (int)(CallingPadding(PaddingLeft.transform.position).x);
        var bottom = (int)(CallingPadding(PaddingBottom.transform.position).y);
        var right = (int)(Screen.width- CallingPadding(PaddingRight.transform.position).x);

        _webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
        _webView.backButtonEnable = false;
        _webView.SetSpinnerLabelText(GUIMessages.WaitingLoading);
        _webView.CleanCache();
        _webView.Load();
    }

    private void WebViewLoad()
    {
        _webView.Load();
    }

    private void fcOpenGame()
    {
		NoticeClose = true;
		SaveCurrentNoticeVersion();
    }

    public void CloseNoticeWindow()
    {
        if (_webView != null)
        {
            _webView.Stop();
            _webView.Hide();
        }

        UIManager.SPopViewController();
        if (onEnd != null)
            onEnd.Invoke(null);
        onEnd = null;
    }

    public static bool HasNewNotice
    {
        get
        {
            // True only when the server's notice version is above the stored one, which defaults
            // to 0, so any positive server version counts as new on first run.
            return MomoClient.Instance.CurrentVersions.Notice > GetLastNoticeVersion();
        }
    }

    public static int GetLastNoticeVersion()
    {
        return PlayerPrefs.GetInt("ragerun_notice_ver", 0);
    }

    private static void SaveCurrentNoticeVersion()
    {
        PlayerPrefs.SetInt("ragerun_notice_ver", MomoClient.Instance.CurrentVersions.Notice);
    }

    private static Vector3 CallingPadding(Vector3 pos)
    {
        if (UniWebRenderCamera == null)
            UniWebRenderCamera = GameObject.Find("UICamera").camera;
        return UniWebRenderCamera.WorldToScreenPoint(pos);
    }

    private static int RetinaX_InssetPoint(int piexl)
    {
        // Scales a pixel count by the web view's width over Unity's: with 375 and 750, 100 pixels
        // give 50. Multiplying before dividing keeps integer precision.
        return UniWebViewHelper.screenWidth * piexl / Screen.width;
    }

    private static int RetinaY_InsetPoint(int piexl)
    {
        return UniWebViewHelper.screenHeight * piexl / Screen.height;
    }
}
