// Stand-in for RageRun's game server: a plain HTTP program on 127.0.0.1 that keeps its state in memory.
// Usage: dotnet run --project stubs/Server [port]   (default 8400; 0 picks a free port)
using System;
using System.Threading;

namespace RageRun.Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8400;
			using (var server = new GameServer(port))
			{
				server.Start();
				Console.WriteLine("RageRun server stand-in listening on " + server.BaseUrl);
				var stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
		}
	}
}
