/*
 * Holds the PlayerPrefs key names under which the RageRun request channel stores its server, login
 * and item database state. Also holds the server id used when none is chosen.
 */
namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 请求通道保存在偏好中的键名。
    /// </summary>
    public static class PlayerPrefTokens
    {
        public const string ServerAddress = "RageRun.ServerAddress";
        public const string AccessToken = "RageRun.AccessToken";
        public const string UserId = "RageRun.UserId";
        public const string UserName = "RageRun.UserName";
        public const string ServerID = "RageRun.ServerID";
        public const string ItemDBVersion = "RageRun.ItemDBVersion";
    }

    /// <summary>
    /// 请求通道的常量。
    /// </summary>
    public static class ChannelConstants
    {
        public const string DefaultServerId = "1";
    }
}
