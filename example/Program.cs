// The start: does the Unity host's part. It points the game at the server stand-in (setting RAGERUN_SERVER,
// by default http://127.0.0.1:8400), registers the scene builders, loads "Start" and runs frames until the given
// seconds of game time have passed, the game quits, or a key is pressed.
// Usage: dotnet run --project example [seconds]
using System;
using LorvaTo.Client;
using UnityEngine;

namespace RageRun.Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 10f;
			var server = Environment.GetEnvironmentVariable("RAGERUN_SERVER");
			MomoClientSettings.sIP = string.IsNullOrEmpty(server) ? "http://127.0.0.1:8400" : server.TrimEnd('/');
			MomoClientSettingsLoader.DevSwitcherOn = false;
			Scenes.RegisterAll();
			Application.LoadLevel("Start");
			Debug.Log("RageRun: loading Start, server " + MomoClientSettings.sIP);
			while (Time.time < seconds && !Application.QuitRequested)
			{
				Host.Frame();
				if (!Console.IsInputRedirected && Console.KeyAvailable) { Console.ReadKey(true); break; }
				System.Threading.Thread.Sleep(1);
			}
			PlayerPrefs.Save();
			Debug.Log("RageRun: stopped after " + Time.frameCount + " frames in scene " + Application.loadedLevelName
				+ ", screen " + (UI.UIManager.SCurrentView == null ? "none" : UI.UIManager.SCurrentView.name));
			return 0;
		}
	}
}
