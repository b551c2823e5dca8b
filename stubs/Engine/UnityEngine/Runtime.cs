// Stand-in for Unity's runtime services: Time on a fixed step per frame, Application (LoadLevel through the
// scene builders the start registers), Debug to the console, PlayerPrefs kept in a file, Resources.Load of the
// data shipped under the game's Resources folders, Screen, Input and SystemInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		/// <summary>
		/// Unity restarts timeSinceLevelLoad on each level load; here it is the same as time.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedTime { get { return time; } }
		/// <summary>
		/// Setting fixedDeltaTime does nothing here, and it always reads the host's frame time,
		/// whereas Unity lets the game change it.
		/// </summary>
		public static float fixedDeltaTime { get { return Host.FrameTime; } set { } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float maximumDeltaTime { get; set; } = 0.333f;
		public static int frameCount { get { return Host.FrameCount; } }
		public static int captureFramerate { get; set; }
		internal static void Advance(float step)
		{
			unscaledDeltaTime = step; unscaledTime += step; realtimeSinceStartup += step;
			// maximumDeltaTime is not applied, and realtimeSinceStartup advances by the step
			// rather than by the wall clock, unlike Unity.
			deltaTime = step * timeScale; time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f; timeScale = 1f; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static partial class Application
	{
		static string persistentPath;
		/// <summary>Where PlayerPrefs and downloaded files live: the setting RAGERUN_DATA, else a folder under the temp folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null)
				{
					persistentPath = Environment.GetEnvironmentVariable("RAGERUN_DATA");
					if (string.IsNullOrEmpty(persistentPath)) persistentPath = Path.Combine(Path.GetTempPath(), "RageRun");
				}
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set { persistentPath = value; PlayerPrefs.Reload(); }
		}
		public static string temporaryCachePath { get { return persistentDataPath; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isLoadingLevel { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";
		public static string bundleIdentifier { get; set; } = "com.lorvato.ragerun";
		public static string unityVersion { get { return "4.6.0"; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return Host.LoadedScene; } }
		public static int loadedLevel { get { return Host.SceneOrder.IndexOf(Host.LoadedScene); } }
		public static int levelCount { get { return Host.SceneOrder.Count; } }
		public static bool QuitRequested { get; private set; }

		public static void LoadLevel(string name) { Host.RequestLoad(name); }
		public static void LoadLevel(int index) { LoadLevel(Host.SceneOrder[index]); }
		/// <summary>
		/// The load is only requested of the host, and the returned operation reports done at once.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation { isDone = true }; }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Host.SceneOrder[index]); }
		public static void LoadLevelAdditive(string name) { Host.LoadAdditive(name); }
		/// <summary>
		/// Quit does not end the process here: it sets QuitRequested and saves PlayerPrefs, while
		/// Unity closes the player.
		/// </summary>
		public static void Quit() { QuitRequested = true; PlayerPrefs.Save(); Debug.Log("Application.Quit"); }
		/// <summary>
		/// OpenURL and CaptureScreenshot only log the request, and nothing is opened or captured,
		/// unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
		public static void CaptureScreenshot(string file) { Debug.Log("Application.CaptureScreenshot " + file); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static partial class Debug
	{
		public static bool isDebugBuild = true;
		/// <summary>Every line logged since the start, for the console and for tests to read.</summary>
		public static readonly List<string> Lines = new List<string>();
		public static bool Quiet;
		static void Write(string kind, object message)
		{
			var line = kind + (message == null ? "Null" : message.ToString());
			// Past 5000 lines the oldest 1000 are dropped, so once full, Lines keeps between 4001
			// and 5000 entries.
			lock (Lines) { Lines.Add(line); if (Lines.Count > 5000) Lines.RemoveRange(0, 1000); }
			if (!Quiet) Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		public static void LogException(Exception e, Object context) { Write("Exception: ", e); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c, float t) { }
		public static void Break() { }
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var i = line.IndexOf('\t');
						if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				return values;
			}
		}
		internal static void Reload() { values = null; }
		public static void SetInt(string key, int value) { Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Values[key] = "s" + (value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v[0] == 'i' && int.TryParse(v.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var r) ? r : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v[0] == 'f' && float.TryParse(v.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out var r) ? r : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v[0] == 's' ? v.Substring(1) : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public partial class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() { data = new byte[0]; }
		public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { var s = System.Text.Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public static partial class Resources
	{
		static List<string> roots;
		/// <summary>The folders named Resources that ship with the game (copied beside the program).</summary>
		public static List<string> Roots
		{
			get
			{
				if (roots != null) return roots;
				roots = new List<string>();
				var baseDir = AppContext.BaseDirectory;
				if (Directory.Exists(baseDir))
					foreach (var d in Directory.GetDirectories(baseDir, "Resources", SearchOption.AllDirectories)) roots.Add(d);
				return roots;
			}
		}
		static readonly string[] DataExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", "" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			if (Host.assets.TryGetValue(path, out var asset) && asset != null && type.IsInstanceOfType(asset)) return asset;
			// Only text assets are read from disk; any other type is found only among the host's
			// registered assets. Each disk hit builds a new TextAsset, whereas Unity hands back
			// the same loaded asset.
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (var root in Roots)
				foreach (var ext in DataExtensions)
				{
					var file = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar) + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
				}
			return null;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			var prefix = path.TrimEnd('/') + "/";
			// LoadAll looks only among the host's registered assets, so files on disk under
			// Resources are not returned, unlike Unity.
			return Host.assets.Where(p => p.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && type.IsInstanceOfType(p.Value)).Select(p => p.Value).ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
		public static void UnloadAsset(Object asset) { }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public static partial class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 160f;
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool fullScreen { get; set; }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public static partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319, Mouse0 = 323, Mouse1 = 324 }

	/// <summary>No device: keys and buttons are pressed only through the stand-in's Press/Release.</summary>
	public static partial class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		static int downFrame = -1;
		public static void Press(string keyOrButton) { held.Add(keyOrButton); down.Add(keyOrButton); downFrame = Host.FrameCount; }
		public static void Release(string keyOrButton) { held.Remove(keyOrButton); }
		/// <summary>
		/// A press counts as down on its own frame and the next one: pressed at frame 10,
		/// GetKeyDown is true at frames 10 and 11, while Unity gives one frame.
		/// </summary>
		static bool Down(string k) { return downFrame >= Host.FrameCount - 1 && down.Contains(k); }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return downFrame >= Host.FrameCount - 1 && down.Count > 0; } }
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool GetKey(KeyCode k) { return held.Contains(k.ToString()); }
		public static bool GetKey(string k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return Down(k.ToString()); }
		public static bool GetKeyDown(string k) { return Down(k); }
		/// <summary>
		/// GetKeyUp, GetButtonUp and GetMouseButtonUp always give false here, so Release never
		/// shows up as a key going up.
		/// </summary>
		public static bool GetKeyUp(KeyCode k) { return false; }
		public static bool GetKeyUp(string k) { return false; }
		public static bool GetButton(string b) { return held.Contains(b); }
		public static bool GetButtonDown(string b) { return Down(b); }
		public static bool GetButtonUp(string b) { return false; }
		public static bool GetMouseButton(int b) { return held.Contains("Mouse" + b); }
		public static bool GetMouseButtonDown(int b) { return Down("Mouse" + b); }
		public static bool GetMouseButtonUp(int b) { return false; }
		/// <summary>
		/// An axis is held under the names axis+ or axis-, and the value jumps straight to 1 or -1
		/// with no smoothing, unlike Unity's GetAxis.
		/// </summary>
		public static float GetAxis(string axis) { return held.Contains(axis + "+") ? 1f : held.Contains(axis + "-") ? -1f : 0f; }
		public static float GetAxisRaw(string axis) { return GetAxis(axis); }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public static partial class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; } = "00000000-rage-run-0000-000000000001";
		public static string deviceModel { get; set; } = "RageRun Host";
		public static string deviceName { get; set; } = "localhost";
		public static DeviceType deviceType { get; set; } = DeviceType.Desktop;
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "cpu"; } }
	}
}
