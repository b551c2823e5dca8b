// The host's part of the Unity player: the scene builders. Scenes and prefabs are Unity assets and are not
// written; each builder creates the root objects that the game's code finds in that scene, with the inspector
// fields the scene would hold, and registers the prefabs that the start screens load.
using System;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using PathologicalGames;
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
			Host.RegisterScene("Race", () => BuildRace(new GameObject[0], Global.IsNetworkGame));
			Host.RegisterScene("Loading", BuildLoading);
			Host.RegisterScene("Rank", BuildRank);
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
		static GameObject Child(GameObject parent, string name, Vector3 local)
		{
			var go = Child(parent, name);
			go.transform.localPosition = local;
			return go;
		}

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
			camera.AddComponent<Camera>().orthographicSize = 1f;
			Build<UI.UIManager>("UI Root", m =>
			{
				m.vcRoot = Child(m, "Camera").transform;
				m.ngCamera = camera;
				m.alpha = m.gameObject.AddComponent<TweenAlpha>();
				m.alpha.enabled = false;
				m.BGM = m.gameObject.AddComponent<MusicSwitch>();
				m.BGM.Audio = m.gameObject.AddComponent<AudioSource>();
				m.BGM.Audio.clip = new AudioClip { name = "bgm", length = 60f };
				m.BGM.Audio.loop = true;
			});
			BuildDialogWindow();
			BuildChatNotice();
			new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			new GameObject("UINetworkHelper").AddComponent<UINetworkHelper>();
			new GameObject("UIAcrossScene").AddComponent<UI.UIAcrossScene>();
			new GameObject("MomoChatServiceHandler").AddComponent<LorvaTo.Client.Chat.MomoChatServiceHandler>();
			new GameObject("SDKManager").AddComponent<LorvaTo.SDK.SDKManager>();
			new GameObject("GameAnalytics").AddComponent<GameAnalytics>();
			new GameObject("SocialAgent").AddComponent<SocialAgent>();
		}

		/// <summary>The dialog window: its two buttons named as its prefab names them, and the simple-line dialog.</summary>
		public static DialogWindow BuildDialogWindow()
		{
			return Build<DialogWindow>("DialogWindow", d =>
			{
				d.LeftPointObj = Child(d, "Left");
				d.MidPointObj = Child(d, "Mid");
				d.RightPointObj = Child(d, "Right");
				d.LeftPointObj.transform.localPosition = new Vector3(-100, 0, 0);
				d.RightPointObj.transform.localPosition = new Vector3(100, 0, 0);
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
				d.simple.top.localPosition = new Vector3(0, 300, 0);
				d.DialogWindowRoot.SetActive(false);
			});
		}

		/// <summary>The chat's notices, reached through their static instance: friend applications, game invitations and private
		/// messages in the dialog window, and the horn and system banner rolling each line (a copy of its hidden line) over its
		/// background from its start to its end point.</summary>
		public static UI.UIChatNoticeWhenPrivateCome BuildChatNotice()
		{
			return Build<UI.UIChatNoticeWhenPrivateCome>("UIChatNoticeWhenPrivateCome", n =>
			{
				n.rollMessageStart = Child(n.gameObject, "RollStart", new Vector3(400f, 300f, 0f)).transform;
				n.rollMessageEnd = Child(n.gameObject, "RollEnd", new Vector3(-400f, 300f, 0f)).transform;
				n.rollBackground = Hidden(n.gameObject, "RollBackground");
				var line = Hidden(n.gameObject, "Line").AddComponent<UI.UISystemMessageRoll>();
				Wire(line, "vip", Child(line, "Vip"));
				Wire(line, "official", Child(line, "Official"));
				line.text = Child<UILabel>(line, "Text");
				line.end = Child<UIAnchor>(line, "End");
				n.mode = line.gameObject;
			});
		}

		/// <summary>The prefabs of the start screens: the splash, the loading window, the title screen, the server list
		/// and the login window.</summary>
		public static void RegisterStartPrefabs()
		{
			Prefab<Splash>("UIPSplash", s =>
			{
				s.logo1 = Child<UIPanel>(s, "Logo1");
				s.logo2 = Child<UIPanel>(s, "Logo2");
				s.logo1Time = s.logo2Time = 0.5f;
			});
			RegisterLoadingPrefab();
			Prefab<UI.TitleScreenVC>("UIPTitleScreen", t =>
			{
				Wire(t, "version", Child<UILabel>(t, "Version"));
				Wire(t, "logo", Child(t, "Logo"));
				// the invitation code's input, shown when the server asks a new player for one
				Wire(t, "input", Child<UIInput>(t, "Input"));
				t.transform.Find("Input").gameObject.SetActive(false);
			});
			Prefab<UI.UIServers>("UIWServers", l =>
			{
				// the role's name input, shown when the chosen server has no role for the player
				var name = Child<UIInput>(l, "Name");
				name.gameObject.SetActive(false);
				Wire(l, "inputName", name);
				Wire(l, "MainObjects", new[] { Child(l, "Main") });
				l.goAlreadyRoot = Child(l, "Already");
				l.goChoiceRoot = Child(l, "Choice");
				l.guiList = Child<UIGrid>(l.goChoiceRoot.transform, "List");
				l.uisCurrentLogin = Child<UI.UIServerItem>(l.goAlreadyRoot.transform, "Current");
				l.uisLastLogin = Child<UI.UIServerItem>(l.goAlreadyRoot.transform, "Last");
				foreach (var i in new[] { l.uisCurrentLogin, l.uisLastLogin }) { i.labelName = Child<UILabel>(i, "Name"); i.goChoice = Child(i, "Choice"); i.goLastLogin = Child(i, "LastLogin"); }
			});
			Prefab<UI.StartVC>("UIWStart", s =>
			{
				s.fastBtn = Child(s, "Fast");
				s.TorroVelBtn = Child(s, "Torrovel");
				s.input = Child<UIInput>(s, "Name");
				Wire(s, "inputIfNeed", Child<UIInput>(s, "NameIfNeed"));
			});
		}

		/// <summary>The loading window's prefab: its message, and the dot that rolls between its two points, its roots hidden until it
		/// opens.</summary>
		public static UI.UILoading RegisterLoadingPrefab()
		{
			return Prefab<UI.UILoading>("UIWLoading", l =>
			{
				l.rootMain = Hidden(l.gameObject, "Main");
				l.rootSimpel = Hidden(l.gameObject, "Simple");
				l.uilMessage = Child<UILabel>(l.rootMain.transform, "Message");
				l.leftPoint = Child(l, "Left").transform;
				l.leftPoint.localPosition = new Vector3(-100, 0, 0);
				l.RightPoint = Child(l, "Right").transform;
				l.RightPoint.localPosition = new Vector3(100, 0, 0);
				l.ListRollChild = new List<Transform> { Child(l.rootSimpel, "Dot").transform };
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

		/// <summary>The "Loading" scene's roots: the dialog window and the loading view with its tip, map name and loading
		/// text, its background pictures (one shown at random) and its rolling dots.</summary>
		public static void BuildLoading()
		{
			BuildDialogWindow();
			Build<UI.LoadingVC>("Loading", l =>
			{
				l.Tip = Child<UILabel>(l, "Tip");
				l.InLoad = Child<UILabel>(l, "InLoad");
				l.mapName = Child<UILabel>(l, "MapName");
				l.textures = new UISprite[3];
				for (int i = 0; i < l.textures.Length; i++) l.textures[i] = Hidden(l.gameObject, "Picture" + i).AddComponent<UISprite>();
				l.leftPoint = Child(l.gameObject, "Left", new Vector3(-300f, 0f, 0f)).transform;
				l.ListRollChild = new List<Transform>();
				for (int i = 0; i < 3; i++) l.ListRollChild.Add(Child(l.gameObject, "Dot" + i, new Vector3(i * 60f, 0f, 0f)).transform);
			});
		}

		/// <summary>The "Rank" scene's roots: the dialog window and the UI holding the settlement, with its table (the
		/// mixed and the team tables, a place and a name per seat) and its experience bar, hidden until it opens, and the
		/// level-up window, its root and its nine pieces hidden until a level is passed.</summary>
		public static void BuildRank()
		{
			BuildDialogWindow();
			var root = new GameObject("UI Root");
			Build<UI.UISettlement>("UISettlement", s =>
			{
				var t = s.tables = Child<UI.UISettlementTable>(s, "Table");
				t.mix = Hidden(t.gameObject, "Mix");
				t.tea = Hidden(t.gameObject, "Team");
				t.mixedRank = Child<UISprite>(t.mix.transform, "Rank");
				int seats = GameSettings.GetMaxPlayers();
				t.mixed = new Transform[seats]; t.mixedName = new UILabel[seats];
				t.team = new Transform[seats]; t.teamName = new UILabel[seats]; t.teamLose = new GameObject[seats];
				for (int i = 0; i < seats; i++)
				{
					t.mixed[i] = Child(t.mix, "Player" + i).transform;
					t.mixedName[i] = Child<UILabel>(t.mixed[i], "Name");
					t.team[i] = Child(t.tea, "Player" + i).transform;
					t.teamName[i] = Child<UILabel>(t.team[i], "Name");
					t.teamLose[i] = Hidden(t.team[i].gameObject, "Lose");
				}
				s.expbar = Hidden(s.gameObject, "ExpBar").AddComponent<UI.UISettlementExpBar>();
				Wire(s.expbar, "level", Child<UISprite>(s.expbar, "Level"));
				s.expbar.baseBar = Child<UISprite>(s.expbar, "Base");
				s.expbar.addBar = Child<UISprite>(s.expbar, "Add");
				s.expbar.textLabel = Child<UILabel>(s.expbar, "Text");
			}, root.transform);
			Build<UI.UIGradeUp>("UIGradeUp", g =>
			{
				g.goRoot = Hidden(g.gameObject, "Root");
				g.goBack = Hidden(g.goRoot, "Back"); g.goMan = Hidden(g.goRoot, "Man"); g.goWord = Hidden(g.goRoot, "Word");
				g.goTape = Hidden(g.goRoot, "Tape"); g.goWing1 = Hidden(g.goRoot, "Wing1"); g.goWing2 = Hidden(g.goRoot, "Wing2");
				g.goHalo = Hidden(g.goRoot, "Halo"); g.goParticle1 = Hidden(g.goRoot, "Particle1"); g.goParticle2 = Hidden(g.goRoot, "Particle2");
				g.PlayerUpgradeAudio = g.gameObject.AddComponent<AudioSource>();
			}, root.transform);
		}

		/// <summary>The "Race" scene's roots: the game manager and its cache, the camera and the UI camera, the buttons and skill UI, the
		/// progress bar, the settlement, the count-down, the spawner, the map loader, the props generator and pool (with the props prefabs), the WOW camera;
		/// the network race's end count-down where the race is networked.</summary>
		public static void BuildRace(IEnumerable<GameObject> propsPrefabs, bool networked)
		{
			var manager = new GameObject("GameManager");
			var cache = manager.AddComponent<ComponentsCache>();
			manager.AddComponent<GameManager>().ComponentsCache = cache;
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographicSize = 10f;
			camera.AddComponent<tk2dCamera>();
			camera.AddComponent<CharacterPlayerCamera>();
			// the camera rendering the UI, under which the screen's effects (the oil's smear) hang
			cache.UICamera = new GameObject("UICamera", typeof(Camera));
			var ui = new GameObject("UI");
			var buttons = ui.AddComponent<ButtonsManager>();
			// the anchor of the jump and power buttons, scaled away as my player finishes
			cache.PowerButtons = Child(ui, "PowerButtons", Vector3.zero).AddComponent<Tk2DTweenScale>();
			cache.PowerButtons.PlayOnStart = false;
			var anchor = cache.PowerButtons.gameObject;
			buttons.JumpButton = Child(anchor, "ButtonJump", new Vector3(5f, -3f, 0f)).AddComponent<tk2dUIItem>();
			buttons.PowerButton1._UItem = Child(anchor, "ButtonProps1", new Vector3(-5f, -3f, 0f)).AddComponent<tk2dUIItem>();
			buttons.PowerButton2._UItem = Child(anchor, "ButtonProps2", new Vector3(-4f, -3f, 0f)).AddComponent<tk2dUIItem>();
			buttons.SkillButton = Child(ui, "ButtonSkill", new Vector3(4f, -3f, 0f)).AddComponent<tk2dUIItem>();
			cache.SkillButton = buttons.SkillButton.gameObject;
			ui.AddComponent<PropsTextManager>();
			Child(ui, "SkillUIManager", Vector3.zero).AddComponent<SkillUIManager>();
			cache.SkillButtonTrigger = Child(ui, "SkillTrigger", Vector3.zero).AddComponent<CircleCollider2D>();
			cache.SkillButtonEffect = Child(ui, "SkillEffect", Vector3.zero);
			cache.UIMask = Child(ui, "SkillMask", Vector3.zero).transform;
			// the buttons' touch areas, and the roots the newbie's in-race guide hangs its hints on
			Build<UI.UIGetMatchObject>("MatchObject", m =>
			{
				m.JumpButton = buttons.JumpButton.gameObject.AddComponent<CircleCollider2D>();
				m.PowerButton1 = buttons.PowerButton1._UItem.gameObject.AddComponent<CircleCollider2D>();
				m.PowerButton2 = buttons.PowerButton2._UItem.gameObject.AddComponent<CircleCollider2D>();
				m.SkillButton = cache.SkillButtonTrigger;
				m.JumpButtonRoot = buttons.JumpButton.gameObject;
				m.PowerButtonRoot = buttons.PowerButton1._UItem.gameObject;
				m.SkillButtonRoot = buttons.SkillButton.gameObject;
				m.StartRoot = Child(ui, "StartRoot", Vector3.zero);
				m.MatchCamera = camera.GetComponent<Camera>();
			}, ui.transform);
			var flash = Child(ui, "SkillFlash", Vector3.zero);
			flash.AddComponent<tk2dSprite>();
			cache.TweenColor = flash.AddComponent<Tk2DTweenColor>();
			BuildSettlement(cache, ui);
			// the progress bar, along which each player's marker goes from the start point to the end point
			cache.PlayerProgressBar = Child(ui, "ProgressBar", Vector3.zero).AddComponent<tk2dSlicedSprite>();
			cache.StartPoint = Child(cache.PlayerProgressBar.gameObject, "StartPoint", new Vector3(-5f, 0f, 0f)).transform;
			cache.EndPoint = Child(cache.PlayerProgressBar.gameObject, "EndPoint", new Vector3(5f, 0f, 0f)).transform;

			var bgm = new GameObject("bgm_race");
			cache.TheBGMLoader = bgm.AddComponent<BGMLoader>();
			cache.TheBGMLoader.BGM = bgm.AddComponent<AudioSource>();
			new GameObject("AudioSource").AddComponent<AudioSource>();
			var start = new GameObject("StartRace").AddComponent<StartRace>();
			var counter = new GameObject("DownCounter");
			var helper = Child(counter, "Count", Vector3.zero);
			helper.AddComponent<SkeletonAnimation>();
			start.DownCounterAnimHelper = helper.AddComponent<SkeletonAnimationHelper>();
			var bk = Child(counter, "Background", Vector3.zero);
			bk.AddComponent<SkeletonAnimation>();
			start.DownCounterBK = bk.AddComponent<SkeletonAnimationHelper>();
			start.myAudio = start.gameObject.AddComponent<AudioController>();

			if (networked)
			{
				// the network race's count-down to the end of the race (server event 14)
				var raceCounter = Child(ui, "RaceCounter", Vector3.zero);
				raceCounter.SetActive(false);
				cache.TheRaceCounter = raceCounter.AddComponent<RaceCounter>();
			}
			new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>();
			new GameObject("MapLoader").AddComponent<MapLoader>();
			new GameObject("RandomPropsGenerator").AddComponent<RandomPropsGenerator>();
			var pool = new GameObject("PropsPool").AddComponent<SpawnPool>();
			pool.poolName = "PropsPool";
			foreach (var prefab in propsPrefabs) pool.Add(prefab.transform);

			var wow = new GameObject("WowCamera");
			wow.SetActive(false);
			var wowCamera = wow.AddComponent<WowCameraController>();
			wowCamera.WowUIRender = Child(wow, "WowUI", Vector3.zero);
			wowCamera.WowUIAnim = wowCamera.WowUIRender.AddComponent<WOWAnimation>();
			wowCamera.CameraWOWPlayerRender = Child(wow, "WowPlayer", Vector3.zero);
			wowCamera.WowQuad = Child(wow, "WowQuad", Vector3.zero).AddComponent<MeshRenderer>();
			wow.SetActive(true);
		}

		/// <summary>The settlement shown as my player finishes: the success and fail texts and one row per seat, all
		/// hidden until the race shows them.</summary>
		static void BuildSettlement(ComponentsCache cache, GameObject ui)
		{
			cache.Settlement = Child(ui, "Settlement", Vector3.zero);
			cache.Settlement.SetActive(false);
			var settlement = cache.Settlement.AddComponent<RaceSettlementManager>();
			settlement.TextSucc = Hidden(cache.Settlement, "TextSucc");
			settlement.TextFail = Hidden(cache.Settlement, "TextFail");
			settlement.Settlements = new SettlementItem[GameSettings.GetMaxPlayers()];
			for (int i = 0; i < settlement.Settlements.Length; i++)
			{
				var row = settlement.Settlements[i] = Hidden(cache.Settlement, "SettlementItem" + (i + 1)).AddComponent<SettlementItem>();
				row.PlayerName = Child<EasyFontTextMesh>(row, "PlayerName");
				var exp = Ratio(row, "Exp", out row.ExpCount);
				row.ExpRatio = exp[0]; row.ExpRatioDot = exp[1]; row.ExpRatio2 = exp[2]; row.ExpRatio3 = exp[3];
				var gold = Ratio(row, "Glod", out row.GlodCount);
				row.GlodRatio = gold[0]; row.GlodRatioDot = gold[1]; row.GlodRatio2 = gold[2]; row.GlodRatio3 = gold[3];
				row.ExpUp = Hidden(row.gameObject, "ExpUp");
				row.GlodUp = Hidden(row.gameObject, "GlodUp");
				row.ItemFailText = Hidden(row.gameObject, "ItemFailText");
			}
		}

		static GameObject Hidden(GameObject parent, string name)
		{
			var go = Child(parent, name);
			go.SetActive(false);
			return go;
		}

		/// <summary>A row's experience or gold: its icon holding the count and the ratio's digits (first, dot, second,
		/// third).</summary>
		static tk2dSprite[] Ratio(Component row, string name, out EasyFontTextMesh count)
		{
			var icon = Hidden(row.gameObject, name);
			count = Hidden(icon, "Count").AddComponent<EasyFontTextMesh>();
			var ratio = Hidden(icon, "Ratio");
			var digits = new tk2dSprite[4];
			for (int i = 0; i < digits.Length; i++) digits[i] = Hidden(ratio, "Ratio" + i).AddComponent<tk2dSprite>();
			return digits;
		}
	}
}
