/*
 * Serves Unity objects either from downloaded asset bundles in persistent storage or from built-in
 * Resources, caching them by time, and downloads changed bundles listed in a server-side
 * version.txt. The static constructor loads the ResourceDB table that both paths consult.
 * StartUpdateResources compares versions and then runs LoadServerConfigAndUpdate, which reads a
 * file count, a total size and name,md5 lines. It asks the user to confirm, then awaits
 * UpdateResource for each changed file; UpdateResource writes the file through ReplaceLocalRes and
 * records it in the table. Static flags (isLoadError, waitingUserConfirmation,
 * userConfirmedContinue) and the stored MonoBehaviour and callback connect the coroutines and the
 * dialog callbacks. Errors show a two-button dialog whose OnRestart reruns the whole download
 * pass.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace LorvaTo.Ragerun
{
	public static class ResourceManager
	{
		/// <summary>
		/// A bundle name that starts with this character maps each resource to its own file. Other
		/// bundle names map to a single file for the whole bundle.
		/// </summary>
		private const char APPOITMENT_SYMBOL = '_';
		private const char CONFIG_SPLIT_SYMBOL = ',';
		private const string EXTENSION_NAME = "{0}.momo";
		private const string PATH_EXTENSION_NAME = "{0}/{1}.momo";
		private const string RESOURCE_LOAD_PATH_NAME = "{0}/{1}";
		/// <summary>
		/// Seconds a cached object may sit unused before CheckResourcesDictionary drops it.
		/// </summary>
		private const int MAX_RESOURCES_BUNDLE_SAVE_TIME = 60;

		private static string _persistentDataPath;
		private static Dictionary<string, ResourceMD> saveDic;
		private static ResourceDB resourceDb;
		/// <summary>
		/// Accumulates through AddOnUpdateEnd. It is invoked once after a successful save and
		/// cleared at the end of every completed download pass.
		/// </summary>
		private static VoidCallBack OnUpdateEnd;

		private static Version versionServer;
		private static Version versionLocal;
		private static bool isLoadError;

		private static AssetBundle _assMapCommon;
		private static AssetBundle _assMapBundle;

		private static bool waitingUserConfirmation;
		private static bool userConfirmedContinue;

		/// <summary>
		/// Kept so OnRestart can restart the coroutine after a failure dialog.
		/// </summary>
		private static MonoBehaviour temMono;
		private static ProgressCallBack temCallBack;

		static ResourceManager()
		{
			versionServer = new Version();
			versionLocal = new Version();
			isLoadError = false;
			_assMapCommon = null;
			_assMapBundle = null;
			waitingUserConfirmation = false;
			userConfirmedContinue = false;
			resourceDb = new ResourceDB();
			resourceDb.Load();
		}

		/// <summary>
		/// Builds a format string "&lt;persistentDataPath&gt;/{0}" once. GetResourcesFromFile and
		/// ReplaceLocalRes fill it with a relative bundle path.
		/// </summary>
		private static string persistentDataPath
		{
			get
			{
				if (string.IsNullOrEmpty(_persistentDataPath))
				{
					_persistentDataPath = Application.persistentDataPath + "/{0}";
				}
				return _persistentDataPath;
			}
		}

		public static T GetResources<T>(string _bundleName, string _resName) where T : UnityEngine.Object
		{
			return GetResources<T>(_bundleName, _resName, true);
		}

		public static T GetResources<T>(string _bundleName, string _resName, bool _useCache) where T : UnityEngine.Object
		{
			// When T is a Component type, the loaded object must be a GameObject; the cast below
			// throws for any other type. Cache cleanup runs after each lookup, and the entry just
			// used was touched, so it survives.
			UnityEngine.Object res = GetResourcesByReadOrLoad(_bundleName, _resName, _useCache);
			CheckResourcesDictionary();

			if (typeof(T).IsSubclassOf(typeof(Component)))
			{
				GameObject go = (GameObject)res;
				if (go == null)
				{
					return null;
				}
				return go.GetComponent(typeof(T)) as T;
			}
			return (T)res;
		}

		public static UnityEngine.Object GetMapBundle(string _bundleName, string _mapName)
		{
			// Unload(true) also destroys objects loaded from the previous map bundles, so they are
			// invalid after this call.
			if (_assMapCommon != null)
			{
				_assMapCommon.Unload(true);
			}
			if (_assMapBundle != null)
			{
				_assMapBundle.Unload(true);
			}

			// Map names starting with 01 to 06 return null, after the previous bundles have been
			// unloaded, without loading anything.
			if (_mapName.StartsWith("01") || _mapName.StartsWith("02") || _mapName.StartsWith("03")
				|| _mapName.StartsWith("04") || _mapName.StartsWith("05") || _mapName.StartsWith("06"))
			{
				return null;
			}

			if (_bundleName.Equals("_Levels"))
			{
				// Levels first load the series' shared bundle. For example, a series "A" gives
				// "_Levels/ACommon.momo". It stays loaded alongside the map bundle until the next
				// call.
				string commonPath = string.Format("_Levels/{0}Common.momo", Global.CurrentMapSeries);
				_assMapCommon = GetResourcesFromFile(commonPath);
				if (_assMapCommon == null)
				{
					return null;
				}
			}

			string mapPath = string.Format(PATH_EXTENSION_NAME, _bundleName, _mapName);
			_assMapBundle = GetResourcesFromFile(mapPath);
			if (_assMapBundle == null)
			{
				return null;
			}
			// The map bundle is kept in _assMapBundle and unloaded only by the next GetMapBundle.
			return _assMapBundle.Load(_mapName);
		}

		private static UnityEngine.Object GetResourcesByReadOrLoad(string _bundleName, string _resName, bool _useCache)
		{
			if (string.IsNullOrEmpty(_resName) || string.IsNullOrEmpty(_bundleName))
			{
				return null;
			}

			// The cache key is "bundle/resource", and Resources.Load uses the same path.
			string loadPath = string.Format(RESOURCE_LOAD_PATH_NAME, _bundleName, _resName);
			if (saveDic != null && saveDic.ContainsKey(loadPath))
			{
				if (_useCache)
				{
					ResourceMD cached = saveDic[loadPath];
					UnityEngine.Object cachedRes = cached.GetResource();
					// ResourceMD is a struct, so GetResource updated a copy. Writing it back
					// stores the new lastUseTime.
					saveDic[loadPath] = cached;
					return cachedRes;
				}
			}

			string fileName = string.Empty;
			// For example, "_Chars","hero" gives "_Chars/hero.momo", while "UI","btn" gives
			// "UI.momo". The empty-string check above makes index 0 safe to read.
			if (_bundleName[0].Equals(APPOITMENT_SYMBOL))
			{
				fileName = string.Format(PATH_EXTENSION_NAME, _bundleName, _resName);
			}
			else
			{
				fileName = string.Format(EXTENSION_NAME, _bundleName);
			}

			UnityEngine.Object res = null;
			AssetBundle bundle;
			// A recorded bundle at or above GameSettings.Version2 wins. Otherwise Resources is
			// tried first, and a recorded bundle is the fallback.
			if (resourceDb.ShouldUseLocalResource(fileName))
			{
				bundle = GetResourcesFromFile(fileName);
				if (bundle == null)
				{
					return null;
				}
				res = bundle.Load(_resName);
				// Unload(false) frees the bundle but keeps the object just loaded from it.
				bundle.Unload(false);
			}
			else
			{
				res = Resources.Load(loadPath);
				if (res == null && resourceDb.ResourceExists(fileName))
				{
					bundle = GetResourcesFromFile(fileName);
					if (bundle == null)
					{
						return null;
					}
					res = bundle.Load(_resName);
					bundle.Unload(false);
				}
			}

			if (saveDic == null)
			{
				saveDic = new Dictionary<string, ResourceMD>();
			}
			if (_useCache)
			{
				// A key already cached returns above when _useCache is true, so Add does not meet
				// an existing key here. Null results are cached too.
				saveDic.Add(loadPath, new ResourceMD(res));
			}
			return res;
		}

		/// <summary>
		/// Reads the whole file into memory and builds the bundle synchronously. A missing file or
		/// any exception during the load gives null.
		/// </summary>
		private static AssetBundle GetResourcesFromFile(string _bundleName)
		{
			string path = string.Format(persistentDataPath, _bundleName);
			if (!File.Exists(path))
			{
				return null;
			}

			FileStream stream = new FileStream(path, FileMode.Open);
			AssetBundle bundle = null;
			try
			{
				byte[] data = new byte[stream.Length];
				stream.Read(data, 0, data.Length);
				bundle = AssetBundle.CreateFromMemoryImmediate(data);
			}
			catch (Exception)
			{
			}
			finally
			{
				stream.Flush();
				stream.Close();
			}
			return bundle;
		}

		private static void CheckResourcesDictionary()
		{
			if (saveDic == null || saveDic.Count == 0)
			{
				return;
			}

			// Keys are collected first because removing from a dictionary while enumerating it
			// throws.
			List<string> toRemove = new List<string>();
			foreach (KeyValuePair<string, ResourceMD> pair in saveDic)
			{
				if (pair.Value.CheckIfNeedDestroy())
				{
					toRemove.Add(pair.Key);
				}
			}

			for (int i = 0; i < toRemove.Count; i++)
			{
				saveDic.Remove(toRemove[i]);
			}
		}

		public static void AddOnUpdateEnd(VoidCallBack _end)
		{
			OnUpdateEnd += _end;
		}

		public static void StartUpdateResources(MonoBehaviour _mono, ProgressCallBack _onLoadOne, VoidCallBack _end)
		{
			GameSettings.ResourceVersion = GameSettings.ResourceVersion.Trim();
			versionServer = new Version(GameSettings.ResourceVersion);
			versionLocal = new Version("1.1.10.1");

			if (versionLocal > versionServer || !resourceDb.ShouldUpdate(versionServer))
			{
				if (_end != null)
				{
					_end();
				}
				return;
			}

			AddOnUpdateEnd(_end);
			// The end callback is queued and runs only after a successful pass.
			_mono.StartCoroutine(LoadServerConfigAndUpdate(_mono, _onLoadOne));
		}

		private static IEnumerator LoadServerConfigAndUpdate(MonoBehaviour _mono, ProgressCallBack _onLoadOne)
		{
			isLoadError = false;
			temMono = _mono;
			temCallBack = _onLoadOne;

			// The expected content is a file count line, then a total byte size line, then one
			// name,md5 line per file.
			string _server = string.Format("{0}/version.txt", GameSettings.AssetBundleServerUrl);
			WWW _www = new WWW(_server);
			yield return _www;

			// IsError shows the retry dialog and returns true for any non-empty error.
			if (IsError(_www.error))
			{
				yield break;
			}

			string _ass = _www.text;
			// Spaces are removed and backslashes are turned into slashes before any parsing.
			_ass = _ass.Replace(" ", string.Empty);
			_ass = _ass.Replace("\\", "/");

			int loadedFiles = 0;
			long totalSize = 0;
			using (StringReader reader = new StringReader(_ass))
			{
				string line = reader.ReadLine();
				int fileCount;
				if (!int.TryParse(line, out fileCount))
				{
					Debug.LogError("Wrong file count in version.txt!");
					ShowError();
					yield break;
				}

				line = reader.ReadLine();
				if (!long.TryParse(line, out totalSize))
				{
					Debug.LogError("Wrong file size in version.txt!");
					ShowError();
					yield break;
				}

				// The flag is static, so a retry after the user has confirmed skips the dialog.
				if (!userConfirmedContinue)
				{
					waitingUserConfirmation = true;

					string size = null;
					// For example, 3,145,728 bytes gives 3072 KB and "3.0MB", 51,200 bytes gives
					// "50KB", and 500 bytes gives "1KB".
					float kb = totalSize * 1f / 1024f;
					if (kb > 1024f)
					{
						size = string.Format("{0:F1}MB", kb / 1024f);
					}
					else if (kb < 1f)
					{
						size = "1KB";
					}
					else
					{
						size = string.Format("{0}KB", (int)kb);
					}

					string message = null;
					if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
					{
						message = string.Format(GUIMessages.DialogConfirmResourceDownloadWIFI, size);
					}
					else
					{
						message = string.Format(GUIMessages.DialogConfirmResourceDownloadNoWIFI, size);
					}

					DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, message,
						new DialogWindow.DialogWindowButtonCallBack(ConfirmationCallback));

					// Waits frame by frame until ConfirmationCallback clears the flag.
					while (waitingUserConfirmation)
					{
						yield return null;
					}

					if (!userConfirmedContinue)
					{
						Application.Quit();
					}
				}

				while ((line = reader.ReadLine()) != null)
				{
					string[] _fileConfig = line.Split(CONFIG_SPLIT_SYMBOL);
					// Each file line needs exactly two non-empty fields.
					if (_fileConfig.Length != 2 || string.IsNullOrEmpty(_fileConfig[0]) || string.IsNullOrEmpty(_fileConfig[1]))
					{
						continue;
					}

					string name = _fileConfig[0].Trim();
					string md5 = _fileConfig[1].Trim();
					// A file downloads only when its stored MD5 is missing or different, and each
					// download finishes before the next line. Every valid line counts toward
					// progress; for example, 3 of 12 gives 0.25.
					if (!resourceDb.CheckResourceMD5(name, md5))
					{
						yield return _mono.StartCoroutine(UpdateResource(GameSettings.AssetBundleServerUrl, name, md5));
						if (isLoadError)
						{
							Debug.LogError("Error loading resource " + name);
							ShowError();
							yield break;
						}
					}

					loadedFiles++;
					if (_onLoadOne != null)
					{
						_onLoadOne(loadedFiles * 1f / fileCount, loadedFiles, fileCount);
					}
				}
			}

			// The new version and table are saved only after every line has been handled. An
			// earlier failure leaves the old version, so the next start tries the update again.
			resourceDb.SetVersion(versionServer);
			bool resourceSaved = resourceDb.Save();
			if (resourceSaved && OnUpdateEnd != null)
			{
				OnUpdateEnd();
			}
			// Cleared whether or not the save worked, so queued callbacks do not run twice.
			OnUpdateEnd = null;
			_www.Dispose();

			if (!resourceSaved)
			{
				ShowError();
			}

			temMono = null;
			temCallBack = null;
		}

		private static void ConfirmationCallback(DialogWindow.ButtonType button)
		{
			if (button == DialogWindow.ButtonType.BUTTON_OK)
			{
				userConfirmedContinue = true;
			}
			else
			{
				userConfirmedContinue = false;
			}
			waitingUserConfirmation = false;
		}

		private static IEnumerator UpdateResource(string _server, string _bundleName, string _resConfig)
		{
			// The name is appended to the server URL as is, with no separator added.
			string url = _server + _bundleName;
			WWW www = new WWW(url);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(string.Format("resource : [{0}]->{1}", url, www.error));
				isLoadError = true;
			}
			else if (www.bytes != null && www.bytes.Length != 0)
			{
				try
				{
					ReplaceLocalRes(_bundleName, www.bytes);
					if (!isLoadError)
					{
						// Each file is recorded with GameSettings.ResourceVersion as its version.
						// An empty response body records nothing and leaves isLoadError unchanged.
						resourceDb.AddResource(_bundleName, _resConfig, GameSettings.ResourceVersion);
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					isLoadError = true;
				}
				finally
				{
					www.Dispose();
				}
			}
		}

		/// <summary>
		/// Creates the parent folders needed by nested names, and FileMode.Create overwrites any
		/// old file. An IOException sets isLoadError. Other exceptions reach the catch in
		/// UpdateResource.
		/// </summary>
		private static void ReplaceLocalRes(string _bundleName, byte[] _data)
		{
			string path = string.Format(persistentDataPath, _bundleName);
			string directory = Path.GetDirectoryName(path);
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			FileStream stream = null;
			try
			{
				stream = new FileStream(path, FileMode.Create);
				stream.Write(_data, 0, _data.Length);
				if (stream != null)
				{
					stream.Flush();
					stream.Close();
				}
				isLoadError = false;
			}
			catch (IOException e)
			{
				if (stream != null)
				{
					stream.Flush();
					stream.Close();
				}
				DialogWindow.ShowLogError("[IO Error] : " + e.ToString());
				isLoadError = true;
			}
		}

		private static void ShowError()
		{
			ShowError(null);
		}

		private static void ShowError(string message)
		{
			if (string.IsNullOrEmpty(message))
			{
				// A single space counts as non-empty, so IsError still shows the dialog.
				IsError(" ");
			}
			else
			{
				IsError(message);
			}
		}

		private static bool IsError(string _error)
		{
			if (string.IsNullOrEmpty(_error))
			{
			    return false;
			}
			
			// Labels the two buttons, whose callbacks are OnRestart and OnExit.
			DialogWindow.Instance.SetButtonText("重试","退出");
			DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL,GUIMessages.FailLoadResource + _error,
				new DialogWindow.DialogWindowButtonCallBack(OnRestart),
				new DialogWindow.DialogWindowButtonCallBack(OnExit));				
			
			return true;
		}

		private static void OnRestart(DialogWindow.ButtonType _b)
		{
			// Reruns the whole pass with the stored objects. Files whose MD5 already matches are
			// skipped.
			temMono.StartCoroutine(LoadServerConfigAndUpdate(temMono, temCallBack));
		}

		private static void OnExit(DialogWindow.ButtonType _b)
		{
			Application.Quit();
		}

		/// <summary>
		/// Cache entry: a loaded object and the Time.time it was last handed out.
		/// </summary>
		private struct ResourceMD
		{
			public UnityEngine.Object obj;
			public float lastUseTime;

			public ResourceMD(UnityEngine.Object _obj)
			{
				obj = _obj;
				lastUseTime = Time.time;
			}

			public UnityEngine.Object GetResource()
			{
				lastUseTime = Time.time;
				return obj;
			}

			public bool CheckIfNeedDestroy()
			{
				// For example, last used at 10 s and checked at 70 s gives 60 s, so the entry is
				// dropped.
				if (Time.time - lastUseTime < MAX_RESOURCES_BUNDLE_SAVE_TIME)
				{
					return false;
				}
				return true;
			}
		}
	}
}
