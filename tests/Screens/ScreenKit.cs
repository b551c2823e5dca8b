using System;
using System.Collections.Generic;
using UnityEngine;

namespace RageRun.Tests.Screens
{
	/// <summary>Builds screens as their prefabs hold them: components added while the object is not active,
	/// fields wired, then the object shown (Awake runs with the fields set, as in Unity).</summary>
	static class ScreenKit
	{
		static GameObject shelf;

		/// <summary>After Host.Reset: no saved settings, and the resource cache of the game (which keeps loaded
		/// prefabs for a minute, and the prefabs of an earlier test are gone) emptied.</summary>
		public static void FreshPlayer()
		{
			PlayerPrefs.DeleteAll();
			var cache = typeof(LorvaTo.Ragerun.ResourceManager).GetField("saveDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			var dic = cache.GetValue(null) as System.Collections.IDictionary;
			if (dic != null) dic.Clear();
		}

		/// <summary>A shelf of prefabs: inactive, so prefabs on it never run; their copies do.</summary>
		public static Transform Shelf
		{
			get
			{
				if (shelf == null) { shelf = new GameObject("prefabs"); shelf.SetActive(false); }
				return shelf.transform;
			}
		}

		public static T Build<T>(string name, Action<T> wire, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.parent = parent;
			var c = go.AddComponent<T>();
			if (wire != null) wire(c);
			go.SetActive(true);
			return c;
		}

		/// <summary>A prefab answering ResourceLoader.LoadUIPlane(name).</summary>
		public static T Prefab<T>(string path, string name, Action<T> wire) where T : Component
		{
			var go = new GameObject(name);
			go.transform.parent = Shelf;
			var c = go.AddComponent<T>();
			if (wire != null) wire(c);
			Host.AddResource(path + "/" + name, go);
			return c;
		}

		public static GameObject Child(Component parent, string name) { return Child(parent.gameObject, name); }
		public static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}
		public static T Child<T>(Component parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

		/// <summary>Clicks a button as NGUI's camera does: OnClick sent to the object.</summary>
		public static void Click(GameObject button) { button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
		public static void Click(Component button) { Click(button.gameObject); }
	}
}
