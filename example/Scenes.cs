// The host's part of the Unity player: the scene builders. Scenes are Unity assets and are not written; each
// builder creates the root objects that the game's code finds in that scene, with the classes that compile.
using System;
using System.Reflection;
using UnityEngine;

namespace RageRun.Example
{
	public static class Scenes
	{
		static readonly Assembly Game = Assembly.Load("RageRun");

		/// <summary>The game's class of that name, or null where it is not in the build.</summary>
		public static Type GameType(string name) { return Game.GetType(name); }

		/// <summary>A root object with the game's components of those names (those not in the build are left off).</summary>
		public static GameObject Root(string name, params string[] components)
		{
			var go = new GameObject(name);
			foreach (var c in components)
			{
				var t = GameType(c);
				if (t != null) go.AddComponent(t);
				else Debug.LogWarning("Scene object " + name + ": " + c + " is not in the build");
			}
			return go;
		}

		/// <summary>Sets an inspector field of a component, as the scene would hold it.</summary>
		public static void Wire(Component c, string field, object value)
		{
			if (c == null) return;
			var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) f.SetValue(c, value);
		}

		public static void RegisterAll()
		{
			Host.RegisterScene("Start", BuildStart);
		}

		/// <summary>The "Start" scene's roots.</summary>
		public static void BuildStart()
		{
			var uiRoot = Root("UI Root", "UIManager", "MusicSwitch");
			Root("UICamera");
			Root("DialogWindow", "DialogWindow", "DialogWindowSimple");
			Root("NetworkRoom", "NetworkRoom");
			Root("UINetworkHelper", "UINetworkHelper");
			Root("UIAcrossScene", "UIAcrossScene");
			Root("MomoChatServiceHandler", "LorvaTo.Client.Chat.MomoChatServiceHandler");
			Root("SDKManager", "LorvaTo.SDK.SDKManager");
			Root("GameAnalytics", "LorvaTo.Ragerun.GameAnalytics");
			Root("SocialAgent", "SocialAgent");
		}
	}
}
