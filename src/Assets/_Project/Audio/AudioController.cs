/*
 * Plays the game's sound effects by name through one shared AudioSource, loading each clip on
 * first use and keeping it in one of three static caches: common clips, map-object clips, and
 * per-character clips. Coroutines fill these caches one clip per frame and then force a garbage
 * collection. The map cache is rebuilt only when Global.CurrentMapSeries changes, and the
 * character cache is trimmed to the characters passed in. The public play methods hand off to
 * private helpers that check GameSettings.IsAudioOn, look up the scene's AudioSource by name when
 * none is assigned, and fetch the clip from the matching cache. AudioLoader is a small component
 * that puts a cached common clip on its own AudioSource during Awake.
 */
using LorvaTo.Ragerun;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Component that turns game events into sound plays; the clip caches are static, so every instance
/// shares them, while the AudioSource and the personal-sound timing state belong to each instance.
/// </summary>
public class AudioController : MonoBehaviour
{
    // 音效名称
    //1、UI 相关【不会随着地图系列改变】
    private const string AUDIO_UI_BUTTON = "ui_button";							// UI按钮
	/// <summary>
	/// These UI names are loaded through GetAudioClip; only those listed in CommonAudiosToPreload
	/// are loaded ahead of time, and the rest load on their first play.
	/// </summary>
	private const string AUDIO_UI_MAP_HARD_SWITCH = "ui_map_hard_switch";			// UI难度选择
	private const string AUDIO_UI_PLAYER_COMEIN = "ui_player_comein";				// 玩家进入
	private const string AUDIO_UI_TIANFU_UPGRADE = "ui_tianfu_upgrade";				// UI天赋升级
	private const string AUDIO_UI_HINT = "ui_hint";									// UI提示
    /// <summary>
    /// Public so callers can pass it to PlaySound; it is also in CommonAudiosToPreload, so it is
    /// normally cached before first use.
    /// </summary>
    public const string AUDIO_UI_EXPERIENCE = "ui_experience_bar";					// UI经验条
	private const string AUDIO_UI_RANK_BGM = "ui_rank_bgm";							// UI排行榜
	private const string AUDIO_UI_PLAYER_UPGRATE = "ui_player_upgrate";				// UI玩家升级
	private const string AUDIO_UI_DIAMONDS_BILLING = "ui_diamonds_billing";			// UI钻石购买
    private const string AUIOD_UI_GIFTGETTING = "ui_giftgetting";                   // UI礼包获取
    private const string AUDIO_UI_BUYSUCCESS = "ui_buysuccess";                     // 购买成功
    private const string AUDIO_UI_PLAYGAME = "ui_button_play";                      // 开始游戏
    private const string AUDIO_UI_SHENGXING = "ui_shengxing";                       // 升星界面
	// 道具音效区分
	public const string AUDIO_UI_PROPS_THUNDER = "ui_props_thunder";				// 道具获取-雷电
	public const string AUDIO_UI_PROPS_ROSE = "ui_props_rose";						// 道具获取-玫瑰
	public const string AUDIO_UI_PROPS_RIBBON = "ui_props_ribbon";					// 道具获取-彩带
	public const string AUDIO_UI_PROPS_EGG = "ui_props_egg";						// 道具获取-彩蛋
	public const string AUDIO_UI_PROPS_ANGEL = "ui_props_angel";					// 道具获取-天使之翼
	public const string AUDIO_UI_PROPS_GUN = "ui_props_gun";						// 道具获取-仁者之风
	// 里程碑
	public const string AUDIO_UI_PLAYEREFFECT_NORMAL = "ui_playereffect_normal";    // 默认状态进入场景
	/// <summary>
	/// None of these names is in a preload list, so each clip is loaded on its first play through
	/// whichever getter the caller's play method uses.
	/// </summary>
	public const string AUDIO_UI_PLAYEREFFECT_FEICUIZHIGUANG = "ui_playereffect_feicuiguang"; // 本人选中翡翠之光地图
	public const string AUDIO_UI_PLAYEREFFECT_AIRUCHAOSHUI = "ui_playereffect_airuchaoshui";  // 本人选中爱如潮水地图
	public const string AUDIO_UI_PLAYEREFFECT_XINGJIZHIMEN = "ui_playereffect_xingjizhimen";  // 本人选中行棋之门地图
	public const string AUDIO_UI_PLAYEREFFECT_TIANMAZHIYI = "ui_playereffect_tianmazhiyi";    // 本人选中天马之翼地图
	public const string AUDIO_UI_PLAYEREFFECT_SHENGGUANGJINGHUA = "ui_playereffect_shengguangjinghua";  // 本人选中圣光精华地图
	public const string AUDIO_UI_PLAYEREFFECT_FENGYINJIECHU = "ui_playereffect_fengyinjiechu"; // 本人选中封印解除地图
	public const string AUDIO_UI_PLAYEREFFECT_HULUWA = "ui_playereffect_huluwa";				// 本人选中葫芦娃地图
	public const string AUDIO_UI_PLAYEREFFECT_KEXUESHIYAN = "ui_playereffect_kexueshiyan";		// 本人选中科学实验地图
	public const string AUDIO_UI_PLAYEREFFECT_RENYIMEN = "ui_playereffect_renyimen";			// 本人选中人意之门地图
	public const string AUDIO_UI_PLAYEREFFECT_XIXUEBOJUN = "ui_playereffect_xixuebojue";		// 本人选中吸血波君地图
	public const string AUDIO_UI_PLAYEREFFECT_YUANCHENGCHUANSONG = "ui_playereffect_yuanchengchuansong";  // 本人选中远程传送地图

    // 比赛开始倒计时---------------------------------------------
    public const string AUDIO_COUNTDOWN = "race_downcounter";


    // 主角动作音效---------------------------------------------
    //碰撞，擦肩而过
    private const string AUDIO_PASSED_BY = "sfx_passedby";
	//黏胶枪击中
	private const string AUDIO_GLUEGUN_HIT = "sfx_glugun_hit";
	//护盾
	private const string AUDIO_ARMOR = "sfx_armor_activate";
	//屏障
	private const string AUDIO_SHIELD = "sfx_armor_activate";
	//开始
	private const string AUDIO_START = "sfx_start";
	//落地一段音效
	private const string AUDIO_JUMP01 = "jump_01";
	//落地二段音效
	private const string AUDIO_JUMP02 = "jump_02";
	//完成动作时音效
	public const string AUDIO_FINISH = "race_finish";
    //油 释放，击中
    //放油
    private const string AUDIO_PROPS_OIL_RELEASE = "props_oil_release";
	//击中
	private const string AUDIO_PROPS_OIL_HIT = "props_oil_hit";
    //雷电 释放，击中
    //释放
    private const string AUDIO_PROPS_THUNDER_RELEASE = "props_thunder_release";
	//击中
	private const string AUDIO_PROPS_THUNDER_HIT = "props_thunder_hit";
    // 蜘蛛网 释放，击中
    //释放
    private const string AUDIO_PROPS_SPIDERNET_RELEASE = "props_spidernet_release";
	//击中
	private const string AUDIO_PROPS_SPIDERNET_HIT = "props_spidernet_hit";
    //火箭加速 释放
    //释放
    private const string AUDIO_PROPS_FIREACC_RELEASE = "props_fireacc_release";
	// 火箭 释放，击中
	//释放
	private const string AUDIO_PROPS_ROCKET_RELEASE = "props_rocket_release";
	//击中
	private const string AUDIO_PROPS_ROCKET_HIT = "props_rocket_hit";
    //旋风 释放，击中
    //释放
    private const string AUDIO_PROPS_TORNADO_RELEASE = "props_tornado_release";
	//击中
	private const string AUDIO_PROPS_TORNADO_HIT = "props_tornado_hit";
    //精神干扰 释放，击中
    //释放
    private const string AUDIO_PROPS_MENTAL_RELEASE = "props_mental_release";
	//击中
	private const string AUDIO_PROPS_MENTAL_HIT = "props_mental_hit";
    //飞轮 释放，击中
    //释放
    private const string AUDIO_PROPS_FLYWHEEL_RELEASE = "props_flywheel_release";
	//击中
	private const string AUDIO_PROPS_FLYWHEEL_HIT = "props_flywheel_hit";
    //白光汤 释放，击中
    //释放
    private const string AUDIO_PROPS_BLINDER_RELEASE = "props_blinder_release";
	//击中
	private const string AUDIO_PROPS_BLINDER_HIT = "props_blinder_hit";
	//逆玛盾 释放
	private const string AUDIO_PROPS_NIMASHIELD_RELEASE = "props_nimashield_release";
    //净化
    private const string AUDIO_PROPS_REFINE_HIT = "props_refine_release";
	// 逆玛皇帝 击中、被击中
	private const string AUDIO_PROPS_NIMAEMPEROR_HIT = "props_nimaemperor_hit";
	// 逆玛皇帝 释放
	private const string AUDIO_PROPS_NIMAEMPEROR_RELEASE = "props_nimaemperor_release";
	//气泡泡 释放，击中
	//击中
	private const string AUDIO_PROPS_BUBBLE_HIT = "props_bubble_hit";
	//释放
	private const string AUDIO_PROPS_BUBBLE_RELEASE = "props_bubble_release";
	//飞机 释放
	private const string AUDIO_PROPS_AIRPLANE_RELEASE = "props_airplane_release";
    //铁球 释放，击中
    //释放
    private const string AUDIO_PROPS_IRONBALLCHAIN_RELEASE = "props_ironballchain_release";
	//击中
	private const string AUDIO_PROPS_IRONBALLCHAIN_HIT = "props_ironballchain_hit";
    // 磁力 释放，击中
    //释放
    private const string AUDIO_PROPS_MAGNET_RELEASE = "props_magnet_release";
	//击中
	private const string AUDIO_PROPS_MAGNET_HIT = "props_magnet_hit";
	//超级药剂 释放
	private const string AUDIO_PROPS_SUPPERPOTION_RELEASE = "props_supperpotion_release";
	//逆玛大炮
	private const string AUDIO_PROPS_NIMAMACE_RELEASE = "props_nimamace_release";
    //拾取Props音效
    private const string AUDIO_PROPS_PROPSPICKUP = "props_pickup";
	//释放Props失败音效
	private const string AUDIO_PROPS_FAILED = "props_release_failed";

    //主角个性音效---------------------------------------------
    //道具使用和被使用时的特殊音效
    public const string SPECIALSKILL_RELEASE = "specialskill_release";
    /// <summary>
    /// SPECIALSKILL_01 to _09 are in CommonAudiosToPreload and go through the common cache;
    /// SPECIALSKILL_RELEASE is not listed, so it loads on its first play.
    /// </summary>
    public const string SPECIALSKILL_01 = "specialskill_01";
    public const string SPECIALSKILL_02 = "specialskill_02";
    public const string SPECIALSKILL_03 = "specialskill_03";
    public const string SPECIALSKILL_04 = "specialskill_04";
    public const string SPECIALSKILL_06 = "specialskill_06";
    public const string SPECIALSKILL_07 = "specialskill_07";
    public const string SPECIALSKILL_FALLING_08 = "specialskill_Falling_08";  // 黑炸弹
    public const string SPECIALSKILL_HIT_08 = "specialskill_hit_08";     // 被黑炸弹砸中
    public const string SPECIALSKILL_09 = "specialskill_09";

    //地图物件音效---------------------------------------------
    //流水传送带
    public const string AUDIO_ABS_CONVEYOR = "abs_conveyor";
	// 加速带,减速带
	public const string AUDIO_ABS_ACCSTRIP = "common_abs_accstrip";
	/// <summary>
	/// The accelerate strip, decelerate strip and magic box sounds sit in CommonAudiosToPreload
	/// rather than in the map list, so they live in the common cache and are not cleared when the
	/// map series changes.
	/// </summary>
	public const string AUDIO_ABS_DESCSTRIP = "common_abs_deccstrip";
    //岩浆机
    public const string AUDIO_ABS_ONETIMEROAD = "abs_onetimeroad";
    //易碎地板
    public const string AUDIO_ABS_FRAGILEOBJECT = "abs_fragileobject";
    //自动间歇性喷出水柱
    public const string AUDIO_ABS_GEYSERCONLECTION = "abs_geysercollection";
    //门开启
    public const string AUDIO_ABS_DOOROPEN = "abs_dooropen";
    //流动沙地
    public const string AUDIO_ABS_QUICKSAND = "abs_quicksand";
    //Big Ben
    public const string AUDIO_ABS_BIGBEN = "abs_bigben";
    //肥皂
    public const string AUDIO_ABS_SOAP = "abs_soap";
    //肥皂泡
    public const string AUDIO_ABS_SOAP_BULLET = "common_abs_soap_bullet";
    //障碍砖块
    public const string AUDIO_ABS_MAGICBOX = "common_abs_magicbox";
    //粘性物-快速粘合剂
    public const string AUDIO_ABS_GLUEPOOL = "abs_gluepool";
    //粘性物-光滑
    public const string AUDIO_ABS_SLIPPERYGROUND = "abs_slipperyground";
    //粘性物-弹簧床子
    public const string AUDIO_ABS_SPRINGSEAT = "abs_springseat";
	// 粘性物-能量场
	public const string AUDIO_ABS_POWERGRID = "abs_powergrid";
    //粘性物-蹦床
    public const string AUDIO_ABS_SPRINGSEAT_SPECIAL = "abs_springseat_special";
	//击退特效
	public const string AUDIO_URCHIN_RELEASE = "abs_urchin_release";
	/// <summary>
	/// Both urchin clips are in MapItemsAudiosToPreload, so they belong to the map cache and must
	/// be played through PlayMapItemSound to hit that cache.
	/// </summary>
	public const string AUDIO_URCHIN_HIT = "abs_urchin_hit";
    //巨大的椰子树
    //下落 滚动
    public const string AUDIO_COCO_FALLING = "abs_coco_falling";
    //命中地面
    public const string AUDIO_COCO_HIT = "abs_coco_hit";
	// 幽灵化特效
	public const string AUDIO_ABS_GHOST_REALEASE = "abs_ghost";
	// 逆玛倒刺路面
	public const string AUDIO_ABS_THORNS_REALEASE = "abs_thorns";

    //UI音效---------------------------------------------
    //選角音效
    public const string AUDIOO_SELECTROLE = "audio_selectRole";
    //胜利音效
    public const string AUDIO_WIN = "audio_win";
    //失败音效
    public const string AUDIO_FAIL = "audio_fail";
    //獨有技能音效
    public const string AUDIO_SPECIALSKILL = "audio_specialskill";
    //增益狀態音效
    public const string AUDIO_BUFFSTATE = "audio_buffState";
    //負面狀態音效
    public const string AUDIO_NEGATIVESTATE = "audio_negativeState";

    //工藤兄弟個性音效必須區分
    //選角音效
    public const string AUDIOO_SELECTROLE_BX = "audio_selectRole_01";
    //UI音效---------------------------------------------
    //胜利音效
    public const string AUDIO_WIN_BX = "audio_win_01";
    //失败音效
    public const string AUDIO_FAIL_BX = "audio_fail_01";
    //獨有技能音效
    public const string AUDIO_SPECIALSKILL_BX = "audio_specialskill_01";
    //增益狀態音效
    public const string AUDIO_BUFFSTATE_BX = "audio_buffState_01";
    //負面狀態音效
    public const string AUDIO_NEGATIVESTATE_BX = "audio_negativeState_01";

    // 音效数据
    private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Map-object clips kept apart from the common cache so that PreloadMapAudios can clear them
    /// alone when the map series changes.
    /// </summary>
    private static Dictionary<string, AudioClip> mapItemClips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Outer key is the character name or skin code, inner key is the clip name;
    /// PreloadPersonalAudios replaces the whole outer dictionary.
    /// </summary>
    private static Dictionary<string, Dictionary<string, AudioClip>> playerSoundClips = new Dictionary<string, Dictionary<string, AudioClip>>();
    /// <summary>
    /// Series that the map cache was last filled for; it is static, so the comparison holds across
    /// scenes and instances.
    /// </summary>
    private static string previousSeries = string.Empty;  // 上一个地图系列

    /// <summary>
    /// Public, so it can be set in the Inspector; when it is left null, FindAudioSource fills it on
    /// first use.
    /// </summary>
    public AudioSource audioSource;
    /// <summary>
    /// Call counter that alternates personal sounds between the base clip and its "_01" variant.
    /// </summary>
    private int personalSoundCounter;
    /// <summary>
    /// Time.time of the last personal sound request that got past the early returns; it gates
    /// replays of the same clip.
    /// </summary>
    private float personalClipPlayTime;
    /// <summary>
    /// Reused buffer for building the "_01" clip name; its Length is reset to zero before each use.
    /// </summary>
    private StringBuilder randomPersonalClipName = new StringBuilder();

    
    /// <summary>
    /// Map-object clips that PreloadMapAudios loads into mapItemClips, one per frame.
    /// </summary>
    private static string[] MapItemsAudiosToPreload = {AUDIO_ABS_CONVEYOR, AUDIO_ABS_BIGBEN, AUDIO_ABS_DOOROPEN, AUDIO_ABS_FRAGILEOBJECT, AUDIO_ABS_GLUEPOOL, AUDIO_ABS_ONETIMEROAD, AUDIO_ABS_QUICKSAND,
	    AUDIO_ABS_SLIPPERYGROUND, AUDIO_ABS_SOAP, AUDIO_ABS_SOAP_BULLET, AUDIO_ABS_SPRINGSEAT, AUDIO_ABS_SPRINGSEAT_SPECIAL, AUDIO_URCHIN_RELEASE, AUDIO_URCHIN_HIT, AUDIO_COCO_FALLING, 
		AUDIO_COCO_HIT };    // 地图物件的音效
   
    /// <summary>
    /// Clips that PreloadCommonAudios loads into the common cache, one per frame.
    /// </summary>
    private static string[] CommonAudiosToPreload = {AUDIO_UI_BUTTON, AUDIO_UI_MAP_HARD_SWITCH, AUDIO_UI_PLAYER_COMEIN, AUDIO_UI_TIANFU_UPGRADE, AUDIO_UI_HINT,
	    AUDIO_UI_EXPERIENCE, AUDIO_UI_PLAYER_UPGRATE, AUDIO_UI_DIAMONDS_BILLING, AUDIO_JUMP01, AUDIO_JUMP02, AUDIO_COUNTDOWN, AUDIO_PROPS_OIL_RELEASE, AUDIO_PROPS_OIL_HIT,
	    AUDIO_PROPS_THUNDER_RELEASE, AUDIO_PROPS_THUNDER_HIT, AUDIO_PROPS_SPIDERNET_RELEASE, AUDIO_PROPS_SPIDERNET_HIT,AUDIO_PROPS_FIREACC_RELEASE,
	    AUDIO_PROPS_ROCKET_RELEASE, AUDIO_PROPS_ROCKET_HIT, AUDIO_PROPS_TORNADO_RELEASE, AUDIO_PROPS_TORNADO_HIT, AUDIO_PROPS_MENTAL_RELEASE, AUDIO_PROPS_MENTAL_HIT,
		AUDIO_PROPS_FLYWHEEL_RELEASE, AUDIO_PROPS_FLYWHEEL_HIT, AUDIO_PROPS_BLINDER_RELEASE, AUDIO_PROPS_BLINDER_HIT, AUDIO_PROPS_NIMASHIELD_RELEASE, AUDIO_PROPS_REFINE_HIT,
		AUDIO_PROPS_NIMAEMPEROR_HIT, AUDIO_PROPS_NIMAEMPEROR_RELEASE, AUDIO_PROPS_BUBBLE_HIT, AUDIO_PROPS_BUBBLE_RELEASE, AUDIO_PROPS_AIRPLANE_RELEASE, AUDIO_PROPS_IRONBALLCHAIN_RELEASE,
		AUDIO_PROPS_IRONBALLCHAIN_HIT, AUDIO_PROPS_MAGNET_RELEASE, AUDIO_PROPS_MAGNET_HIT, AUDIO_PROPS_SUPPERPOTION_RELEASE, AUDIO_PROPS_NIMAMACE_RELEASE,
	    		AUDIO_PROPS_PROPSPICKUP, AUDIO_PROPS_FAILED, SPECIALSKILL_01, SPECIALSKILL_02, SPECIALSKILL_03, SPECIALSKILL_04, SPECIALSKILL_06, SPECIALSKILL_07, SPECIALSKILL_FALLING_08,
				SPECIALSKILL_HIT_08, SPECIALSKILL_09, AUDIO_ABS_ACCSTRIP, AUDIO_ABS_DESCSTRIP, AUDIO_ABS_MAGICBOX };   // 通用Audio名称
	
    /// <summary>
    /// Clip names loaded for each character by PreloadPersonalAudios; both the base names and their
    /// "_01" variants are listed, so PlayPersonalSound's alternate names are already cached.
    /// </summary>
    public static string[] PersonalAudios = {AUDIOO_SELECTROLE, AUDIO_WIN, AUDIO_FAIL,
         AUDIO_SPECIALSKILL, AUDIO_BUFFSTATE, AUDIO_NEGATIVESTATE,
        AUDIOO_SELECTROLE_BX, AUDIO_WIN_BX, AUDIO_FAIL_BX,
         AUDIO_SPECIALSKILL_BX, AUDIO_BUFFSTATE_BX, AUDIO_NEGATIVESTATE_BX};

    /// <summary>
    /// Resolves the AudioSource early, so the first play does not pay for the scene search.
    /// </summary>
    private void Start()
    {
        FindAudioSource();
    }

    #region 公有方法

    /// <summary>
    /// 预加载通用的音效
    /// </summary>
    public static IEnumerator PreloadCommonAudios()
    {
        // Yielding after each clip spreads the loads over frames, one clip per frame, so the
        // caller's frame rate is not stalled.
        for (int i = 0; i < CommonAudiosToPreload.Length; i++)
        {
            GetAudioClip(CommonAudiosToPreload[i]);
            yield return null;
        }
        // Runs once after the whole list is loaded, to collect garbage left over from the loads.
        System.GC.Collect();
    }

    /// <summary>
    /// 预加载一个地图下的物件音效
    /// </summary>
    public static IEnumerator PreloadMapAudios()
    {
        // The map cache is rebuilt only when the series differs from the one recorded at the last
        // rebuild; calling this again for the same series just yields once.
        if (!previousSeries.Equals(Global.CurrentMapSeries))
        {
            // Entries cached under the previous series are dropped here, so they are fetched again
            // from the loader.
            mapItemClips.Clear();
            // The series is recorded before loading starts, so a second call made while this
            // coroutine is still running skips the rebuild.
            previousSeries = Global.CurrentMapSeries;
            // 加载地图物件音效
            for (int i = 0; i < MapItemsAudiosToPreload.Length; i++)
            {
                GetMapItemAudioClip(MapItemsAudiosToPreload[i]);
                yield return null;
            }
            System.GC.Collect();
        }
        yield return null;
    }

    /// <summary>
    /// Makes sure every character in the list has its personal clips cached, loading one clip per
    /// frame for characters not seen before, and then keeps cache entries only for the characters
    /// listed.
    /// </summary>
    public static IEnumerator PreloadPersonalAudios(string[] characters)
    {
        Dictionary<string, Dictionary<string, AudioClip>> newDict = new Dictionary<string, Dictionary<string,AudioClip>>();

        for (int c = 0; c < characters.Length; c++)
        {
            string character = characters[c];
            // A character listed twice is handled only once.
            if (newDict.ContainsKey(character))
            {
                continue;
            }
            // Characters already in the cache from an earlier call are reused without loading
            // anything.
            if (!playerSoundClips.ContainsKey(character))
            {
                for (int i = 0; i < PersonalAudios.Length; i++)
                {
                    GetPersonalAudioClip(character, PersonalAudios[i]);
                    yield return null;
                }
            }

            // The entry is sure to exist here, because GetPersonalAudioClip creates the inner
            // dictionary on its first call for a character.
            newDict[character] = playerSoundClips[character];
        }

        // Characters not in the list are dropped from the cache; for a skin code, the entry made
        // for its original code is dropped too unless that code is also listed, though the skin's
        // own dictionary still holds the clips.
        playerSoundClips = newDict;
        System.GC.Collect();
    }

    #endregion

    #region Audio控制类

    /// <summary>
    /// 在当前场景重找AudioController
    /// </summary>
    /// <returns></returns>
    public static AudioController FindAudioControllerInScene()
    {
        // Finds the controller through a scene object named "AudioController"; returns null when
        // no such object exists.
        GameObject go = GameObject.Find("AudioController");
        if (go != null)
        {
            return go.GetComponent<AudioController>();
        }
        return null;
    }

    /// <summary>
    /// 道具释放失败音效
    /// </summary>
    public void ReleasePropsFailed()
    {
        PlayClip(AUDIO_PROPS_FAILED);
    }

    /// <summary>
    /// 比赛开始倒计时
    /// </summary>
    public void CountDown()
    {
        PlayClip(AUDIO_COUNTDOWN);
    }

    /// <summary>
    /// 比赛开始音效
    /// </summary>
    public void PlayStart()
    {
        PlayClip(AUDIO_START);
    }
    /// <summary>
    /// 油 释放
    /// </summary>
    public void Oil_Release()
    {
        PlayClip(AUDIO_PROPS_OIL_RELEASE);
    }

    /// <summary>
    /// 油 击中
    /// </summary>
    public void Oil_Hit()
    {
        PlayClip(AUDIO_PROPS_OIL_HIT);
    }

    /// <summary>
    /// 雷电 释放
    /// </summary>
    public void Thunder_Release()
    {
        PlayClip(AUDIO_PROPS_THUNDER_RELEASE);
    }

    /// <summary>
    /// 雷电 击中
    /// </summary>
    public void Thunder_Hit()
    {
        PlayClip(AUDIO_PROPS_THUNDER_HIT);
    }

    /// <summary>
    /// 蜘蛛网 释放
    /// </summary>
    public void SpiderNet_Release()
    {
        PlayClip(AUDIO_PROPS_SPIDERNET_RELEASE);
    }

    /// <summary>
    /// 蜘蛛网 击中
    /// </summary>
    public void SpiderNet_Hit()
    {
        PlayClip(AUDIO_PROPS_SPIDERNET_HIT);
    }
    /// <summary>
    /// 火箭加速
    /// </summary>
    public void FireAcceleration_Release()
    {
        PlayClip(AUDIO_PROPS_FIREACC_RELEASE);
    }


    /// <summary>
    /// 火箭 释放
    /// </summary>
    public void Rocket_Release()
    {
        PlayClip(AUDIO_PROPS_ROCKET_RELEASE);
    }

    /// <summary>
    /// 火箭 击中
    /// </summary>
    public void Rocket_Hit()
    {
        PlayClip(AUDIO_PROPS_ROCKET_HIT);
    }

    /// <summary>
    /// 旋风 释放
    /// </summary>
    public void Tornado_Release()
    {
        PlayClip(AUDIO_PROPS_TORNADO_RELEASE);
    }

    /// <summary>
    /// 旋风 击中
    /// </summary>
    public void Tornado_Hit()
    {
        PlayClip(AUDIO_PROPS_TORNADO_HIT);
    }

    /// <summary>
    /// 精神干扰 释放
    /// </summary>
    public void MentalDisturbance_Release()
    {
        PlayClip(AUDIO_PROPS_MENTAL_RELEASE);
    }

    /// <summary>
    /// 精神干扰 击中
    /// </summary>
    public void MentalDisturbance_Hit()
    {
        PlayClip(AUDIO_PROPS_MENTAL_HIT);
    }

    /// <summary>
    /// 飞轮 释放
    /// </summary>
    public void TorroVelFlywheel_Release()
    {
        PlayClip(AUDIO_PROPS_FLYWHEEL_RELEASE);
    }

    /// <summary>
    /// 飞轮 击中
    /// </summary>
    public void TorroVelFlywheel_Hit()
    {
        PlayClip(AUDIO_PROPS_FLYWHEEL_HIT);
    }

    /// <summary>
    /// 白光汤 释放
    /// </summary>
    public void Blinder_Release()
    {
        PlayClip(AUDIO_PROPS_BLINDER_RELEASE);
    }

    /// <summary>
    /// 白光汤 击中
    /// </summary>
    public void Blinder_Hit()
    {
        PlayClip(AUDIO_PROPS_BLINDER_HIT);
    }

    /// <summary>
    /// 逆玛盾 释放
    /// </summary>
    public void NiMaShield_Release()
    {
        PlayClip(AUDIO_PROPS_NIMASHIELD_RELEASE);
    }

    /// <summary>
    /// 药 释放
    /// </summary>
    public void Refine_Release()
    {
        PlayClip(AUDIO_PROPS_REFINE_HIT);
    }

    /// <summary>
    /// 逆玛皇帝 释放
    /// </summary>
    public void NiMaEmperor_Release()
    {
        PlayClip(AUDIO_PROPS_NIMAEMPEROR_RELEASE);
    }

    /// <summary>
    /// 逆玛皇帝 击中
    /// </summary>
    public void NiMaEmperor_Hit()
    {
        PlayClip(AUDIO_PROPS_NIMAEMPEROR_HIT);
    }

    /// <summary>
    /// 气泡泡 释放
    /// </summary>
    public void Bubble_Release()
    {
        PlayClip(AUDIO_PROPS_BUBBLE_RELEASE);
    }

    /// <summary>
    /// 气泡泡 击中
    /// </summary>
    public void Bubble_Hit()
    {
        PlayClip(AUDIO_PROPS_BUBBLE_HIT);
    }

    /// <summary>
    /// 飞机 释放
    /// </summary>
    public void AirPlane_Release()
    {
        PlayClip(AUDIO_PROPS_AIRPLANE_RELEASE);
    }

    /// <summary>
    /// 铁球 释放
    /// </summary>
    public void IronBallChain_Release()
    {
        PlayClip(AUDIO_PROPS_IRONBALLCHAIN_RELEASE);
    }

    /// <summary>
    /// 铁球 击中
    /// </summary>
    public void IronBallChain_Hit()
    {
        PlayClip(AUDIO_PROPS_IRONBALLCHAIN_HIT);
    }

    /// <summary>
    /// 磁力 释放
    /// </summary>
    public void Magnet_Release()
    {
        PlayClip(AUDIO_PROPS_MAGNET_RELEASE);
    }

    /// <summary>
    /// 磁力 击中
    /// </summary>
    public void Magnet_Hit()
    {
        PlayClip(AUDIO_PROPS_MAGNET_HIT);
    }

    /// <summary>
    /// 超级药剂 释放
    /// </summary>
    public void SupperPotion_Release()
    {
        PlayClip(AUDIO_PROPS_SUPPERPOTION_RELEASE);
    }

    /// <summary>
    /// 逆玛大炮
    /// </summary>
    public void NiMaMace_Release()
    {
        PlayClip(AUDIO_PROPS_NIMAMACE_RELEASE);
    }

    /// <summary>
    /// 拾取Props音效
    /// </summary>
    public void PropsPickup()
    {
        PlayClip(AUDIO_PROPS_PROPSPICKUP);
    }
    /// <summary>
    /// 释放Props失败音效
    /// </summary>
    public void PropsReleaseFailed()
    {
        PlayClip(AUDIO_PROPS_FAILED);
    }
    /// <summary>
    /// 障碍砖块 击中
    /// </summary>
    public void MagicBox_Hit(Vector3 itemsPos)
    {
        // Plays only when GameManager reports the position within sound range; unlike
        // PlayMapItemSound, this uses the common cache through PlayClip.
        if (GameManager.Instance.isAbsItemInSoundRange(itemsPos))
        {
            PlayClip(AUDIO_ABS_MAGICBOX);
        }
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="name"></param>
    public void PlaySound(string name)
    {
        PlayClip(name);
    }

    //播放地图物件音效
    public void PlayMapItemSound(Vector3 itemsPos, string name)
    {
        // Checking the setting first means GameManager is not asked about range while audio is
        // off.
        if (!LorvaTo.Ragerun.GameSettings.IsAudioOn)
        {
            return;
        }
        if (GameManager.Instance.isAbsItemInSoundRange(itemsPos))
        {
           PlayMapItemClip(name);
        }
    }

    /// <summary>
    /// Same as the overload above but without the range check, for sounds that should play wherever
    /// their source is.
    /// </summary>
    public void PlayMapItemSound(string name)
    {
        if (!LorvaTo.Ragerun.GameSettings.IsAudioOn)
        {
            return;
        }
        PlayMapItemClip(name);
    }

    //主角个性化音效
    public void PlayPersonalSound(string _characterName,string name,float soundVolume)
    {
        // For a name containing "WhiteMan" the select-role clip, and for a name containing "Honey"
        // any clip, is never swapped for its "_01" variant.
        bool IsSpecialCharacter = _characterName.Contains("WhiteMan") && name.Equals(AUDIOO_SELECTROLE);
        // v1.2.0 奥特曼的声音
        bool IsOTM = _characterName.Contains("Honey");

        // The counter is read before the increment, so calls alternate: on count 0 "audio_win"
        // plays as is, on count 1 it becomes "audio_win_01", on count 2 it is plain again; the
        // count advances even for exempt characters.
        if ((personalSoundCounter++) % 2 == 1)
        {
            if (!IsOTM && !IsSpecialCharacter)
            {
                // Clearing the buffer stops the previous call's name from staying in front of the
                // new one.
                randomPersonalClipName.Length = 0;
                randomPersonalClipName.Append(name).Append("_01");
                name = randomPersonalClipName.ToString();
            }
        }
        PlayPersonalClip(_characterName, name, soundVolume);
    }

    //延时播放音效
    public void PlaySound(string name,float delayTime)
    {
        // Runs on this component, so the delayed sound is lost if the GameObject is disabled or
        // destroyed before the delay ends.
        StartCoroutine(DelayPlay(name,delayTime));
    }
    private IEnumerator DelayPlay(string name, float dtime)
    {
        // The delay uses scaled time, so a timeScale of 0 holds the sound back until time runs
        // again.
        yield return new WaitForSeconds(dtime);
        PlayClip(name);
        StopCoroutine("DelayPlay");
    }
    //循环播放
    public void PlaySoundLoop(string name)
    {
        PlayClip(name, true);
    }
    /// <summary>
    /// 播放音效，确保持续播放完成
    /// </summary>
    /// <param name="name"></param>
    public void PlaySoundByOrder(string name)
    {
        PlayClipOrder(name);
    }

    /// <summary>
    /// 普通跳跃
    /// </summary>
    public void Jump()
    {
        // Plays the clip whose constant is commented as the first landing sound.
        PlayClip(AUDIO_JUMP01);
    }

    /// <summary>
    /// 二段跳跃
    /// </summary>
    public void DoubleJump()
    {
        // Plays the clip whose constant is commented as the second landing sound.
        PlayClip(AUDIO_JUMP02);
    }
    #endregion

    private void OnDestroy()
    {
    }

    

	/// <summary>
	/// Unlike the one-shot helpers, this sets the source's main clip, so each new personal sound
	/// replaces the one that was playing instead of overlapping it.
	/// </summary>
	private void PlayPersonalClip(string _characterName,string name,float soundVolume)
	{
        if (!LorvaTo.Ragerun.GameSettings.IsAudioOn)
        {
            return;
        }
        FindAudioSource();

        // A clip on the source named like AUDIO_SPECIALSKILL is never interrupted while it plays;
        // the request is dropped and the replay timer is left as it was.
        if (audioSource.clip && audioSource.clip.name.Equals(AUDIO_SPECIALSKILL) && audioSource.isPlaying)
        {
            return;
        }
        // Anything else that is playing is paused before the new clip is chosen.
        if (audioSource.isPlaying)
        {
            audioSource.Pause();
        }
        // The source is set to play once, so a loop flag left on from an earlier call does not
        // repeat this clip.
        AudioClip clip = GetPersonalAudioClip(_characterName, name);
        audioSource.loop = false;
        // Reference comparison: the same cached clip object counts as a repeat, and a different
        // clip always plays at once.
        if (System.Object.ReferenceEquals(clip,audioSource.clip))
        {
            // A repeat of the same clip plays only if more than 2 seconds have passed since the
            // last request; with requests at 0, 1.5 and 3.0 seconds, the first plays, and the
            // later two are skipped because each gap is 1.5 seconds.
            if (Time.time - personalClipPlayTime > 2f)
            {
                audioSource.clip = clip;
                audioSource.volume = soundVolume;
                audioSource.Play();
            }
        }
        else
        {
            audioSource.clip = clip;
            audioSource.volume = soundVolume;
            audioSource.Play();
        }
        // Updated on every request that gets this far, played or not, so a steady stream of
        // repeats less than 2 seconds apart keeps holding the clip back.
        personalClipPlayTime = Time.time;
    }
	/// <summary>
	/// Plays a map-object clip as a one-shot, so it overlaps whatever the source is already
	/// playing, from the map cache.
	/// </summary>
	private void PlayMapItemClip(string name)
	{
        if (!LorvaTo.Ragerun.GameSettings.IsAudioOn)
        {
            return;
        }
        FindAudioSource();
        // PlayOneShot leaves the source's main clip and volume unchanged.
        audioSource.PlayOneShot(GetMapItemAudioClip(name));
	}
    /// <summary>
    /// Common path for most of the public methods: checks the setting, resolves the source, then
    /// plays the cached clip as an overlapping one-shot.
    /// </summary>
    private void PlayClip(string name)
    {
        if (!LorvaTo.Ragerun.GameSettings.IsAudioOn)
        {
            return;
        }
        FindAudioSource();

        audioSource.PlayOneShot(GetAudioClip(name));
    }
    private void PlayClip(string name, bool loop)
    {
        if (!LorvaTo.Ragerun.GameSettings.IsAudioOn)
        {
            return;
        }
        FindAudioSource();
        
        audioSource.PlayOneShot(GetAudioClip(name));
        audioSource.loop = loop;
    }

    private void PlayClipOrder(string name)
    {
        if (!LorvaTo.Ragerun.GameSettings.IsAudioOn)
        {
            return;
        }
        if (audioSource.isPlaying)
        {
            FindAudioSource();

            audioSource.PlayOneShot(GetAudioClip(name));
        }
    }

    /// <summary>
    /// Returns the common clip for a name, loading it through ResourceLoader on the first request
    /// and serving it from the cache after that.
    /// </summary>
    public static AudioClip GetAudioClip(string name)
    {
        // GetPersonalAudioClip takes the same lock object; C# locks are re-entrant, so a nested
        // call on the same thread does not block.
        lock (clips)
        {
            if (clips.ContainsKey(name))
            {
                return clips[name];
            }

            AudioClip clip = ResourceLoader.LoadAudioClip(name);
            // The result is stored even when the load returns null, so a clip that cannot be found
            // is not loaded again and is served as null after that.
            clips.Add(name, clip);

            return clip;
        }
    }


    /// <summary>
    /// Returns a character's clip by name, creating the character's inner dictionary on first use;
    /// skin codes are resolved through their original character code.
    /// </summary>
    public static AudioClip GetPersonalAudioClip(string _characterName,string name)
    {
        lock (clips)
        {
            if (!playerSoundClips.ContainsKey(_characterName))
            {
                playerSoundClips[_characterName] = new Dictionary<string, AudioClip>();
            }
            Dictionary<string, AudioClip> playerSoundClip = playerSoundClips[_characterName];

            if (playerSoundClip.ContainsKey(name))
            {
                return playerSoundClip[name];
            }
            AudioClip clip = null;

            if (Global.IsSkinCode(_characterName))
            {
                // The recursive call loads and caches the clip under the original code, and the
                // line below stores the same clip under the skin code as well, so both keys hit
                // the cache afterward.
                clip = GetPersonalAudioClip(Global.GetOriginalCodeFromSkinCode(_characterName), name);
            }
            else
            {
                clip = ResourceLoader.LoadPersonalAudio(_characterName, name);
            }
            // A null result is cached as well, so a missing personal clip is not looked up again.
            playerSoundClip.Add(name, clip);

            return clip;

        }
    }

    /// <summary>
    /// Unlike the other two getters, a null load is not cached here, so a missing map clip is
    /// requested from the loader again on every call.
    /// </summary>
    public static AudioClip GetMapItemAudioClip(string name)
    {
        lock (mapItemClips)
        {
            if (mapItemClips.ContainsKey(name))
            {
                return mapItemClips[name];
            }

            AudioClip clip = ResourceLoader.LoadMapAudioClip(name);
            if (clip != null)
            {
                mapItemClips.Add(name, clip);
            }

            return clip;
        }
    }

    /// <summary>
    /// Resolves the shared source only when the field is null; once it is set, it is not looked up
    /// again.
    /// </summary>
    private void FindAudioSource()
    {
        if (audioSource == null)
        {
            // The source is found by the scene object named "AudioSource"; if that object has no
            // AudioSource component, the field stays null.
            GameObject go = GameObject.Find("AudioSource");
            if (go != null)
            {
                audioSource = go.GetComponent<AudioSource>();
                // Mute is set from the setting only when the source is first found; after that,
                // the play helpers return early on their own when audio is off.
                audioSource.mute = !LorvaTo.Ragerun.GameSettings.IsAudioOn;
            }
            else
            {
                // Only logs; audioSource stays null, and the next call tries the search again.
                Debug.LogError("Audio Source cannot be found in the scene!");
            }
        }
    }
}

/// <summary>
/// 音效Loader
/// </summary>
public class AudioLoader : MonoBehaviour
{
	/// <summary>
	/// Source that receives the clip; when it is null, Load does nothing.
	/// </summary>
	public AudioSource Audio;
	/// <summary>
	/// Name of a common clip, looked up through AudioController's static cache.
	/// </summary>
	public string AudioName;

	void Awake()
	{
		// An empty or null name skips loading, so the source keeps whatever clip it already had.
		if (!string.IsNullOrEmpty(AudioName))
		{
			Load();
		}
	}

	void Load()
	{
		if (Audio != null)
		{
			// Goes through the shared common cache, so several loaders with the same name share
			// one clip, and a clip loaded here is already cached for later PlayClip calls.
			Audio.clip = AudioController.GetAudioClip(AudioName);
		}
	}
}
