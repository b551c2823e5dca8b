/*
 * Resolves bundle paths and asset names for audio, UI atlases, textures, prefabs, config text,
 * character colliders and map levels, and hands each request to ResourceManager.GetResources or
 * GetMapBundle. Most loaders pass a fixed bundle path, or fill a "{0}" template, together with an
 * asset name. Props and effects go instead to the pooled spawner on GameManager.Instance. The
 * static constructor fills a name table that LoadProps indexes by enum value. LoadMapAudioClip
 * reuses one shared StringBuilder between calls.
 */
using System;
using System.Text;

namespace LorvaTo.Ragerun
{
    public static class ResourceLoader
    {
        #region bundle_path
        public const string GUI = "_UIResources/Prefab";
        public const string GUI_ALERT = "AlertView";
        public const string GUI_INFORMATION = "NetWaitView";
        public const string PLAYERS = "_Players";
        public const string PLAYERS_PREFAB = "Player";
        /// <summary>
        /// These are static readonly rather than const because joining a char to a string is not a
        /// constant expression; they resolve to "_Players/Player" and
        /// "_UIResources/Prefab/UIOnlineGamePlayerInfo".
        /// </summary>
        public static readonly string PLAYERS_PREFAB_PATH = PLAYERS + '/' + PLAYERS_PREFAB;
        public static readonly string GUI_QUICKPLAY_PLAYER = GUI + '/' + "UIOnlineGamePlayerInfo";

        private const string RaceUI = "_RaceUI";

        /// <summary>
        /// Entries ending in "{0}" are string.Format templates whose slot takes a bundle, symbol or
        /// character name. For example, "Hero" in CHARACTERRES gives "CharacterRes/Hero".
        /// </summary>
        private const string UIRESOURCES = "UIResources/{0}";
        private const string UIRESOURCES_UIICON = "UIResources/UIIcon/{0}";
        private const string UI_CHATSYMBOL = "UIChatSymbol/{0}";
        private const string UI_MAPICON = "UIMaps/{0}";

        private const string UI_RESOURCES = "_UIResources";
        private const string UI_RESOURCES_ANIMATION = "_UIResources/Animation";
        private const string UI_RESOURCES_TEXTURE = "_UIResources/Texture";
        private const string UI_RESOURCES_PERFAB = "_UIResources/Prefab";
        private const string UI_RESOURCES_NOVICE_GUIDE = "_UIResources/NoviceGuide";
        private const string UI_RESOURCES_CHARACTER = "_UIResources/Character";
        private const string UI_RESOURCES_GAMEROOMPROP = "_UIResources/GameRoomProp";
        private const string UI_RESOURCES_EFFECT_ENTERROOMEFFECT = "_UIResources/Effect/EnterRoomEffect";
        private const string UI_RESOURCES_NOVICE_GUIDE_NODE = "_UIResources/NoviceGuideNode";
        
        private const string UIICON = "UIIcon";
        private const string CONFIG = "_Config";
        
        private const string GUIMESSAGE = "GUIMessage";
        private const string GUIMESSAGE_ARRAY = "GUIMessageArray";

        private const string _TK2DUI = "_Tk2DUI/{0}";

        private const string MAP_BACKGROUND = "_MapBackGround";

        private const string AUDIO_CLIP = "_Sounds";

        /// <summary>
        /// A character's folder holds a "Body" asset and a "colliders" prefab. LoadBody,
        /// LoadCollider and LoadColliders each fill this template with the character name.
        /// </summary>
        private const string CHARACTERRES = "CharacterRes/{0}";
        private const string CHARACTERRES_BODY = "Body";
        private const string CHARACTERRES_COLLIDER = "colliders";

        private const string MapCOlorData = "MapColorData";

        #endregion
        /// <summary>
        /// Caches each PropsType name once, so spawning a prop does not call ToString on the enum
        /// every time. Slot i holds the i-th value that Enum.GetValues returns.
        /// </summary>
        static ResourceLoader()
        {
            Server.Shared.PropsType[] types = System.Enum.GetValues(typeof(Server.Shared.PropsType)) as Server.Shared.PropsType[];
            PropsNameCache = new string[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                PropsNameCache[i] = types[i].ToString();
            }

        }
        #region common_loader
        public static UnityEngine.AudioClip LoadMapAudioClip(string _audio)
        {
            // Setting Length to 0 clears the text left by the previous call, because the builder
            // is one static instance shared across calls.
            sbAudioName.Length = 0;
            sbAudioName.Append("Sounds_");
            // The bundle name depends on the current map series; a series of 3 gives the bundle
            // "Sounds_3", and _audio is looked up inside it.
            sbAudioName.Append(Global.CurrentMapSeries);
            return ResourceManager.GetResources<UnityEngine.AudioClip>(sbAudioName.ToString(), _audio);
        }

        public static UnityEngine.AudioClip LoadPersonalAudio(string _characterName, string audioName)
        {
            // Voice clips live in the character's own bundle; "Hero" gives the bundle
            // "CharacterRes/Hero".
            return ResourceManager.GetResources<UnityEngine.AudioClip>(string.Format(CHARACTERRES, _characterName), audioName);
        }

        /// <summary>
        /// 加载界面通用字体资源
        /// </summary>
        public static UnityEngine.Font LoadUIResFont(string _res)
        {
            return ResourceManager.GetResources<UnityEngine.Font>(UI_RESOURCES, _res);
        }

        public static UnityEngine.Texture LoadUIResTexture(string _bundle, string _res)
        {
            return ResourceManager.GetResources<UnityEngine.Texture>(UI_RESOURCES_TEXTURE, _res);
        }

        public static UIAtlas LoadUIIconSprite(string _bundle)
        {
            // Only the bundle varies here; the atlas asset is always named "UIIcon", so "Shop"
            // loads "UIIcon" from "UIResources/UIIcon/Shop".
            return ResourceManager.GetResources<UIAtlas>(string.Format(UIRESOURCES_UIICON, _bundle), UIICON);
        }

        public static UIAtlas LoadUIResSprite(string _bundle)
        {
            // The atlas asset has the same name as its bundle, so "Common" loads "Common" from
            // "UIResources/Common".
            return ResourceManager.GetResources<UIAtlas>(string.Format(UIRESOURCES, _bundle), _bundle);
        }

        public static UIAtlas LoadUIResSprite(string _bundle, string _res)
        {
            return ResourceManager.GetResources<UIAtlas>(string.Format(UIRESOURCES, _bundle), _res);
        }

        public static UIAtlas LoadUIChatSymbolSprite(string _symbol)
        {
            // Formatting twice nests the templates: the first pass gives
            // "UIResources/UIChatSymbol/{0}", and the second fills the symbol in. "smile" gives
            // the bundle "UIResources/UIChatSymbol/smile" with the asset "smile".
            string bundle = string.Format(UIRESOURCES, UI_CHATSYMBOL);
            return ResourceManager.GetResources<UIAtlas>(string.Format(bundle, _symbol), _symbol);
        }

        public static UIAtlas LoadUIMapSprite(string _atlas)
        {
            string bundle = string.Format(UIRESOURCES, _atlas);
            return ResourceManager.GetResources<UIAtlas>(bundle, _atlas);
        }

        public static UnityEngine.GameObject LoadGameRoomPropObject(string _prop)
        {
            return ResourceManager.GetResources<UnityEngine.GameObject>(UI_RESOURCES_GAMEROOMPROP, _prop);
        }

        public static UnityEngine.GameObject LoadEnterGameEffect(string _effectId)
        {
            // Plays the sound set in the system config under "Audio" plus the id before returning
            // the prefab. The id "12" reads the key "Audio12" and loads the asset "12" from the
            // enter-room effect bundle.
            GlobalAudioPlay.PlayAudio(Server.Configs.Config.Systems.GetSystemConfig("Audio" + _effectId));
            return ResourceManager.GetResources<UnityEngine.GameObject>(UI_RESOURCES_EFFECT_ENTERROOMEFFECT, _effectId);
        }

        public static UnityEngine.Object LoadNoviceGuideNode(string _prefab)
        {
            return ResourceManager.GetResources<UnityEngine.Object>(UI_RESOURCES_NOVICE_GUIDE_NODE, _prefab);
        }
        public static UnityEngine.GameObject LoadRaceUI(string name)
        {
            return ResourceManager.GetResources<UnityEngine.GameObject>(RaceUI, name);
        }

        public static UnityEngine.Object LoadMapData(string assetName)
        {
            // Goes through LoadObject, so the result is an untyped UnityEngine.Object from the
            // MapColorData bundle.
            return LoadObject(MapCOlorData, assetName);
        }

        #endregion

        public static UnityEngine.AudioClip LoadAudioClip(string _audio)
        {
            return ResourceManager.GetResources<UnityEngine.AudioClip>(AUDIO_CLIP, _audio);
        }

        public static UnityEngine.Object LoadObject(string _bundleName, string _resName)
        {
            return ResourceManager.GetResources<UnityEngine.Object>(_bundleName, _resName);
        }

        public static UnityEngine.GameObject LoadPrefab(string _bundleName, string _resName)
        {
            return ResourceManager.GetResources<UnityEngine.GameObject>(_bundleName, _resName);
        }

        public static UnityEngine.Texture LoadTexture(string _bundleName, string _resName)
        {
            return ResourceManager.GetResources<UnityEngine.Texture>(_bundleName, _resName);
        }

        public static UnityEngine.Texture LoadCharacterTexture(string _characterName)
        {
            return LoadTexture(UI_RESOURCES_CHARACTER, _characterName);
        }

        public static UnityEngine.Object LoadNoviceGuideObject(string _ng)
        {
            return LoadObject(UI_RESOURCES_NOVICE_GUIDE, _ng);
        }

        public static UnityEngine.Object LoadUIPlane(string _plane)
        {
            return LoadObject(UI_RESOURCES_PERFAB, _plane);
        }

        #region config_loader

        public static string LoadConfigValue(string _config)
        {
            // Adds the ShieldString pass to the raw text that LoadConfigValueNoShield reads from
            // the "_Config" bundle.
            return Client.MomoUtility.ShieldString(LoadConfigValueNoShield(_config));
        }

        public static string LoadConfigValueNoShield(string _config)
        {
            // A missing asset gives a null TextAsset, and this becomes an empty string, so callers
            // always get a non-null string.
            UnityEngine.TextAsset config = ResourceManager.GetResources<UnityEngine.TextAsset>(CONFIG, _config, false);
            return config != null ? config.text : string.Empty;
        }

        public static string[] LoadConfigByListString(string _config)
        {
            // Carriage returns and spaces are removed before the split. Text such as "a b\r\nc"
            // becomes "ab\nc" and then one entry per line. A trailing newline leaves an empty last
            // entry.
            string text = LoadConfigValue(_config);
            text = text.Replace("\r", string.Empty);
            text = text.Replace(" ", string.Empty);
            // ShieldString runs a second time here, after the whitespace is gone, on top of the
            // pass inside LoadConfigValue.
            text = Client.MomoUtility.ShieldString(text);
            return text.Split('\n');
        }

        public static UnityEngine.TextAsset LoadGUIMessage()
        {
            return ResourceManager.GetResources<UnityEngine.TextAsset>(CONFIG, GUIMESSAGE);
        }

        public static UnityEngine.TextAsset LoadGUIMessageArray()
        {
            return ResourceManager.GetResources<UnityEngine.TextAsset>(CONFIG, GUIMESSAGE_ARRAY);
        }

        #endregion
        public static tk2dSpriteCollectionData LoadTK2DCollectionData(string assetName)
        {
            // Each tk2d collection has its own bundle, named after the asset; "Hud" loads "Hud"
            // from "_Tk2DUI/Hud".
            return ResourceManager.GetResources<tk2dSpriteCollectionData>(string.Format(_TK2DUI, assetName), assetName);
        }



        public static UnityEngine.Object LoadBody(string _characterName)
        {
            return LoadObject(string.Format(CHARACTERRES, _characterName), CHARACTERRES_BODY);
        }

        public static UnityEngine.Object LoadUIAnimation()
        {
            return LoadObject(UI_RESOURCES_ANIMATION, "UI");
        }

        public static UnityEngine.Object LoadCollider(string _characterName)
        {
            return LoadObject(string.Format(CHARACTERRES, _characterName), CHARACTERRES_COLLIDER);
        }

        public static UnityEngine.GameObject LoadPrefabFromCache(string _bundleName, string _prefabName)
        {
            UnityEngine.GameObject prefab = null;
            // The file loads when caching is off or the name is not yet cached. The cache key is
            // the prefab name alone, so two bundles holding prefabs with the same name share one
            // cached entry.
            if (!NetworkingPeer.UsePrefabCache || !NetworkingPeer.PrefabCache.TryGetValue(_prefabName, out prefab))
            {
                prefab = LoadPrefab(_bundleName, _prefabName);
                // The prefab is stored only while caching is on, and only on a miss, so Add never
                // meets a key that TryGetValue has just found.
                if (NetworkingPeer.UsePrefabCache)
                    NetworkingPeer.PrefabCache.Add(_prefabName, prefab);
            }
            return prefab;
        }

        public static UnityEngine.GameObject LoadMapBackGround(string _backGroundName)
        {
            //Load from bundle
            UnityEngine.GameObject backGround = UnityEngine.Object.Instantiate(LoadPrefab(MAP_BACKGROUND, _backGroundName)) as UnityEngine.GameObject;
            // Parenting to the main camera makes the background follow the view; the local
            // positions below are relative to the camera.
            backGround.transform.parent = UnityEngine.Camera.main.transform;
            // Backgrounds whose names begin with "01", such as "01A", take the first offset; every
            // other name takes the second.
            if (_backGroundName.StartsWith("01"))
            {
                backGround.transform.localPosition = new UnityEngine.Vector3(-39, -4, 20);
            }
            else
            {
                backGround.transform.localPosition = new UnityEngine.Vector3(-45, 26, 20);
            }

            return backGround;

        }

        public static void LoadColliders(string _name, RaycastCharacterController2D controller, UnityEngine.Transform body)
        {
            // The character's "colliders" prefab serves only as a template. Its
            // RaycastCharacterController supplies the collider layout, which is copied onto the
            // given controller.
            UnityEngine.GameObject colliderAsset = LoadPrefab(string.Format(CHARACTERRES, _name), CHARACTERRES_COLLIDER);
            RaycastCharacterController obj = colliderAsset.GetComponent<RaycastCharacterController>();
            controller.feetColliders = CloneColliders(obj.feetColliders, body);
            controller.headColliders = CloneColliders(obj.headColliders, body);
            controller.sides = CloneColliders(obj.sides, body);
            // Runs after sides has been replaced, so the controller updates from the cloned side
            // colliders bound to body.
            controller.UpdateSideColliders();
        }

        private static string[] PropsNameCache = null;

        public static UnityEngine.Transform LoadProps(Server.Shared.PropsType type, UnityEngine.Vector3 position)
        {
            // Indexing by (int)type relies on PropsType values running from 0 with no gaps, in the
            // same order that filled PropsNameCache in the static constructor.
            UnityEngine.Transform trans = GameManager.Instance.PropsPool.Spawn(PropsNameCache[(int)type]);
            trans.position = position;
            return trans;
        }

        public static UnityEngine.Transform LoadProps(Server.Shared.PropsType type, UnityEngine.Vector3 position, PlayerController sourcePlayer, PlayerController tagetPlayer)
        {
            UnityEngine.Transform trans = GameManager.Instance.PropsPool.Spawn(PropsNameCache[(int)type], sourcePlayer, tagetPlayer);
            // The spawner may return no transform for this overload, so the position is set only
            // when one came back.
            if (trans)
                trans.position = position;
            return trans;
        }

        public static UnityEngine.Transform LoadPropsEffect(string name)
        {
            // Passing null for both players spawns the effect without a source or target player.
            return LoadPropsEffect(name, null, null);
        }

        public static void ResetPropsEffect(UnityEngine.Transform transform)
        {
            GameManager.Instance.PropsPool.Despawn(transform);
        }

        public static void ResetPropsEffect(UnityEngine.Transform trans, float delayTime)
        {
            // The object goes back to the pool after delayTime rather than at once.
            GameManager.Instance.PropsPool.Despawn(trans, delayTime);
        }

        private static string[] PropPrefabs = new string[] { Server.Shared.PropsType.TorroVelFlywheel.ToString(), Server.Shared.PropsType.Refine.ToString(), Server.Shared.PropsType.Blinder.ToString(), "Blinder_Effect", Server.Shared.PropsType.FireAcceleration.ToString(), "FireAcceleration_Efect", Server.Shared.PropsType.Bubble.ToString(), "Bubble_Effect", Server.Shared.PropsType.SpiderNet.ToString(), "SpiderNet_Effect", "MentalDisturbance_Effect", Server.Shared.PropsType.NiMaEmperor.ToString(), "NiMaEmperor_Effect", Server.Shared.PropsType.NiMaShield.ToString(), Server.Shared.PropsType.Oil.ToString(), "Oil_Effect", "Oil_ScreenEffect", Server.Shared.PropsType.Rocket.ToString(), "Rocket_Exp_Text", "Rocket_Explosion", "SreenShake", Server.Shared.PropsType.Thunder.ToString(), "Thunder_Clouds", "Thunder_Effect", Server.Shared.PropsType.TornadoGenerator.ToString() };

        public static bool IsSpawned(UnityEngine.Transform transform)
        {
            return GameManager.Instance.PropsPool.IsSpawned(transform);
        }

        public static UnityEngine.Transform LoadPropsEffect(string name, PlayerController sourcePlayer, PlayerController targetPlayer)
        {
            return GameManager.Instance.PropsPool.Spawn(name, sourcePlayer, targetPlayer);
        }

        public static UnityEngine.Transform LoadSpecialSkill(string name)
        {
            return LoadSpecialSkill(name, null, null);
        }

        public static UnityEngine.Transform LoadSpecialSkill(string name, PlayerController sourcePlayer, PlayerController targetPlayer)
        {
            return GameManager.Instance.PropsPool.Spawn(name, sourcePlayer, targetPlayer);
        }

        public static void LoadMapScene(string mapName)
        {
            // A level shipped as a prefab in the "_Levels" map bundle is instantiated first. Only
            // when that bundle gives nothing is the scene loaded additively by name, which keeps
            // the scenes already open.
            UnityEngine.GameObject map = LoadLevelInternal(mapName);
            if (map == null)
                UnityEngine.Application.LoadLevelAdditive(mapName);
        }

        private static UnityEngine.GameObject LoadLevelInternal(string mapName)
        {
            // A null from GetMapBundle is passed through as null, so LoadMapScene can take the
            // scene fallback.
            UnityEngine.GameObject mapAsset = (UnityEngine.GameObject)ResourceManager.GetMapBundle("_Levels", mapName);
            if (mapAsset == null)
                return null;
            return UnityEngine.Object.Instantiate(mapAsset) as UnityEngine.GameObject;
        }

        private static RaycastCollider2D[] CloneColliders(RaycastCollider[] source, UnityEngine.Transform newTransform)
        {
            // The output array has the same length as the source, so an empty source gives an
            // empty array.
            RaycastCollider2D[] toReturn = new RaycastCollider2D[source.Length];

            RaycastCollider2D cloneCollider = null;
            for (int i = 0; i < toReturn.Length; i++)
            {
                cloneCollider = new RaycastCollider2D();
                // Each clone is bound to the new body transform but keeps the template's offset,
                // distance and direction. The template prefab's own colliders stay untouched.
                cloneCollider.transform = newTransform;
                cloneCollider.offset = source[i].offset;
                cloneCollider.distance = source[i].distance;
                cloneCollider.direction = source[i].direction;
                toReturn[i] = cloneCollider;
            }

            return toReturn;
        }

        private static StringBuilder sbAudioName = new StringBuilder();
    }
}
