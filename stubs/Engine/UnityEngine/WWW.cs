// Stand-in for Unity's WWW and WWWForm over real HTTP (System.Net.Http). The request runs in the background;
// a coroutine that yields the WWW resumes when it is done, as in Unity.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<(string field, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = "application/octet-stream") { files.Add((fieldName, contents, fileName, mimeType)); }
		/// <summary>
		/// data holds only the text fields in URL encoding, even after binary data was added,
		/// unlike Unity, which then gives the multipart body.
		/// </summary>
		public byte[] data { get { return Encoding.UTF8.GetBytes(Encode()); } }
		internal string Encode()
		{
			var sb = new StringBuilder();
			foreach (var f in fields) { if (sb.Length > 0) sb.Append('&'); sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value)); }
			return sb.ToString();
		}
		internal HttpContent Content()
		{
			if (files.Count == 0) return new StringContent(Encode(), Encoding.UTF8, "application/x-www-form-urlencoded");
			var multi = new MultipartFormDataContent();
			foreach (var f in fields) multi.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files) multi.Add(new ByteArrayContent(f.data), f.field, f.file);
			return multi;
		}
	}

	public partial class WWW : IDisposable
	{
		internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		volatile bool done;
		byte[] body = new byte[0];
		string errorText;
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.Content(), form == null ? null : form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData == null ? null : new ByteArrayContent(postData), null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData == null ? null : new ByteArrayContent(postData), headers) { }
		WWW(string url, HttpContent content, Dictionary<string, string> headers)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://")) { body = System.IO.File.ReadAllBytes(new Uri(url).LocalPath); return; }
					var req = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content };
					if (headers != null) foreach (var h in headers) if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && content != null) content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (var resp = await Client.SendAsync(req))
					{
						body = await resp.Content.ReadAsByteArrayAsync();
						foreach (var h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
						if (!resp.IsSuccessStatusCode) errorText = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e) { errorText = e.GetBaseException().Message; }
				finally { done = true; }
			});
		}

		public string url { get; }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the request ends, unlike Unity, which reports the
		/// fraction done.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public float uploadProgress { get { return done ? 1f : 0f; } }
		public int bytesDownloaded { get { return done ? body.Length : 0; } }
		public string error { get { return done ? errorText : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
		public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public AssetBundle assetBundle { get { return done && errorText == null ? AssetBundle.LoadFromMemory(body) : null; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
		/// <summary>
		/// The version is ignored and nothing is cached, so each call downloads again, unlike
		/// Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		/// <summary>Blocks until the request ends (the stand-in's tests and start use it to wait outside frames).</summary>
		public void Wait() { task.Wait(); }
		/// <summary>
		/// Dispose does nothing, so an unfinished request still runs to its end, unlike Unity,
		/// which aborts it.
		/// </summary>
		public void Dispose() { }
	}
}
