/*
 * Sets up the share library and shares a message with an image to several social platforms, both
 * only on Android. Start calls Initialize while the static flag is false. Initialize sets the app
 * keys and sets the flag, so later instances skip setup. On other platforms the flag stays false
 * and each Start checks again.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class SocialAgent : MonoBehaviour
{

    static bool initialized = false;
    // Use this for initialization
    void Start()
    {
        if(!initialized)
        {
            Initialize();
        }
    }

    static void Initialize()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Social.SetAppKey(GameSettings.UmengAppKey);
            Social.SetWechatAppId("YOUR_WECHAT_APP_ID");
            Social.SetQQAppIdAndAppKey("YOUR_QQ_APP_ID", "YOUR_QQ_APP_KEY");
            
            initialized = true;
        }
    }


    public void Share()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
        }
    }
    public void Share(string message)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Shares to five platforms at once, with the image read from share.png in
            // Application.persistentDataPath.
            SocialPlatform[] platforms = { SocialPlatform.WEIXIN, SocialPlatform.WEIXIN_CIRCLE, SocialPlatform.SINA, SocialPlatform.QQ, SocialPlatform.QZONE };
			Social.SetTargetUrl("http://downloads.example/ragerun/download.html");

            Social.ShareDelegate handler = (SocialPlatform platform, int stCode, string errorMsg) =>
            {

                // Status 200 counts as success; any other code logs the error message.
                if (stCode == 200)
                {
                    Debug.Log("分享成功");
                }
                else
                {
                    Debug.Log("分享失败" + errorMsg);
                }
            };
            Social.OpenShareWithImagePath(platforms, message, Application.persistentDataPath + "/share.png", handler);

        }
    }
}
