// Stand-in for the game's resource (asset bundle) server: serves <base>res/version.txt (the file count, the total
// bytes, then one "name,md5" line per file) and each bundle file at <base>res/<name>, from files kept in memory. Each
// change of the files raises the resource version the version query answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RageRun.Server
{
	public class ResourceFiles
	{
		public const string Folder = "/res/";
		readonly GameServer server;
		readonly SortedDictionary<string, string> files = new SortedDictionary<string, string>(StringComparer.Ordinal);
		// Revisions run on from the time the program started, so a later run's versions stay above what a client recorded.
		static int revision = (int)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds;
		int version;

		public ResourceFiles(GameServer server)
		{
			this.server = server;
			lock (server.Routes)
			{
				// The client asks for <url>/version.txt, and its url ends with the folder's slash.
				server.Routes[Folder + "version.txt"] = r => VersionText();
				server.Routes[Folder + "/version.txt"] = r => VersionText();
			}
		}

		public string Url { get { return server.BaseUrl + Folder.TrimStart('/'); } }

		/// <summary>The resource version: above the client's own (1.1.10.1) once bundles are held, else below it.</summary>
		public string Version { get { lock (server.Routes) return files.Count == 0 ? "1.0.0" : "1.1.10." + version; } }

		/// <summary>Adds or replaces a bundle file (the bundle format is text: "asset name" TAB base64 per line).</summary>
		public void Put(string name, string content)
		{
			lock (server.Routes)
			{
				files[name] = content;
				version = System.Threading.Interlocked.Increment(ref revision);
				server.Routes[Folder + name] = r => { lock (server.Routes) return files[name]; };
			}
		}

		string VersionText()
		{
			lock (server.Routes)
			{
				var sb = new StringBuilder();
				sb.Append(files.Count).Append('\n');
				sb.Append(files.Values.Sum(f => (long)Encoding.UTF8.GetByteCount(f))).Append('\n');
				foreach (var f in files) sb.Append(f.Key).Append(',').Append(Md5(f.Value)).Append('\n');
				return sb.ToString();
			}
		}

		static string Md5(string content)
		{
			using (var md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(content)).Select(b => b.ToString("x2")));
		}
	}
}
