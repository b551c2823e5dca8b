using UnityEngine;

/// <summary>
/// Shares a text of the game (title and content) from the screens with a shot of the screen: its SocialAgent,
/// kept with it across scenes, hands it to the share platform's SDK.
/// </summary>
public class ScreenShotShare : MonoBehaviour
{
	private static ScreenShotShare instance;

	public static ScreenShotShare Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = new GameObject("ScreenShotShare");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<ScreenShotShare>();
				go.AddComponent<SocialAgent>();
			}
			return instance;
		}
	}

	public string LastTitle { get; private set; }
	public string LastContent { get; private set; }

	public void LocalToShare(string _content)
	{
		LocalToShare(string.Empty, _content);
	}

	public void LocalToShare(string _title, string _content)
	{
		LastTitle = _title;
		LastContent = _content;
		Debug.Log("Share: " + _title + " " + _content);
		Application.CaptureScreenshot("share.png");
		GetComponent<SocialAgent>().Share(_content);
	}

	private void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
}
