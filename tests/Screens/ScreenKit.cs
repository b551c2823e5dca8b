using System;
using System.Linq;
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
			ClearPrefabCache();
			// A new client, signed out, and no name typed yet, as when the game starts.
			TempUserInput.PlayerNameInput = string.Empty;
			typeof(LorvaTo.Client.MomoClient).GetField("_SingletonInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			NoWindowQueued();
		}

		/// <summary>No window that an earlier test opened and never closed is left in the windows' queue (CommontUI), which
		/// would hold back every window after it, as none is when the game starts.</summary>
		public static void NoWindowQueued()
		{
			foreach (var f in new[] { "openQueue", "closeQueue" })
				typeof(UI.CommontUI).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new System.Collections.Generic.Queue<UIVoidCallBack>());
		}

		static void ClearPrefabCache()
		{
			var dic = typeof(LorvaTo.Ragerun.ResourceManager).GetField("saveDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null) as System.Collections.IDictionary;
			if (dic != null) dic.Clear();
		}

		/// <summary>A shelf of prefabs: inactive, so prefabs on it never run; their copies do.</summary>
		public static Transform Shelf
		{
			get
			{
				if (shelf == null) { shelf = new GameObject("prefabs"); shelf.SetActive(false); UnityEngine.Object.DontDestroyOnLoad(shelf); }
				return shelf.transform;
			}
		}

		public static T Build<T>(string name, Action<T> wire, Transform parent = null) where T : Component { return RageRun.Example.Scenes.Build(name, wire, parent); }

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

		/// <summary>An inspector field the prefab sets (private ones too, as [SerializeField] allows).</summary>
		public static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new ArgumentException(field);
		}
		public static T Get<T>(object target, string field)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) return (T)f.GetValue(target);
			}
			throw new ArgumentException(field);
		}

		/// <summary>The Start scene's UI: the dialog window, and UI Root with UIManager past its launch (no splash),
		/// the loading window as its prefab.</summary>
		public static UI.UIManager StartScreens(bool firstEntrance = true)
		{
			Dialog();
			LoadingPrefab();
			UI.UIManager.gameLaunch = false;
			UI.UIManager.firstEntrance = firstEntrance;
			return Build<UI.UIManager>("UI Root", m =>
			{
				m.vcRoot = Child(m, "Camera").transform;
				m.ngCamera = m.vcRoot.gameObject;
				m.alpha = m.gameObject.AddComponent<TweenAlpha>();
				m.alpha.enabled = false;
			});
		}

		/// <summary>The loading window as the start's prefab holds it.</summary>
		public static UI.UILoading LoadingPrefab() { return RageRun.Example.Scenes.RegisterLoadingPrefab(); }

		/// <summary>A fresh player pointed at a server stand-in of its own on a free loopback port.</summary>
		public static RageRun.Server.GameServer StartServer()
		{
			Host.Reset();
			FreshPlayer();
			var server = new RageRun.Server.GameServer(0);
			server.Start();
			LorvaTo.Client.MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
			LorvaTo.Client.MomoClientSettingsLoader.DevSwitcherOn = false;
			return server;
		}

		/// <summary>Another player, on his own machine: his quick start makes his account and role on the server.</summary>
		public static RageRun.Server.Account OtherPlayer(RageRun.Server.GameServer server, string name)
		{
			Post(server, "v1/passport/quickstart", "name", name);
			return server.Api.Accounts.Values.Single(a => a.Role != null && a.Role.Name == name);
		}

		/// <summary>A call another player's client makes to the server (form fields as name, value pairs).</summary>
		public static void Post(RageRun.Server.GameServer server, string path, params string[] form)
		{
			var fields = new System.Collections.Generic.Dictionary<string, string>();
			for (int i = 0; i < form.Length; i += 2) fields[form[i]] = form[i + 1];
			using (var http = new System.Net.Http.HttpClient())
			{
				string answer = http.PostAsync(server.BaseUrl + path, new System.Net.Http.FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
				if (!answer.Contains("\"status\":200")) throw new InvalidOperationException(path + ": " + answer);
			}
		}

		/// <summary>The screen's prefab, pushed as the game pushes it, and shown once its data is ready.</summary>
		public static T Push<T>(string name, Action<T> wire) where T : UI.UIViewController
		{
			Prefab<T>("_UIResources/Prefab", name, wire);
			UI.UIManager.SPushViewController(name, false);
			Host.Frame();
			return (T)UI.UIManager.SCurrentView;
		}

		/// <summary>The main menu as its prefab holds it (with the animation it loads), pushed.</summary>
		public static UI.UIMain MainMenu()
		{
			var animation = new GameObject("UI");
			animation.transform.parent = Shelf;
			Host.AddResource("_UIResources/Animation/UI", animation);
			return Push<UI.UIMain>("UIPMain", m =>
			{
				foreach (var f in new[] { "fixListTop", "fixListBottom" }) Set(m, f, Child(m, f).transform);
				m.baseStretch = Child(m, "Stretch");
				m.character = Child<UITexture>(m, "Character");
				m.characterName = Child<UILabel>(m, "Name");
				m.vip = Child<UISprite>(m, "Vip");
				m.medal = Child<UISprite>(m, "Medal");
				m.scroll = Child<UIScrollList>(m, "Rooms");
				m.select = Child<TweenPosition>(m, "Select");
				foreach (var f in new[] { "mailRemind", "buttons", "buttons960", "firstGameObject" }) Set(m, f, Child(m, f));
				var channels = new UILabel[4];
				for (int c = 0; c < 4; c++) channels[c] = Child<UILabel>(m, "Channel" + c);
				Set(m, "channelButton", channels);
				Set(m, "rise", new[] { Child(m, "Rise0"), Child(m, "Rise1") });
				Set(m, "riseIcon", new[] { Child<UISprite>(m, "RiseIcon0"), Child<UISprite>(m, "RiseIcon1") });
				Set(m, "riseNum", new[] { Child<UILabel>(m, "RiseNum0"), Child<UILabel>(m, "RiseNum1") });
				Set(m, "mef", Child<UI.UIMainEnterFunction>(m, "Enter"));
				var remind = Child<UI.UIMainRemind>(m, "Remind");
				Set(remind, "main", m);
				foreach (var f in new[] { "hpRemind", "acRemind", "tsRemind" }) Set(remind, f, Child(remind, f));
			});
		}

		/// <summary>The player information screen as its prefab holds it, with its character and effect rows, pushed.</summary>
		public static UI.UIPlayerInfo PushPlayerInfo()
		{
			var row = Prefab<UI.UIPlayerInfoItem>("_test", "PlayerInfoItem", i =>
			{
				foreach (var f in new[] { "icon", "background", "star" }) Set(i, f, Child<UISprite>(i, f));
				foreach (var f in new[] { "mask", "selete", "starMax", "starNull" }) Set(i, f, Child(i, f));
				Set(i, "usefulTime", Child<UILabel>(i, "Time"));
			});
			return Push<UI.UIPlayerInfo>("UIPPlayerInfo", p =>
			{
				foreach (var f in new[] { "changeButtonName", "characterNum", "currentName", "currentExpProgressNum", "mixMatchNum", "matchWinrateNum", "teamMatchNum" }) Set(p, f, Child<UILabel>(p, f));
				foreach (var f in new[] { "currentMedal", "currentExpProgress", "matchWinrate", "nextMedal" }) Set(p, f, Child<UISprite>(p, f));
				foreach (var f in new[] { "nullContent", "nameChangeButton", "changeButton" }) Set(p, f, Child(p, f));
				foreach (var f in new[] { "characterWindow", "effectWindow" }) Set(p, f, Child<TweenScale>(p, f));
				foreach (var f in new[] { "characterGrid", "effectGrid" }) Set(p, f, Child<UIGrid>(p, f));
				foreach (var f in new[] { "man", "effect" }) Set(p, f, Child(p, f).transform);
				Set(p, "characterMode", row.gameObject);
				Set(p, "effectMode", row.gameObject);
			});
		}

		/// <summary>The single race's setup screen as its prefab holds it, pushed.</summary>
		public static UISingel PushSingleSetup()
		{
			return Push<UISingel>("UIPSingel", s =>
			{
				foreach (var f in new[] { "SimpleBtn", "CommonBtn", "DifficultBtn", "StartBtn", "MapBtn" }) Set(s, f, Child(s, f));
				s.mainPlayer = Child(s, "Player").transform;
				s.MapIcon = Child<UISprite>(s, "MapIcon");
				s.uisOneGrade = Child<UISprite>(s, "Grade");
				s.uisTwoGrade1 = Child<UISprite>(s, "Grade1");
				s.uisTwoGrade2 = Child<UISprite>(s, "Grade2");
				s.uiName = Child<UILabel>(s, "Name");
				s.BtnBackground = new UITexture[3];
				s.ChoiceBtnBackground = new UITexture[3];
				for (int i = 0; i < 3; i++) { s.BtnBackground[i] = Child<UITexture>(s, "Back" + i); s.ChoiceBtnBackground[i] = Child<UITexture>(s, "Choice" + i); }
			});
		}

		/// <summary>The dialog window as the Start scene holds it.</summary>
		public static DialogWindow Dialog() { return RageRun.Example.Scenes.BuildDialogWindow(); }

		public static GameObject Child(Component parent, string name) { return Child(parent.gameObject, name); }
		public static GameObject Child(GameObject parent, string name) { return RageRun.Example.Scenes.Child(parent, name); }
		public static T Child<T>(Component parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }
		public static T Child<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

		/// <summary>Runs frames until the condition holds, letting real time pass for the server's answers: up to the
		/// frames given, else up to 20 seconds however slow the machine is.</summary>
		public static bool WaitFor(Func<bool> condition, int maxFrames = 0)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			bool held = false;
			Host.RunUntil(() => { System.Threading.Thread.Sleep(1); return (held = condition()) || maxFrames == 0 && clock.Elapsed.TotalSeconds > 20; }, maxFrames > 0 ? maxFrames : int.MaxValue);
			return held;
		}

		/// <summary>Signs a new player in against the server stand-in as the start screens do on the default build (no
		/// login SDK): the version, then the server list, which opens the game's login window; a quick start there names
		/// the player, and the game's OnChannelPrepared loads the props table and enters the main menu. A returning player
		/// (his password given) logs in there with his account's name and password on the account login window.</summary>
		public static void SignIn(MonoBehaviour on, string name, string password = null)
		{
			var client = LorvaTo.Client.MomoClient.Instance;
			on.StartCoroutine(client.QueryVersion(on));
			var sip = LorvaTo.Client.MomoClientSettings.sIP;
			WaitFor(() => client.CurrentVersions != null && client.CurrentVersions.PassportAddress == sip);
			if (Resources.Load("_UIResources/Prefab/UIPMain") == null) Prefab<UI.UIViewController>("_UIResources/Prefab", "UIPMain", null);
			if (UINetworkHelper.CurrentInstance == null) new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			RageRun.Example.Scenes.RegisterStartPrefabs();
			UI.UIManager.SPushViewController("UIWServers", false);
			WaitFor(() => UI.UIManager.SCurrentView is UI.StartVC);
			var start = UI.UIManager.SCurrentView as UI.StartVC;
			if (start != null && password != null)
			{
				Prefab<TorrovelVC>("_UIResources/Prefab", "UIWTorrovelLogin", t => { t.UsernameLabel = Child<UILabel>(t, "UsernameLabel"); t.Username = Child<UIInput>(t, "Username"); t.Password = Child<UIInput>(t, "Password"); });
				start.OnLoginBtnClicked();
				var login = (TorrovelVC)UI.UIManager.SCurrentView;
				login.Username.value = name;
				login.Password.value = password;
				login.OnLoginBtnClicked();
			}
			else if (start != null) { start.input.value = name; start.OnFastLoginBtnClicked(); }
			bool entered = WaitFor(() => UI.UIManager.SCurrentView != null && UI.UIManager.SCurrentView.name == "UIPMain");
			if (!entered || (password == null ? LorvaTo.Client.MomoClient.CurrentPlayer.Name : LorvaTo.Client.MomoClient.Instance.CurrentUser.Username) != name)
				throw new InvalidOperationException("not signed in: " + DialogWindow.Instance.Message.text + "\n" + string.Join("\n", Debug.Lines));
			// the screens the test then pushes start from an empty stack, their prefabs not yet cached
			while (UI.UIManager.SCurrentView != null) UI.UIManager.SPopViewController();
			ClearPrefabCache();
			Host.Frame();
		}

		/// <summary>The reward row that mails, tasks and achievements copy for each reward.</summary>
		public static GameObject Reward()
		{
			var r = new GameObject("Reward");
			r.transform.parent = Shelf;
			var reward = r.AddComponent<UI.UIReward>();
			reward.icon = Child<UISprite>(r, "Icon");
			reward.number = Child<UILabel>(r, "Number");
			return r;
		}

		/// <summary>The window that shows what a reward gave, as the scene holds it.</summary>
		public static UI.UIGetSomething GetSomething()
		{
			return Build<UI.UIGetSomething>("GetSomething", g =>
			{
				g.goRoot = Child(g, "Root");
				g.goBackground = Child(g.goRoot, "Background");
				g.goMan = Child(g.goRoot, "Man");
				g.goLight1 = Child(g.goRoot, "Light1");
				g.goLight2 = Child(g.goRoot, "Light2");
				g.goMode = Reward();
				g.goMode.AddComponent<UI.UIGiftItemReward>();
				g.grid = Child<UIGrid>(g.goRoot, "Grid");
				g.uias = Child<UI.UIAnimationSprite>(g.goMan, "Animation");
				g.goRoot.SetActive(false);
			});
		}

		/// <summary>Taps the open reward window closed as a player does (it takes the tap once it has shown two seconds), and
		/// each one queued behind it as it opens, so no window is left in the windows' queue (CommontUI).</summary>
		public static void CloseRewards(UI.UIGetSomething window)
		{
			if (!window.goRoot.activeSelf) throw new InvalidOperationException("no reward window is open");
			if (!WaitFor(() => { window.CloseGetSomething(); return !window.goRoot.activeSelf; })) throw new InvalidOperationException("a reward window stays open");
		}

		/// <summary>Clicks a button as NGUI's camera does: OnClick sent to the object.</summary>
		public static void Click(GameObject button) { button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
		public static void Click(Component button) { Click(button.gameObject); }
	}
}
