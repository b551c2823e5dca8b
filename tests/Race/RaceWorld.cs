using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Race
{
	/// <summary>
	/// The race as the editor holds it: the "Race" scene's roots, the map "01_01" (a floor, the start positions, a props
	/// box, a mechanism, the finish), the _Players/Player prefab, the characters' body and collider assets, the props
	/// pool's prefabs and the newbie's guide; the single room with my player and the AI players; the props table as the
	/// server's config gives it, loaded as sign-in loads it.
	/// </summary>
	static class RaceWorld
	{
		public const string Map = "01_01";
		public const string Character = "WhiteMan";
		public static float FinishX = 120f;
		public static float PropsBoxX = 30f;
		public static bool WithPropsBox = true;
		/// <summary>The props the map's box gives (a box set to give one props), or any props.</summary>
		public static PropsType? BoxProps;
		/// <summary>My character's special skill, if not my served character's: the served character holding it is bought and
		/// selected as the character screen does.</summary>
		public static string MySkill;
		/// <summary>The mechanism the map holds at MechanismX (a key of Mechanisms), if it holds one.</summary>
		public static string Mechanism;
		public static float MechanismX = 30f;
		/// <summary>Where the map has a deceleration strip on the floor, if it has one.</summary>
		public static float? SlowStripX;
		/// <summary>Where the map has a low wall across the way, if it has one.</summary>
		public static float? WallX;

		static GameObject holder;

		public static string MyId { get { return GameManager.GetCurrentPlayerId(); } }

		/// <summary>Prepares the room and the assets, then loads the race with the given number of AI players.</summary>
		public static void Load(int aiCount)
		{
			// a load is never networked unless a test sets it after this line, so a networked
			// prefab of an earlier run is not built.
			Networked = false;
			Prepare();
			var room = new GameObject("NetworkRoom").AddComponent<NetworkRoom>();
			// the room is emptied before my player and the AIs are added.
			room.Reset();
			room.AddMyPlayer();

			for (int i = 0; i < aiCount; i++) { var ai = Bot(i); room.AddAIPlayer(BotProperties(ai), ai); }
			// seated as the single race's start seats them (UISingel.OnStartGameBtnClick), its shuffle seeded to leave me in front
			UnityEngine.Random.seed = 4;
			room.PrepareDataForRace();

			Application.LoadLevel("Race");
			// three frames to build the scene and its map and spawn the players.
			Host.RunFrames(3);
		}

		/// <summary>The difficulty of the AI players: a "hell" one has its character's top-star buff.</summary>
		public static GameDifficulty BotLevel = GameDifficulty.Idot;

		/// <summary>The AI player i, as the room's master adds it.</summary>
		public static AIInfo Bot(int i)
		{
			// the "__bot__" + i id is the one RaceJobTests finds the AI by.
			var ai = new AIInfo { Id = "__bot__" + i, Name = "bot" + i, Character = Character, Level = BotLevel, PlayerLevel = 1 };
			ai.Data = AIManager.BuildAIData(ai);
			return ai;
		}

		public static Dictionary<object, object> BotProperties(AIInfo ai)
		{
			return new Dictionary<object, object> { { "r", ai.Id }, { "i", ai.Id }, { "s", "1" }, { "n", ai.Name }, { "l", "1" }, { "c", Character } };
		}

		/// <summary>The race's player prefab also holds its network parts (PhotonView, PlayerMovementMotor,
		/// PlayerControllerNetworkHelper), as the networked race spawns it through PhotonNetwork.Instantiate.</summary>
		public static bool Networked;

		/// <summary>The assets, the scenes, the props table and me, signed in on a fresh client; no room.</summary>
		public static void Prepare()
		{
			GameManager.ClearCache();
			LoadPropsTable();
			Debug.Quiet = true;
			lock (Debug.Lines) Debug.Lines.Clear();
			Global.Clear();
			// a single race: no network game, on this map.
			Global.IsNetworkGame = false;
			Global.CurrentMap = Map;
			// the guide test pauses the game with a time scale of 0, so each race starts unpaused.
			Time.timeScale = 1f;
			Assets();
			// the Rank and Start scenes load as a bare object.
			Host.RegisterScene("Rank", () => new GameObject("RankScene"));
			Host.RegisterScene("Start", () => new GameObject("StartScene"));
		}

		/// <summary>The race's assets and the "Race" scene and map builders, for a player with no asset of an earlier run.</summary>
		public static void Assets()
		{
			// the prefab cache and ResourceManager's non-public saveDic are emptied, so no prefab
			// of an earlier run is handed out again.
			NetworkingPeer.PrefabCache.Clear();
			typeof(GameManager).Assembly.GetType("LorvaTo.Ragerun.ResourceManager").GetField("saveDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			AddPrefabs();
			// the race and the map scenes are built by BuildRace and BuildMap on load.
			Host.RegisterScene("Race", BuildRace);
			Host.RegisterScene(Map, BuildMap);
		}

		/// <summary>The tables as the game loads them: a player signed in against the server stand-in through the game's
		/// own path, whose OnChannelPrepared loads the served props table; the character of MySkill bought and selected; the
		/// AI manager reads the served characters on its first use after sign-in, as in a fresh start of the game; and my
		/// served player information cached by the single race's start (UIAcrossScene.fcStartSingle).</summary>
		static void LoadPropsTable()
		{
			// the server is needed only for the sign-in and the tables, and is disposed after
			// them.
			using (var server = RageRun.Tests.Screens.ScreenKit.StartServer())
			{
				var ui = RageRun.Tests.Screens.ScreenKit.StartScreens();
				Host.Frame();
				RageRun.Tests.Screens.ScreenKit.SignIn(ui, "me");
				// when no character holds MySkill, nothing is bought or selected.
				var character = MomoClient.Instance.ItemsDB.GetAllItems().OfType<MomoPlayerCharacterItem>().FirstOrDefault(c => c.SpecialSkill == MySkill);
				if (character != null)
				{
					if (!MomoClient.CurrentPlayer.IsMyItem(character.Id)) ui.StartCoroutine(MomoClient.Instance.BuyCharacter(ui, MomoPlayerItemPaymentType.ByDiamonds, character.Id.ToString(), character.NeedUnlock));
					RageRun.Tests.Screens.ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.IsMyItem(character.Id));
					ui.StartCoroutine(MomoClient.Instance.SelectItem(ui, character.Id));
					RageRun.Tests.Screens.ScreenKit.WaitFor(() => MomoClient.CurrentPlayer.IsMySelectedItem(character.Id));
				}
				const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
				// AIManager's static tables are emptied and rebuilt, so they are read from this
				// sign-in's served characters and not from an earlier one.
				foreach (var f in new[] { "CharacterSkills", "CharacterSkillsData", "CharacterBuffData" }) ((System.Collections.IDictionary)typeof(AIManager).GetField(f, statics).GetValue(null)).Clear();
				typeof(AIManager).GetMethod("BuildCharacterSkills", statics).Invoke(null, null);
				Global.CurrentMap = Map;
				Host.RegisterScene("Loading", () => new GameObject("LoadingScene"));
				new GameObject("UIAcrossScene").AddComponent<UI.UIAcrossScene>().fcStartSingle();
				// the race needs my player information in GameManager's cache, which fcStartSingle
				// fills.
				RageRun.Tests.Screens.ScreenKit.WaitFor(() => GameManager.GetCache(MomoClient.CurrentPlayer.Id) != null);
			}
			// the host is reset after the sign-in, before the race's assets are added.
			Host.Reset();
		}

		static GameObject Child(GameObject parent, string name, Vector3 local)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = local;
			return go;
		}

		static void AddPrefabs()
		{
			holder = new GameObject("(assets)");
			// the holder is inactive, so the prefabs under it never wake; it stays through scene
			// loads.
			holder.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(holder);

			// the character's body: a Spine skeleton with its animator, and the collider layout of the character
			var body = Child(holder, "Body", Vector3.zero);
			body.AddComponent<SkeletonAnimation>();
			body.AddComponent<PlayerSpineAnimator>();
			Child(body, "GhostRoot", Vector3.zero).AddComponent<Spine.Unity.SkeletonGhost>();
			// every character, and WhiteMan, gets the same body.
			foreach (var character in CharacterManager.Characters.Concat(new[] { Character }))
				Host.AddResource("CharacterRes/" + character + "/Body", body);

			var colliders = Child(holder, "colliders", Vector3.zero);
			var layout = colliders.AddComponent<RaycastCharacterController>();
			// the feet's rays start 0.5 up and reach 0.5 down, so they meet the floor's top when
			// the player stands at y 0.
			layout.feetColliders = new[] { Ray(-0.3f, 0.5f, 0.5f, RC_Direction.DOWN), Ray(0.3f, 0.5f, 0.5f, RC_Direction.DOWN) };
			layout.headColliders = new[] { Ray(0f, 0.5f, 0.6f, RC_Direction.UP) };
			// the side rays reach 0.4 to the right and left, which is where a wall stops the
			// player.
			layout.sides = new[] { Ray(0f, 0.5f, 0.4f, RC_Direction.RIGHT), Ray(0f, 0.5f, 0.4f, RC_Direction.LEFT) };
			foreach (var character in CharacterManager.Characters.Concat(new[] { Character }))
				Host.AddResource("CharacterRes/" + character + "/colliders", colliders);

			// the player prefab _Players/Player
			var player = Child(holder, "Player", Vector3.zero);
			player.tag = "Player";
			var controller = player.AddComponent<PlayerController>();
			player.AddComponent<CharacterPlayerInput>();
			var raycast = player.AddComponent<RaycastCharacterController2D>();
			var sprite = player.AddComponent<CurrentCharacterSprite>();
			sprite.RaycastCharacterController = raycast;
			controller.Audio = player.AddComponent<AudioController>();
			var emoji = Child(player, "Emoji", Vector3.up);
			controller.Emoji = emoji.AddComponent<EmojiController>();
			controller.Emoji.TheSprite = emoji.AddComponent<tk2dSprite>();
			controller.MyName = Child(player, "Name", Vector3.up * 2f).AddComponent<EasyFontTextMesh>();
			controller.RankSprite = Child(player, "Rank", Vector3.up * 3f).AddComponent<tk2dSprite>();
			controller.PlayerPosition = Child(player, "PlayerPosition", Vector3.zero).AddComponent<PlayerPosition>();
			controller.PlayerPosition.Player = controller;
			controller.PlayerPosition.TheSprite = controller.PlayerPosition.gameObject.AddComponent<tk2dSprite>();
			controller.PlayerSpecialSkillCDEffect = Child(player, "CD", Vector3.zero).AddComponent<CDEffect>();
			// the magic box's hit, its animation hidden until a box hits the player
			controller.AnimatorController = Child(player, "MagicBoxEffect", Vector3.zero).AddComponent<TK2DAnimatorController>();
			controller.AnimatorController.anima = Part<tk2dSpriteAnimator>(controller.AnimatorController.gameObject, "Anim", Vector3.zero);
			var propsAnim = Child(player, "props_anim", Vector3.up);
			propsAnim.AddComponent<SkeletonAnimation>();
			propsAnim.AddComponent<SkeletonAnimationHelper>();
			Child(player, "Network", Vector3.zero);
			Child(player, "Sensor", Vector3.zero).SetActive(false);
			var checker = Child(player, "PropsChecker", new Vector3(0f, 0.5f, 0f));
			// a box 0.6 wide and 1 tall from the player's feet, which the props box meets.
			var box = checker.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(0.6f, 1f, 1f);
			checker.AddComponent<PropsBoxCollider>();
			checker.SetActive(false);
			controller.PropsChecker = checker;
			// the network parts only for a networked race.
			if (Networked)
			{
				player.AddComponent<PhotonView>();
				controller.MovementMotor = player.AddComponent<PlayerMovementMotor>();
				controller.MovementMotor.Controller = controller;
				player.AddComponent<PlayerControllerNetworkHelper>().Controller = controller;
			}
			Host.AddResource("_Players/Player", player);
			Host.AddResource("Sounds_01/bgm", new AudioClip { name = "bgm", length = 60f });
			// one background for each colour scheme, so whichever scheme the map picks is found.
			foreach (MapColorSchemeConfig.MapBGSchemeType scheme in Enum.GetValues(typeof(MapColorSchemeConfig.MapBGSchemeType)))
				Host.AddResource("_MapBackGround/01_" + scheme + "_bg", Child(holder, "background", Vector3.zero));
			AddPoolPrefabs();

			// the newbie's in-race guide: the start hint, and the hints by the skill, props and jump buttons, all hidden
			var guide = Child(holder, "Guidemanager", Vector3.zero).AddComponent<PlayerGuideManager>();
			guide.GuideStart = Part<tk2dUIItem>(guide.gameObject, "GuideStart", Vector3.zero);
			guide.GuideSkillButton = Hint(guide, "GuideSkill", GuideItem.BtnType.SkillButton);
			guide.GuidePowerButton = Hint(guide, "GuidePower", GuideItem.BtnType.PowerButton);
			guide.GuideJumpButton = Hint(guide, "GuideJump", GuideItem.BtnType.JumpButton);
			// the big props hint is pressed as a tk2dUIItem, and holds its own effect child.
			guide.GuidePowerButtonBig = Hint(guide, "GuidePowerBig", GuideItem.BtnType.PowerButton).gameObject.AddComponent<tk2dUIItem>();
			guide.GuidePowerButtonBigEffect = Child(guide.GuidePowerButtonBig.gameObject, "Effect", Vector3.zero);
			Host.AddResource("PlayerGuide/Guidemanager", guide.gameObject);
		}

		static GuideItem Hint(Component guide, string name, GuideItem.BtnType button)
		{
			var hint = Part<GuideItem>(guide.gameObject, name, Vector3.zero);
			hint.content = Child(hint.gameObject, "Text", Vector3.zero).AddComponent<EasyFontTextMesh>();
			hint.SourceBtn = button;
			return hint;
		}

		static readonly List<GameObject> poolPrefabs = new List<GameObject>();

		/// <summary>A prefab of the props pool (the effects and platforms that props spawn).</summary>
		static GameObject PoolPrefab(string name, params Type[] components)
		{
			var go = Child(holder, name, Vector3.zero);
			foreach (var t in components) go.AddComponent(t);
			poolPrefabs.Add(go);
			return go;
		}

		/// <summary>A hidden child of a prefab holding the component (an animation or sprite the prefab shows).</summary>
		static T Part<T>(GameObject prefab, string name, Vector3 local) where T : Component
		{
			var go = Child(prefab, name, local);
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		/// <summary>A props' platform that players run over: its trigger box lying on the floor.</summary>
		static GameObject Trap(string name, params Type[] components)
		{
			var go = PoolPrefab(name, components);
			var area = go.AddComponent<BoxCollider2D>();
			area.isTrigger = true;
			area.size = new Vector2(2f, 0.3f);
			return go;
		}

		/// <summary>The props pool's prefabs as the editor holds them: each props' platform with the fields its class
		/// reads, and the effects the props show on a player or on the screen.</summary>
		static void AddPoolPrefabs()
		{
			poolPrefabs.Clear();
			// DeadTimeOnFinal on an effect, RotationFollow on the effects that follow a player.
			var dead = typeof(DeadTimeOnFinal);
			var follow = typeof(RotationFollow);
			foreach (var name in new[] { "Thunder_Effect", "SpecialSkill_RelaseEffect", "SpecialSkill01", "SpecialSkill06", "SpecialSkill10_01", "SpecialSkill10_02", "PlayerbuffEffect_1", "PlayerbuffEffect_3", "Rocket_Explosion", "Rocket_Exp_Text", "GhostEffect",
				"ScreenShake", "ScreenShakeUpAndDown", "SpiderNet_Effect", "Refine", "GroupRefine", "NimaMace", "Oil_ScreenEffect" })
				PoolPrefab(name, dead);
			foreach (var name in new[] { "SpeedLine_Effect", "SlowEffect", "Blinder_Effect", "Mangnent_Effect_Source", "Mangnent_Effect_Target",
				"TornadoGenerator_Effect", "Oil_Effect", "MentalDisturbance_Effect" })
				PoolPrefab(name, dead, follow);
			PoolPrefab("Thunder", dead, typeof(PropsThunderPlatform));
			PoolPrefab("TornadoGenerator", dead, typeof(PropsTornadoGeneratorPlatform));
			PoolPrefab("NiMaShield", dead, typeof(PropsNiMaShieldPlatform));
			PoolPrefab("PaperAirplane", dead, follow, typeof(PropsPaperAirplanePlatform));
			var blinder = PoolPrefab("Blinder", dead, typeof(tk2dSprite)).AddComponent<PropsBlinderPlatform>();
			blinder.tkSprite = blinder.GetComponent<tk2dSprite>();
			foreach (var name in new[] { "Bubble", "GroupBubble" })
			{
				var bubble = PoolPrefab(name, dead);
				var ball = Child(bubble, "Ball", Vector3.zero).transform;
				ball.gameObject.AddComponent<tk2dSprite>();
				if (name == "Bubble") bubble.AddComponent<PropsBubblePlatform>().Bubble = ball;
				else bubble.AddComponent<PropsGroupBubblePlatform>().Bubble = ball;
			}
			var skillText = PoolPrefab("SkillTextItem", typeof(SkillTextItem), typeof(Tk2DTweenPosition)).GetComponent<SkillTextItem>();
			skillText.PlayerHead = Child(skillText.gameObject, "Head", Vector3.zero).AddComponent<tk2dSprite>();
			skillText.SkillText = Child(skillText.gameObject, "Text", Vector3.zero).AddComponent<tk2dSprite>();
			skillText.TweenPosition = skillText.GetComponent<Tk2DTweenPosition>();
			foreach (var name in new[] { "FireAcceleration", "GroupFireAcc" })
			{
				var fire = PoolPrefab(name, follow, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
				var fireAcc = fire.AddComponent<FireAccController>();
				fireAcc.tkAnimator = fire.GetComponent<tk2dSpriteAnimator>();
				fireAcc.TweenColor = fire.AddComponent<tk2dTweenColor>();
				fireAcc.TweenScale = fire.AddComponent<tk2dTweenScale>();
			}
			var rocket = PoolPrefab("Rocket", dead).AddComponent<PropsRocketPlatform>();
			rocket.rocketHead = Child(rocket.gameObject, "Head", Vector3.right).transform;
			rocket.rockbody = Child(rocket.gameObject, "Body", Vector3.zero).transform;
			var mark = PoolPrefab("Props_WarningMark", typeof(Rigidbody2D));
			// a kinematic body, so the warning mark does not fall.
			mark.GetComponent<Rigidbody2D>().isKinematic = true;
			mark.AddComponent<SkeletonAnimation>();
			mark.AddComponent<PropsWarningMarkController>().skelAnimationHelper = mark.AddComponent<SkeletonAnimationHelper>();
			var chain = PoolPrefab("IronBallChain", dead, typeof(SkeletonAnimation)).AddComponent<PropsIronBallChainPlatform>();
			chain.skeletonAnimation = chain.GetComponent<SkeletonAnimation>();
			var wheel = PoolPrefab("TorroVelFlywheel", dead, typeof(PropsTorroVelFlywheelPlatform), typeof(Rigidbody2D));
			// no gravity, so the flywheel does not fall.
			wheel.GetComponent<Rigidbody2D>().gravityScale = 0f;
			var wheelArea = wheel.AddComponent<CircleCollider2D>();
			wheelArea.isTrigger = true;
			wheelArea.radius = 1f;
			var potion = PoolPrefab("SupperPotion", typeof(PropsSupperPotionPlatform));
			// a potion is known by its tag, and its trigger is a 3D box.
			potion.tag = "SupperPotion";
			potion.AddComponent<BoxCollider>().isTrigger = true;
			var emperor = PoolPrefab("NiMaEmperor", dead).AddComponent<PropsNiMaEmperorPlatform>();
			emperor.NiMaEmperor = Child(emperor.gameObject, "NiMa", Vector3.up * 10f).transform;
			emperor.Head = Child(emperor.NiMaEmperor.gameObject, "Head", Vector3.up).transform;
			emperor.bodyCenter = Child(emperor.NiMaEmperor.gameObject, "Body", Vector3.zero).transform;
			emperor.tk2danim = emperor.bodyCenter.gameObject.AddComponent<tk2dSpriteAnimator>();
			emperor.delayTime = 0.3f;
			var net = Trap("SpiderNet", dead).AddComponent<PropsSpiderNetPlatform>();
			net.tkAnimator = new[] { Part<tk2dSpriteAnimator>(net.gameObject, "MyGroup", Vector3.zero), Part<tk2dSpriteAnimator>(net.gameObject, "OtherGroup", Vector3.zero) };
			var oil = Trap("Oil", dead).AddComponent<PropsOilPlatform>();
			oil.oils = new[] { Part<tk2dSpriteAnimator>(oil.gameObject, "MyGroup", Vector3.zero), Part<tk2dSpriteAnimator>(oil.gameObject, "OtherGroup", Vector3.zero) };
			// the oil's animator is the first of its two groups.
			oil.tkAnimator = oil.oils[0];
			var pipe = PoolPrefab("PipeSender", dead).AddComponent<PropsPipeSenderPlatform>();
			pipe.EffectObj = Part<tk2dSprite>(pipe.gameObject, "Fog", Vector3.zero).gameObject;
			var skill04 = PoolPrefab("SpecialSkill04", dead, follow, typeof(PositionFollow), typeof(SpecialSkill04Platform));
			skill04.tag = "SpecialSkill04";
			var reach = skill04.AddComponent<BoxCollider>();
			reach.isTrigger = true;
			// the skill's reach is 6 wide and 2 tall around it.
			reach.size = new Vector3(6f, 2f, 1f);
			// released 100 behind and 50 above the player, the nuts hang in a row just ahead of it and fall; each one's
			// reach goes down to the way, so the players running under it meet it
			var nuts = PoolPrefab("SpecialSkill08", dead, typeof(PositionFollowPro)).AddComponent<SpeciallSkill08Platform>();
			nuts.NutsItems = new NutsPlatform[8];
			for (int i = 0; i < nuts.NutsItems.Length; i++)
			{
				// eight nuts 2 apart from 102 ahead to 116, and 5 up.
				var nut = Child(nuts.gameObject, "Nut" + i, new Vector3(102f + i * 2f, 5f, 0f));
				var area = nut.AddComponent<BoxCollider2D>();
				area.isTrigger = true;
				// a box 110 tall centred at 5 reaches from −50 to 60, so from 50 above the player
				// it reaches down to the way.
				area.size = new Vector2(1.5f, 110f);
				nuts.NutsItems[i] = nut.AddComponent<NutsPlatform>();
			}
			var skill09 = PoolPrefab("SpecialSkill09", dead).AddComponent<SpecialSkill09Platform>();
			skill09.cc2d = skill09.gameObject.AddComponent<CircleCollider2D>();
			skill09.cc2d.isTrigger = true;
			var bullet = Trap("SOAPBulletCommon", dead).AddComponent<PropsSoapBulletPlatform>();
			// the bullet's props is set here; the loop below sets one only for a platform whose
			// name is a props.
			bullet.PropsType = PropsType.SoapMachine;
			var quickSand = PoolPrefab("QuickSandEffect", typeof(SkeletonAnimation)).AddComponent<QuickSandEffect>();
			quickSand.skeletonAnim = quickSand.GetComponent<SkeletonAnimation>();
			quickSand.QuickAnim = quickSand.gameObject.AddComponent<QuickSandAnimation>();
			// each props' platform names its props
			foreach (var prefab in poolPrefabs)
			{
				PropsType type;
				// Enum.TryParse is case-sensitive: a name that is no props leaves its platform's
				// PropsType as it was.
				if (prefab.GetComponent<PropsPlatform>() != null && Enum.TryParse(prefab.name, out type)) prefab.GetComponent<PropsPlatform>().PropsType = type;
			}
		}

		static RaycastCollider Ray(float x, float y, float distance, RC_Direction direction)
		{
			return new RaycastCollider { offset = new Vector3(x, y, 0f), distance = distance, direction = direction };
		}

		static void BuildRace() { RageRun.Example.Scenes.BuildRace(poolPrefabs, Networked); }

		/// <summary>A trigger box of the size, lying on the floor or standing on it, where the players' rays meet it.</summary>
		static T Area<T>(GameObject go, float width, float height, bool trigger = true) where T : Component
		{
			var area = go.AddComponent<BoxCollider2D>();
			area.isTrigger = trigger;
			area.size = new Vector2(width, height);
			// the box's bottom is 0.15 below its object: 0.3 tall lies across the floor's top
			// (−0.15 to 0.15), 2 tall stands on it up to 1.85.
			area.offset = new Vector2(0f, height / 2f - 0.15f);
			return go.AddComponent<T>();
		}

		static T Passive<T>(T platform, PropsType type) where T : PassivePropsPlatform { platform.PropsType = type; return platform; }

		/// <summary>The map's mechanisms as a map holds them, each built under its object at its place on the way.</summary>
		public static readonly Dictionary<string, Action<GameObject>> Mechanisms = new Dictionary<string, Action<GameObject>>
		{
			// the switcher on the floor under a big clock hanging above it, which falls on the player on the switcher
			{ "BigBenSwitcher", m =>
			{
				var clock = Child(m, "Bigben", new Vector3(0f, 12f, 0f));
				// the clock hangs 12 above the switcher's mechanism and falls to its ground point
				// at 0.
				clock.AddComponent<BoxCollider2D>().size = new Vector2(10f, 3f);
				var bigben = clock.AddComponent<PropsBigBenPlatform>();
				bigben.PropsType = PropsType.Bigben;
				bigben.Point = Child(m, "Point", new Vector3(0f, 10.5f, 0f)).transform;
				bigben.Gloal = Child(m, "Ground", Vector3.zero).transform;
				bigben.ItParticleEffect = Part<tk2dSprite>(m, "Dust", Vector3.zero).gameObject;
				var switcher = Passive(Area<PropsBigBenSwitcherPlatform>(Child(m, "Switcher", new Vector3(-4f, 0f, 0f)), 2f, 0.3f), PropsType.BigbenSwitcher);
				switcher.BigBenPlatform = bigben;
				bigben.TriggerObj = switcher.gameObject;
			} },
			// the switcher on the floor, and the soap machine 40 ahead that then fires its bullets back along the way
			{ "SOAPSwitcher", m =>
			{
				// the mechanism moves 40 ahead, so its switcher 40 back stays at MechanismX.
				m.transform.localPosition += new Vector3(40f, 0f, 0f);
				var switcher = Passive(Area<PropsSoapSwitcherPlatform>(Child(m, "Switcher", new Vector3(-40f, 0f, 0f)), 2f, 0.3f), PropsType.SOAPSwitcher);
				switcher.skeletonAnimation = switcher.gameObject.AddComponent<SkeletonAnimation>();
				switcher.audioSource = switcher.gameObject.AddComponent<AudioSource>();
			} },
			{ "QuickSand", m =>
			{
				var sand = Passive(Area<PropsQuickSandPlatform>(m, 3f, 0.3f), PropsType.QuickSand);
				sand.gameObject.AddComponent<SkeletonAnimation>();
				sand.skeletonAnimationHelper = sand.gameObject.AddComponent<SkeletonAnimationHelper>();
				sand.point = Child(m, "Point", Vector3.zero).transform;
			} },
			{ "FragileObjects", m =>
			{
				var fragile = Passive(Area<PropsFragileObjectsPlatform>(m, 1f, 2f), PropsType.FragileObjects);
				fragile.FragileObject = Child(m, "Vase", Vector3.zero);
				fragile.tkanim = Part<MeshRenderer>(m, "Pieces", Vector3.zero).gameObject.AddComponent<tk2dSpriteAnimator>();
				// Part hid the pieces; their object is shown again.
				fragile.tkanim.gameObject.SetActive(true);
			} },
			// a shell whose lid, its top edge, opens as a player comes into it
			{ "BeiKe", m =>
			{
				var shell = Area<ObstacleBeiKePlatform>(m, 2f, 1f);
				shell.beikeAnimation = m.AddComponent<SkeletonAnimation>();
				shell.PBox = Child(m, "Box", Vector3.zero).AddComponent<DG.Tweening.DOTweenAnimation>();
				shell.BeiKeTopCollider2D = Child(m, "Top", Vector3.up).AddComponent<EdgeCollider2D>();
			} },
			{ "DoubleFlyWheel", m =>
			{
				Area<DoubleFlyWheelPlatform>(m, 1.5f, 1.5f);
				m.AddComponent<Rigidbody2D>().isKinematic = true;
			} },
			{ "GluePool", m => Area<PropsGluePoolPlatform>(m, 3f, 0.3f).PropsType = PropsType.GluePool },
			{ "AceelerationStrip", m => Area<PropsAceelerationStripPlatform>(m, 3f, 0.3f).PropsType = PropsType.AceelerationStrip },
			{ "DecelerationStrip", m => Area<PropsDecelerationStripPlatform>(m, 3f, 0.3f).PropsType = PropsType.DecelerationStrip },
			{ "Thorns", m => Passive(Area<ObstacleThornsPlatform>(m, 2f, 0.5f), PropsType.Thorns) },
			{ "PowerGrid", m => Passive(Area<ObstaclePowerGridPlatform>(m, 1f, 3f), PropsType.PowerGrid) },
			// a sea urchin whose spines grow out (its larger edge) as it hits a player
			{ "Urchin", m =>
			{
				var urchin = Passive(Area<ObstacleUrchinPlatform>(m, 1.5f, 1.5f), PropsType.Urchin);
				urchin.skeletonAnimation = m.AddComponent<SkeletonAnimation>();
				urchin.MaxStateCollider2D = Child(m, "Spines", Vector3.up).AddComponent<EdgeCollider2D>();
				// the spines' edge is off until the urchin hits a player.
				urchin.MaxStateCollider2D.enabled = false;
				m.AddComponent<AudioSource>();
			} },
			// a piece of glass road that breaks under the player standing on it
			{ "OneTimeRoad", m =>
			{
				// not a trigger: the player stands on the road until it breaks.
				var road = Passive(Area<OneTimeRoadPlatform>(m, 3f, 0.3f, false), PropsType.OneTimeRoad);
				road.RoadType = OneTimeRoadPlatform.OneTimeRoadType.Breakable;
			} },
			// a box standing on the way that pushes back the player running into it
			{ "MagicBox", m =>
			{
				var box = Passive(Area<PropsMagicBoxPlatform>(m, 1f, 2f), PropsType.MagicBox);
				m.AddComponent<SkeletonAnimation>();
				box.skeletonAnimHelper = m.AddComponent<SkeletonAnimationHelper>();
			} },
			// a spring seat that throws the player on it up and forward
			{ "SpringSeat", m =>
			{
				var seat = Passive(Area<ObstacleSpringSeatPlatform>(m, 2f, 0.5f), PropsType.SpringSeat);
				m.AddComponent<SkeletonAnimation>();
				seat.SkeletonHelper = m.AddComponent<SkeletonAnimationHelper>();
			} },
			// a ghost going to and fro between its two points, haunting the player it meets
			{ "Ghost", m =>
			{
				var ghost = Passive(Area<ObstacleGhostPlatform>(m, 1f, 2f), PropsType.Ghost);
				ghost.TransToMove = m.transform;
				// the ghost's points are children of the map, at MechanismX ± 3, so they do not
				// move with the ghost.
				ghost.LeftPoint = Child(m.transform.parent.gameObject, "GhostLeft", new Vector3(RaceWorld.MechanismX - 3f, 0f, 0f)).transform;
				ghost.RightPoint = Child(m.transform.parent.gameObject, "GhostRight", new Vector3(RaceWorld.MechanismX + 3f, 0f, 0f)).transform;
				ghost.Speed = 2f;
			} },
			// a door panel across the way, opened by the switcher before it that the player runs through
			{ "OrganDoor", m =>
			{
				var door = Passive(m.AddComponent<ObstacleOrganDoorPlatform>(), PropsType.OrganDoor);
				door.PlatformId = 1;
				door.DoorForMap01 = Child(m, "Panel", Vector3.zero).transform;
				// the panel is solid, so it stops the player until the switcher opens it.
				Area<Platform2D>(door.DoorForMap01.gameObject, 1f, 4f, false);
				var lever = Child(m, "Switcher", new Vector3(-6f, 0f, 0f));
				// the switcher 6 before the door is known by its tag and met by a 3D box.
				lever.tag = "OrganDoorSwitcher";
				var reach = lever.AddComponent<BoxCollider>();
				reach.isTrigger = true;
				reach.size = new Vector3(1f, 3f, 1f);
				var switcher = Passive(lever.AddComponent<ObstacleOrganDoorSwitcherPlatform>(), PropsType.OrganDoorSwitcher);
				switcher.PlatformId = 2;
				switcher.oodp = door;
				switcher.Switcher = Child(lever, "Lever", Vector3.up).transform;
			} },
			// the geysers' switch on the floor, which raises their stage ahead and starts the fountains
			{ "ObstacleGeyser", m =>
			{
				var geysers = Passive(Area<ObstacleGeyserCollecionPlatform>(m, 2f, 0.3f), PropsType.ObstacleGeyser);
				// the stage starts 10 ahead and 3 below the floor, and is raised to its top at y
				// 0.
				geysers.MainStage = Child(m, "Stage", new Vector3(10f, -3f, 0f)).transform;
				geysers.TargetPoint = Child(m, "Top", new Vector3(10f, 0f, 0f)).transform;
				var fountain = Child(geysers.MainStage.gameObject, "Geyser", Vector3.zero).AddComponent<ObstacleGeyserPlatform>();
				fountain.tkAnimator = Child(fountain.gameObject, "Fountain", Vector3.zero).AddComponent<tk2dSpriteAnimator>();
				geysers.GeyserList.Add(fountain);
			} },
			// a door standing across the way that turns down, carrying the player on its stand point
			{ "CollisionDoor", m =>
			{
				var door = Passive(Area<ObstacleCollisionDoorPlatform>(m, 1f, 4f), PropsType.CollisionDoor);
				door.StandPoint = Child(m, "Stand", new Vector3(1f, 2f, 0f)).transform;
			} },
			// a tree shell whose sprite fades as the player comes into it
			{ "TrunkShell", m =>
			{
				var shell = Area<TrunkShell>(Child(m, "Shell", Vector3.zero), 2f, 2f);
				shell.TheSprite = shell.gameObject;
				shell.gameObject.AddComponent<tk2dSprite>();
				shell.tkTweenColor = shell.gameObject.AddComponent<tk2dTweenColor>();
				shell.tkTweenColor.To = Color.clear;
				shell.IsShow = true;
			} },
			// a kite floating just over the way, which sinks under the player standing on it
			{ "FlyKite", m =>
			{
				m.AddComponent<StaticObject>();
				m.AddComponent<BoxCollider2D>().size = new Vector2(6f, 0.4f);
				var kite = m.AddComponent<ObstacleFlyKitePlatform>();
				// the kite's top, float top and float bottom are one point at MechanismX on the
				// floor; it sinks to 3 below.
				kite.FloatPointTop = kite.FloatPointBotton = kite.TopPoint = Child(m.transform.parent.gameObject, "KiteTop", new Vector3(RaceWorld.MechanismX, 0f, 0f)).transform;
				kite.DownPoint = Child(m.transform.parent.gameObject, "KiteDown", new Vector3(RaceWorld.MechanismX, -3f, 0f)).transform;
				kite.FallingSpeed = 5f;
			} },
			// a coconut tree before a rock that stops the player under it: each time its crown has shaken, a coconut falls
			{ "Coco", m =>
			{
				var tree = m.AddComponent<CocoTreeManager>();
				tree.PropsType = PropsType.Coco;
				// HZ is set to 1.
				tree.HZ = 1f;
				tree.Coco = Child(m, "Coconut", new Vector3(0f, 6f, 0f));
				tree.Coco.AddComponent<Rigidbody2D>();
				Area<ObstacleCocoPlatform>(tree.Coco, 1f, 1f).PropsType = PropsType.Coco;
				// the coconut is hidden until the crown has shaken.
				tree.Coco.SetActive(false);
				tree.CocoShaker = Child(m, "Shaker", Vector3.zero).AddComponent<ClockShakeEffect>();
				tree.CocoShaker.TreeManager = tree;
				tree.CocoShaker.ObjToShake = Child(m, "Crown", new Vector3(0f, 7f, 0f)).transform;
				// a solid rock 1 ahead of the tree stops the player under it.
				Area<Platform2D>(Child(m, "Rock", new Vector3(1f, 0f, 0f)), 1f, 3f, false);
			} },
			// the newbie map's guide trigger standing across the way
			{ "GuideTrigger", m =>
			{
				var trigger = Area<GuideTrigger>(m, 1f, 4f);
				trigger.CurrentStep = GuideTrigger.Step.SingleJump;
				trigger.StepContent = GuideHint;
			} },
			// slippery ground the player slides over, out of control, to its end point
			{ "SlipperyGround", m =>
			{
				var ground = Passive(Area<PropsSlipperyGroundPlatform>(m, 6f, 0.3f), PropsType.SlipperyGround);
				ground.EndPoint = Child(m, "End", new Vector3(6f, 0f, 0f));
			} },
		};

		/// <summary>The hint of the newbie map's guide trigger (its step: the single jump).</summary>
		public const string GuideHint = "点击跳跃按钮跳过障碍";

		static void BuildMap()
		{
			var map = new GameObject(Map);
			// the floor is centred at FinishX / 2 and FinishX + 200 wide: with 120 it runs from
			// −100 to 220, its top at y 0.
			var floor = Child(map, "Floor", new Vector3(FinishX / 2f, -0.5f, 0f));
			floor.AddComponent<BoxCollider2D>().size = new Vector2(FinishX + 200f, 1f);

			Child(map, "TileMap", new Vector3(-20f, 0f, 0f));
			Child(map, "MapColorScheme", Vector3.zero).AddComponent<MapColorSchemeConfig>();
			Child(map, "RightBorder", new Vector3(FinishX + 40f, 0f, 0f));
			Child(map, "DownPoint", new Vector3(0f, -5f, 0f));
			if (SlowStripX.HasValue)
			{
				// a deceleration strip lying on the floor: the feet's rays meet it as they stand on the floor
				var strip = Child(map, "DecelerationStrip", new Vector3(SlowStripX.Value, -0.1f, 0f));
				var area = strip.AddComponent<BoxCollider2D>();
				area.isTrigger = true;
				area.size = new Vector2(4f, 0.3f);
				strip.AddComponent<PropsDecelerationStripPlatform>().PropsType = PropsType.DecelerationStrip;
			}

			if (Mechanism != null)
			{
				// its fields set before it wakes, as the map holds them
				var mechanism = Child(map, Mechanism, new Vector3(MechanismX, 0f, 0f));
				mechanism.SetActive(false);
				Mechanisms[Mechanism](mechanism);
				mechanism.SetActive(true);
			}
			if (WallX.HasValue)
			{
				// the wall is 1 wide and 1.5 tall, centred at 0.75, so it stands from the floor up
				// to 1.5.
				var wall = Child(map, "Wall", new Vector3(WallX.Value, 0.75f, 0f));
				wall.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
			}

			var starts = Child(map, "StartPositions", new Vector3(0f, 0.5f, 0f));
			Child(starts, "MaxLeft", new Vector3(-10f, 0f, 0f));
			// four start points 1.5 apart going back: 0, −1.5, −3 and −4.5; MaxLeft at −10.
			for (int i = 1; i <= 4; i++) Child(starts, "StartPlayer" + i, new Vector3(-(i - 1) * 1.5f, 0f, 0f));

			if (WithPropsBox)
			{
				var propsBox = Child(map, "PropsBox", new Vector3(PropsBoxX, 1f, 0f));
				propsBox.tag = "PropsBox";
				propsBox.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
				var box = propsBox.AddComponent<PropsBox>();
				// a box gives the one props in BoxProps if set, else any props.
				box.GenSpecifyProps = BoxProps.HasValue;
				if (BoxProps.HasValue) box.SpecifyPropsType = BoxProps.Value;
			}

			var finish = Child(map, "FinishRace", new Vector3(FinishX, 2f, 0f));
			finish.tag = "Finish";
			var line = finish.AddComponent<BoxCollider>();
			line.isTrigger = true;
			// the finish trigger is 10 tall centred at y 2, from −3 to 7.
			line.size = new Vector3(1f, 10f, 1f);
			// four points 12, 14, 16 and 18 past the finish, at the floor's top.
			for (int i = 1; i <= 4; i++) Child(finish, i.ToString(), new Vector3(10f + i * 2f, -2f, 0f));
		}
	}
}
