// The start: does the Unity host's part. It registers the scene builders, loads "Start" and runs frames until
// the given number of seconds has passed, the game quits, or a key is pressed.
// Usage: dotnet run --project example [seconds]
using System;
using UnityEngine;

namespace RageRun.Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 10f;
			Scenes.RegisterAll();
			Application.LoadLevel("Start");
			Debug.Log("RageRun: loading Start");
			float end = seconds;
			while (Time.time < end && !Application.QuitRequested)
			{
				Host.Frame();
				if (!Console.IsInputRedirected && Console.KeyAvailable) { Console.ReadKey(true); break; }
				System.Threading.Thread.Sleep(1);
			}
			Debug.Log("RageRun: stopped after " + Time.frameCount + " frames, scene " + Application.loadedLevelName);
			return 0;
		}
	}
}
