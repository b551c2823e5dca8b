using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using LorvaTo.Ragerun;
using RageRun.Server;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Data
{
	/// <summary>The resource update check against the server stand-in, and ResourceLoader reading what it downloaded.</summary>
	public class ResourceUpdateTests : IDisposable
	{
		readonly GameServer server = new GameServer(0);
		/// <summary>
		/// These settings are static; they are captured here so Dispose can restore them.
		/// </summary>
		readonly string resourceVersion = GameSettings.ResourceVersion, resourceServer = GameSettings.AssetBundleServerUrl, address = LorvaTo.Client.MomoClientSettings.sIP;

		public ResourceUpdateTests() { Host.Reset(); server.Start(); }

		public void Dispose()
		{
			GameSettings.ResourceVersion = resourceVersion;
			GameSettings.AssetBundleServerUrl = resourceServer;
			LorvaTo.Client.MomoClientSettings.sIP = address;
			server.Dispose();
		}

		/// <summary>The dialog prefab: a root with the message, and OK/CANCEL buttons at three anchor points.</summary>
		static DialogWindow BuildDialog()
		{
			var go = new GameObject("DialogWindow");
			// Kept inactive until every field is set, so the window wakes with them; the root
			// stays hidden until a dialog shows.
			go.SetActive(false);
			var dialog = go.AddComponent<DialogWindow>();
			Func<string, GameObject> child = n => { var c = new GameObject(n); c.transform.parent = go.transform; return c; };
			dialog.LeftPointObj = child("Left");
			dialog.MidPointObj = child("Mid");
			dialog.RightPointObj = child("Right");
			dialog.DialogWindowRoot = child("Root");
			dialog.Message = child("Message").AddComponent<UILabel>();
			dialog.OkButton = child("Button_OK");
			dialog.OkButton.AddComponent<UIButton>();
			dialog.OkButtonLabel = dialog.OkButton.AddComponent<UILabel>();
			dialog.CancelButton = child("Button_CANCEL");
			dialog.CancelButton.AddComponent<UIButton>();
			dialog.CancelButtonLabel = dialog.CancelButton.AddComponent<UILabel>();
			dialog.DialogWindowRoot.SetActive(false);
			go.SetActive(true);
			return dialog;
		}

		/// <summary>The version query as the title screen makes it: the server answers its resource server and version.</summary>
		string QueryVersion(MonoBehaviour on)
		{
			LorvaTo.Client.MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
			on.StartCoroutine(LorvaTo.Client.MomoClient.Instance.QueryVersion(on));
			// The bundle url changing to this server's shows the answer has been applied.
			Assert.True(RunUntil(() => GameSettings.AssetBundleServerUrl == server.Bundles.Url));
			return GameSettings.ResourceVersion;
		}

		/// <summary>Where ResourceManager keeps downloads: the data folder as it was when it first ran (Unity's never
		/// changes; tests elsewhere point it at their own folders).</summary>
		static string Downloaded(string name)
		{
			// A format string that takes the file name as its argument.
			var format = (string)typeof(ResourceManager).GetProperty("persistentDataPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return string.Format(format, name);
		}

		/// <summary>Runs frames until the condition holds; the downloads answer in real time.</summary>
		static bool RunUntil(Func<bool> condition)
		{
			var clock = Stopwatch.StartNew();
			// Gives up after 20 seconds; the short sleep lets the server's threads answer.
			while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(20))
			{
				Host.Frame();
				Thread.Sleep(2);
			}
			return condition();
		}

		[Fact]
		public void UpdateCheckDownloadsAChangedFileRecordsItsVersionAndResourceLoaderReadsIt()
		{
			const string file = "_Config/ChatFastWord.momo";
			// The Guid makes the content, and so its md5, differ from any earlier download,
			// forcing the update.
			string words = "新的快捷语\n" + Guid.NewGuid().ToString("N");
			string bundle = "ChatFastWord\t" + Convert.ToBase64String(Encoding.UTF8.GetBytes(words)) + "\n";
			server.Bundles.Put(file, bundle);

			DialogWindow dialog = BuildDialog();
			string version = QueryVersion(dialog);
			bool ended = false;
			float progress = 0f;
			ResourceManager.StartUpdateResources(dialog, (p, done, total) => progress = p, () => ended = true);

			// The player confirms the download size once; later checks in the same run go straight on.
			Assert.True(RunUntil(() => ended || dialog.DialogWindowRoot.activeSelf));
			// The confirmation may already have been given earlier in this run.
			if (!ended)
			{
				Assert.Contains("是否立即下载更新", dialog.Message.text);
				dialog.OkButton.SendMessage("OnClick");
			}
			Assert.True(RunUntil(() => ended));

			Assert.Equal(1f, progress);
			Assert.Equal(bundle, File.ReadAllText(Downloaded(file)));
			Assert.Equal(version, PlayerPrefs.GetString("__LocalResourceVersion"));

			// The downloaded bundle now answers for its file; what no bundle holds still comes from Resources.
			Assert.Equal(words.Split('\n'), ResourceLoader.LoadConfigByListString("ChatFastWord"));
			Assert.Equal(new[] { "<<:face_01:>>", "<<:face_02:>>" }, ResourceLoader.LoadConfigByListString("ChatFastSymbol"));
		}

		[Fact]
		public void AFailedDownloadShowsTheRetryDialogAndRecordsNothing()
		{
			// Listed in version.txt with its md5, then its route is removed so the download fails.
			server.Bundles.Put("_Config/Missing.momo", "x\t" + Convert.ToBase64String(new byte[] { 1 }));
			server.Routes.Remove(ResourceFiles.Folder + "_Config/Missing.momo");
			string recorded = PlayerPrefs.GetString("__LocalResourceVersion");
			DialogWindow dialog = BuildDialog();
			QueryVersion(dialog);
			bool ended = false;
			ResourceManager.StartUpdateResources(dialog, null, () => ended = true);
			Assert.True(RunUntil(() => dialog.DialogWindowRoot.activeSelf));
			// The first dialog may be the size confirmation, before the error.
			if (dialog.Message.text.Contains("是否立即下载更新")) dialog.OkButton.SendMessage("OnClick");

			Assert.True(RunUntil(() => dialog.DialogWindowRoot.activeSelf && dialog.Message.text.StartsWith("资源下载错误！")));
			Assert.False(ended);
			// The failed update leaves the recorded version unchanged.
			Assert.Equal(recorded, PlayerPrefs.GetString("__LocalResourceVersion"));
			Assert.False(File.Exists(Downloaded("_Config/Missing.momo")));
		}
	}
}
