// Stand-in for UniWebView (a native in-game web page view): keeps the url and insets and records whether it is
// loaded and shown. No page is fetched or shown.
using UnityEngine;

public struct UniWebViewEdgeInsets
{
	public int top, left, bottom, right;
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) { top = aTop; left = aLeft; bottom = aBottom; right = aRight; }
}

public static class UniWebViewHelper
{
	public static int screenWidth { get { return Screen.width; } }
	public static int screenHeight { get { return Screen.height; } }
}

public class UniWebView : MonoBehaviour
{
	public string url;
	public UniWebViewEdgeInsets insets;
	public bool backButtonEnable = true;
	public string spinnerLabelText;
	public bool IsLoaded { get; private set; }
	public bool IsShown { get; private set; }

	public void Load() { IsLoaded = !string.IsNullOrEmpty(url); }
	public void Load(string aUrl) { url = aUrl; Load(); }
	public void Stop() { }
	public void Show() { IsShown = true; }
	public void Hide() { IsShown = false; }
	public void CleanCache() { }
	public void SetSpinnerLabelText(string text) { spinnerLabelText = text; }
}
