// The host's part of the Unity player: the scene builders. Scenes and prefabs are Unity assets and are not
// written; each builder creates the root objects that the game's code finds in that scene, with the inspector
// fields the scene would hold, and registers the prefabs that the start screens load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RageRun.Example
{
	public static class Scenes
	{
		const string UIPrefabs = "_UIResources/Prefab/";
		static GameObject shelf;

		public static void RegisterAll()
		{
			Host.RegisterScene("Start", BuildStart);
		}

		/// <summary>An object whose components get their inspector fields before Awake, as a scene's do.</summary>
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

		public static GameObject Child(Component parent, string name) { return Child(parent.gameObject, name); }
		public static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}
		public static T Child<T>(Component parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

		/// <summary>A prefab that ResourceLoader.LoadUIPlane(name) answers: kept inactive, its copies run.</summary>
		static T Prefab<T>(string name, Action<T> wire) where T : Component
		{
			if (shelf == null) { shelf = new GameObject("prefabs"); shelf.SetActive(false); GameObject.DontDestroyOnLoad(shelf); }
			var c = Build(name, wire, shelf.transform);
			Host.AddResource(UIPrefabs + name, c.gameObject);
			return c;
		}

		/// <summary>The "Start" scene's roots.</summary>
		public static void BuildStart()
		{
			RegisterStartPrefabs();
			var camera = new GameObject("UICamera");
			Build<UI.UIManager>("UI Root", m =>
			{
				m.vcRoot = Child(m, "Camera").transform;
				m.ngCamera = camera;
				m.alpha = m.gameObject.AddComponent<TweenAlpha>();
				m.alpha.enabled = false;
				m.BGM = m.gameObject.AddComponent<MusicSwitch>();
				m.BGM.Audio = m.gameObject.AddComponent<AudioSource>();
				m.BGM.Audio.clip = new AudioClip { name = "bgm" };
			});
			BuildDialogWindow();
			new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			new GameObject("UIAcrossScene").AddComponent<UI.UIAcrossScene>();
			new GameObject("MomoChatServiceHandler").AddComponent<LorvaTo.Client.Chat.MomoChatServiceHandler>();
			new GameObject("SDKManager").AddComponent<LorvaTo.SDK.SDKManager>();
			new GameObject("GameAnalytics").AddComponent<GameAnalytics>();
			new GameObject("SocialAgent").AddComponent<SocialAgent>();
		}

		/// <summary>The dialog window: its two buttons named as its prefab names them, and the simple-line dialog.</summary>
		static void BuildDialogWindow()
		{
			Build<DialogWindow>("DialogWindow", d =>
			{
				d.LeftPointObj = Child(d, "Left");
				d.MidPointObj = Child(d, "Mid");
				d.RightPointObj = Child(d, "Right");
				d.DialogWindowRoot = Child(d, "Root");
				d.OkButton = Child(d.DialogWindowRoot, "Button_OK");
				d.OkButton.AddComponent<UIButton>();
				d.OkButtonLabel = Child<UILabel>(d.OkButton.transform, "Label");
				d.CancelButton = Child(d.DialogWindowRoot, "Button_CANCEL");
				d.CancelButton.AddComponent<UIButton>();
				d.CancelButtonLabel = Child<UILabel>(d.CancelButton.transform, "Label");
				d.Message = Child<UILabel>(d.DialogWindowRoot.transform, "Message");
				d.simple = Child<DialogWindowSimple>(d, "Simple");
				d.simple.mode = Child(d, "Line");
				d.simple.mode.AddComponent<UILabel>();
				d.simple.mode.SetActive(false);
				d.simple.top = Child(d, "Top").transform;
			});
		}

		/// <summary>The prefabs of the start screens: the splash, the loading window and the title screen.</summary>
		static void RegisterStartPrefabs()
		{
			Prefab<Splash>("UIPSplash", s =>
			{
				s.logo1 = Child<UIPanel>(s, "Logo1");
				s.logo2 = Child<UIPanel>(s, "Logo2");
				s.logo1Time = s.logo2Time = 0.5f;
			});
			Prefab<UI.UILoading>("UIWLoading", l =>
			{
				l.rootMain = Child(l, "Main");
				l.rootSimpel = Child(l, "Simple");
				l.uilMessage = Child<UILabel>(l.rootMain.transform, "Message");
				l.leftPoint = Child(l, "Left").transform;
				l.leftPoint.localPosition = new Vector3(-100, 0, 0);
				l.RightPoint = Child(l, "Right").transform;
				l.RightPoint.localPosition = new Vector3(100, 0, 0);
				l.ListRollChild = new List<Transform> { Child(l.rootSimpel, "Dot").transform };
			});
			Prefab<UI.TitleScreenVC>("UIPTitleScreen", t =>
			{
				Wire(t, "version", Child<UILabel>(t, "Version"));
				Wire(t, "logo", Child(t, "Logo"));
				Wire(t, "input", Child<UIInput>(t, "Input"));
			});
		}

		/// <summary>A private inspector field ([SerializeField]) set as the prefab holds it.</summary>
		static void Wire(Component c, string field, object value)
		{
			for (var t = c.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(c, value); return; }
			}
		}
	}
}
