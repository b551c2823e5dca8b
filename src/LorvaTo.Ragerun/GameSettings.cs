/*
 * Holds game-wide settings as static members. Sound, music, animation and help switches and the
 * enter-game counter are read and written directly through PlayerPrefs, and each falls back to a
 * default when its key is missing. Plain static fields hold versions, the resource server, Umeng
 * values and login state. The toggles flip the stored value and return the new one.
 */
using LorvaTo.Client;
using UnityEngine;

namespace LorvaTo.Ragerun
{
	/// <summary>
	/// 游戏设置：开关保存在PlayerPrefs中，版本和资源地址由服务器的版本查询写入。
	/// </summary>
	public static class GameSettings
	{
		private const string AudioKey = "GameSettings.Audio";
		private const string MusicKey = "GameSettings.Music";
		private const string AnimationKey = "GameSettings.Animation";
		private const string FirstGameHelpKey = "GameSettings.FirstGameHelp";
		private const string EnterGameCountKey = "GameSettings.EnterGameCount";

		/// <summary>
		/// GetMaxPlayers and GetMinPlayers return these constants.
		/// </summary>
		public const int MaxPlayers = 4;
		public const int MinPlayers = 2;

		public static bool isLogouting = false;

		public static string versionText = string.Empty;

		public static string ResourceVersion = "1.0.0";

		/// <summary>下载的资源版本不低于此版本时，优先于包内资源使用。</summary>
		public static System.Version Version2 = new System.Version("1.1.10.1");

		public static string ResServer = string.Empty;

		/// <summary>资源更新的地址：版本查询写入的资源服务器。</summary>
		public static string AssetBundleServerUrl
		{
			// The property and the ResServer field share one value, so setting either one changes
			// both.
			get { return ResServer; }
			set { ResServer = value; }
		}

		public static string UmengAppKey = string.Empty;

		public static string UmengChannelId = "default";

		public static int FirstRank = 1;

		public static MomoUserLoginType LoginType = MomoUserLoginType.guest;

		public static int LogoutType = 0;

		public static int GetMaxPlayers()
		{
			return MaxPlayers;
		}

		public static int GetMinPlayers()
		{
			return MinPlayers;
		}

		public static bool IsAudioOn
		{
			// A missing key reads as 1, so audio starts on. Any stored value other than 1 counts
			// as off.
			get { return PlayerPrefs.GetInt(AudioKey, 1) == 1; }
			set { PlayerPrefs.SetInt(AudioKey, value ? 1 : 0); }
		}

		public static bool IsMusicOn
		{
			get { return PlayerPrefs.GetInt(MusicKey, 1) == 1; }
			set { PlayerPrefs.SetInt(MusicKey, value ? 1 : 0); }
		}

		public static bool IsAnimationOn
		{
			get { return PlayerPrefs.GetInt(AnimationKey, 1) == 1; }
			set { PlayerPrefs.SetInt(AnimationKey, value ? 1 : 0); }
		}

		public static int EnterGameCount
		{
			get { return PlayerPrefs.GetInt(EnterGameCountKey, 0); }
			set { PlayerPrefs.SetInt(EnterGameCountKey, value); }
		}

		public static bool ToggleAudioSwitch()
		{
			IsAudioOn = !IsAudioOn;
			return IsAudioOn;
		}

		public static bool ToggleMusicSwitch()
		{
			IsMusicOn = !IsMusicOn;
			// After the flag flips, each MusicSwitch found is told to switch. FindObjectsOfType
			// returns only active objects, so inactive switches are skipped.
			foreach (MusicSwitch music in Object.FindObjectsOfType<MusicSwitch>()) music.Switch();
			return IsMusicOn;
		}

		public static bool IsFirstGameHelpOn()
		{
			// The help flag defaults to on. SetFirstGameHelpOff turns it off, and NewUserLogin
			// turns it back on.
			return PlayerPrefs.GetInt(FirstGameHelpKey, 1) == 1;
		}

		public static void SetFirstGameHelpOff()
		{
			PlayerPrefs.SetInt(FirstGameHelpKey, 0);
		}

		/// <summary>
		/// 新用户登录：重置与用户相关的设置。
		/// </summary>
		public static void NewUserLogin()
		{
			// Resets the counter to 0 and turns the first-game help back on for the new user.
			EnterGameCount = 0;
			PlayerPrefs.SetInt(FirstGameHelpKey, 1);
		}
	}
}
