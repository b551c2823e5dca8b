// Stand-in for RageRun's game server: listens on 127.0.0.1 and answers each request from its in-memory state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RageRun.Server
{
	public partial class GameServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		Thread thread;
		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>Routes: path to handler of the request's parameters; a handler answers the reply's body.</summary>
		public readonly Dictionary<string, Func<Request, string>> Routes = new Dictionary<string, Func<Request, string>>();

		/// <summary>The game's HTTP API and its in-memory state.</summary>
		public readonly RageRunApi Api;

		public readonly ResourceFiles Bundles;

		public GameServer(int port) { Port = port == 0 ? FreePort() : port; Api = new RageRunApi(this); Bundles = new ResourceFiles(this); }

		static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int p = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return p;
		}

		public void Start()
		{
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch { return; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			try
			{
				var req = Request.Read(ctx.Request);
				if (Chat.Handle(ctx, req)) return;
				Func<Request, string> route;
				lock (Routes) Routes.TryGetValue(req.Path, out route);
				if (route == null) { Reply(ctx, 404, "text/plain", "not found: " + req.Path); return; }
				string body;
				lock (this) body = route(req);
				Reply(ctx, 200, req.Path.EndsWith(".html") ? "text/html; charset=utf-8" : "application/json; charset=utf-8", body);
			}
			catch (Exception e)
			{
				try { Reply(ctx, 500, "text/plain", e.ToString()); } catch { }
			}
		}

		static void Reply(HttpListenerContext ctx, int status, string type, string body)
		{
			var bytes = Encoding.UTF8.GetBytes(body ?? "");
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}

		public void Dispose()
		{
			try { listener.Stop(); listener.Close(); } catch { }
		}
	}

	/// <summary>A request's path and its parameters, from the query string and a url-encoded form body.</summary>
	public class Request
	{
		public string Method, Path;
		public readonly Dictionary<string, string> Params = new Dictionary<string, string>();
		public string this[string key] { get { string v; return Params.TryGetValue(key, out v) ? v : ""; } }

		public static Request Read(HttpListenerRequest r)
		{
			var req = new Request { Method = r.HttpMethod, Path = r.Url.AbsolutePath };
			Parse(r.Url.Query.TrimStart('?'), req.Params);
			if (r.HasEntityBody)
				using (var reader = new StreamReader(r.InputStream, Encoding.UTF8))
				{
					var body = reader.ReadToEnd();
					if ((r.ContentType ?? "").Contains("urlencoded") || !body.TrimStart().StartsWith("{")) Parse(body, req.Params);
				}
			return req;
		}

		static void Parse(string text, Dictionary<string, string> into)
		{
			foreach (var part in text.Split('&'))
			{
				if (part == "") continue;
				var i = part.IndexOf('=');
				var k = Uri.UnescapeDataString((i < 0 ? part : part.Substring(0, i)).Replace('+', ' '));
				var v = i < 0 ? "" : Uri.UnescapeDataString(part.Substring(i + 1).Replace('+', ' '));
				into[k] = v;
			}
		}
	}
}
