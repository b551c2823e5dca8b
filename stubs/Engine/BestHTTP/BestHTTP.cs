// Stand-in for the BestHTTP library: HTTPRequest/HTTPResponse over real HTTP (System.Net.Http). The request runs in
// the background; when it ends, State and the response are set, and the callback is called on the main thread at
// the next frame, as BestHTTP's HTTPManager.OnUpdate does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

	public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public static class HTTPManager
	{
		public static TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
		public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);
		internal static HttpClient Client;
		static readonly ConcurrentQueue<Action> finished = new ConcurrentQueue<Action>();

		internal static void Finished(Action callback) { finished.Enqueue(callback); }

		/// <summary>Calls the callbacks of the requests that have ended, once a frame on the main thread.</summary>
		public static void OnUpdate()
		{
			Action callback;
			while (finished.TryDequeue(out callback)) callback();
		}

		public static void Setup()
		{
			if (Client == null) Client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = ConnectTimeout }) { Timeout = Timeout.InfiniteTimeSpan };
		}
	}

	public class HTTPResponse
	{
		public int StatusCode { get; internal set; }
		public string Message { get; internal set; }
		public byte[] Data { get; internal set; }
		public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }
		/// <summary>
		/// Only a 2xx status counts as success in this stub; BestHTTP's HTTPResponse also counts
		/// 304 Not Modified as a success.
		/// </summary>
		public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
	}

	public class HTTPRequest
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly OnRequestFinishedDelegate callback;
		CancellationTokenSource cancel;

		public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
		{
			Uri = uri;
			MethodType = method;
			this.callback = callback;
			State = HTTPRequestStates.Initial;
		}

		public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; set; }
		public object Tag { get; set; }
		public HTTPRequestStates State { get; private set; }
		public HTTPResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public HTTPRequest Send()
		{
			HTTPManager.Setup();
			State = HTTPRequestStates.Processing;
			cancel = new CancellationTokenSource(HTTPManager.RequestTimeout);
			Task.Run(async () =>
			{
				try
				{
					var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
					if (MethodType != HTTPMethods.Get && MethodType != HTTPMethods.Head)
					{
						var body = new StringBuilder();
						foreach (var f in fields)
						{
							if (body.Length > 0) body.Append('&');
							body.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
						}
						message.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/x-www-form-urlencoded");
					}
					using (var reply = await HTTPManager.Client.SendAsync(message, cancel.Token))
					{
						Response = new HTTPResponse
						{
							StatusCode = (int)reply.StatusCode,
							Message = reply.ReasonPhrase,
							Data = await reply.Content.ReadAsByteArrayAsync()
						};
					}
					State = HTTPRequestStates.Finished;
				}
				catch (OperationCanceledException e)
				{
					Exception = e;
					State = State == HTTPRequestStates.Aborted ? HTTPRequestStates.Aborted : HTTPRequestStates.TimedOut;
				}
				catch (HttpRequestException e)
				{
					Exception = e;
					State = HTTPRequestStates.Error;
				}
				catch (Exception e)
				{
					Exception = e;
					State = HTTPRequestStates.Error;
				}
				if (callback != null) HTTPManager.Finished(() => callback(this, Response));
			});
			return this;
		}

		public void Abort()
		{
			State = HTTPRequestStates.Aborted;
			if (cancel != null) cancel.Cancel();
		}
	}
}
