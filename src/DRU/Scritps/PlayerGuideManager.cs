using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;
using UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the tutorial race. Showing a guide bubble pauses the game (timeScale 0), and the matching
/// button press or click resumes it (timeScale 1).
/// </summary>
public class PlayerGuideManager : MonoBehaviour
{
    public tk2dUIItem GuideStart;
    [Tooltip("skill guide")]
    public GuideItem GuideSkillButton;
    [Tooltip("power button guide")]
    public GuideItem GuidePowerButton;
    public tk2dUIItem GuidePowerButtonBig;
    private GuideItem GuidePowerButtonItemBig;
    public GameObject GuidePowerButtonBigEffect;
    [Tooltip("jump button guide")]
    public GuideItem GuideJumpButton;

    private PlayerController myPlayer;
    private PlayerController aiPlayer;

    private GuideItem.BtnType _sourceBtn = GuideItem.BtnType.None;

    private GuideTrigger.Step _currentStep = GuideTrigger.Step.None;

    /// <summary>
    /// 因为只有One Trigger，所以不需要单独一个一个判断taget
    /// 只需要知道当前在trigger的哪一个step对应的content.
    /// </summary>
    private string _currentContent = String.Empty;

    public static PlayerGuideManager Instance;

    private Vector3 StartGuideLocalPos = new Vector3(14, -6, 0);
    private Vector3 SkillGuideLocalPos = new Vector3(23.4f, 3.5f, 0);
    private Vector3 PowerGuideLocalPos = new Vector3(15, 0.3f, 0);
    private Vector3 JumpGuideLocalPos = new Vector3(-20, 0, 0);

    /// <summary>
    /// The current step of player guide.
    /// </summary>
    private int playerCurrentGuideStep;

    private bool isPlayerHitAbs;

    private void Start()
    {
        StartCoroutine(Init());
    }

    /// <summary>
    /// Waits one frame so GameManager.Instance is set up; the first instance to get here keeps
    /// Instance.
    /// </summary>
    private IEnumerator Init()
    {
        // wait for a frame to waiting GameManager.Instance init
        yield return null;

        if (Instance == null)
        {
            Instance = this;
        }

        SetPlayerGuide(true);
        GuideInit();

        InitModulePos();
    }

    private void GuideInit()
    {
        // The first AI in Players is the one made to fire props in later steps; those steps need
        // such a player to exist.
        myPlayer = GameManager.Instance.MyPlayer;

        foreach (PlayerController player in GameManager.Instance.Players)
        {
            if (player.IsAI)
            {
                aiPlayer = player;
                break;
            }
        }

        // Without a local player nothing is hooked, and no guide ever opens.
        if (myPlayer)
        {
            //Used to show the skill button got it.
            myPlayer.PlayerSpecialSkillCDEffect.OnPlayerSpecialSkillCanBeUsedEvent += OnPlayerSkillCanBeUsed;

            //Used to open skill button
            myPlayer.PlayerUseSpecialSkill += OnPlayerPressSkillButton;

            //pick up abs use to play part of guide animation
            myPlayer.PlayerPickUpProps += OnPlayerPickUpProps;

            //used to open power button
            myPlayer.PlayerUsedProps += OnPlayerPressPowerButton;

            //Used to open jump button before every jump.
            myPlayer.PlayerEvent += OnPlayerPressJumpButton;

            GameManager.Instance.StartRaceAfterCountDownEvent += OnRaceStartAferCountDown;
        }
    }

    /// <summary>
    /// set parent and set the module to the target Pos
    /// </summary>
    private void InitModulePos()
    {
        GuideStart.transform.parent = UIGetMatchObject.Instance.StartRoot.transform;
        GuideStart.transform.localPosition = StartGuideLocalPos;

        GuideSkillButton.transform.parent = UIGetMatchObject.Instance.SkillButtonRoot.transform;
        GuideSkillButton.transform.localPosition = SkillGuideLocalPos;

        GuidePowerButton.transform.parent = UIGetMatchObject.Instance.PowerButtonRoot.transform;
        GuidePowerButton.transform.localPosition = PowerGuideLocalPos;

        GuideJumpButton.transform.parent = UIGetMatchObject.Instance.JumpButtonRoot.transform;
        GuideJumpButton.transform.localPosition = JumpGuideLocalPos;

        // The big power guide shares the small one's root and offset, so both appear on the same
        // spot.
        GuidePowerButtonBig.transform.parent = UIGetMatchObject.Instance.PowerButtonRoot.transform;
        GuidePowerButtonBig.transform.localPosition = PowerGuideLocalPos;
        GuidePowerButtonItemBig = GuidePowerButtonBig.GetComponent<GuideItem>();
    }

    /// <summary>
    /// Players the guide - before race begin
    /// </summary>
    private void OnRaceStartAferCountDown()
    {
        StartCoroutine(DelayStartRace());
    }

    /// <summary>
    /// The 1 second is scaled time, so it passes only while the game runs.
    /// </summary>
    private IEnumerator DelayStartRace()
    {
        yield return new WaitForSeconds(1);
        GuideStart.gameObject.SetActive(true);
        // Frozen until the start guide is clicked.
        GameControl(0);
        GuideStart.OnClick += () =>
        {
            GuideStart.gameObject.SetActive(false);
            GameControl(1);
        };
    }

    /// <summary>
    /// Sets the player guide.
    /// </summary>
    /// <param name="bvalue">if set to <c>true</c> [bvalue].</param>
    private void SetPlayerGuide(bool bvalue)
    {
        gameObject.SetActive(bvalue);
    }

    /// <summary>
    /// Games the control.
    /// </summary>
    /// <param name="openOrclose">if set to <c>1</c>[openOrclose] game is open...else game will close</param>
    private void GameControl(int openOrclose)
    {
        Time.timeScale = openOrclose;
    }

    /// <summary>
    /// Called when [player hit guide trigger].
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="guide">The guide.</param>
    public void OnPlayerHitGuideTrigger(PlayerController player, GuideTrigger guide)
    {
        // Step and content are stored for the pickup, power and jump handlers, which run after the
        // trigger has passed.
        if (guide != null)
        {
            _currentStep = guide.CurrentStep;
            _currentContent = guide.StepContent;

            // Jump steps open both buttons and show the jump guide, which pauses the game.
            if (guide.CurrentStep == GuideTrigger.Step.SingleJump)
            {
                UIGetMatchObject.Instance.SetJumpButton(true);
                UIGetMatchObject.Instance.SetPowerButton(true);
                SetGuideModuleState(GuideJumpButton, true, guide.StepContent);
            }
            else if (guide.CurrentStep == GuideTrigger.Step.DoubleJump1 || guide.CurrentStep == GuideTrigger.Step.DoubleJump2)
            {
                UIGetMatchObject.Instance.SetJumpButton(true);
                UIGetMatchObject.Instance.SetPowerButton(true); 
                SetGuideModuleState(GuideJumpButton, true, guide.StepContent);
            }
            else if (guide.CurrentStep == GuideTrigger.Step.GetRocket || guide.CurrentStep == GuideTrigger.Step.GetNimaShield ||
                guide.CurrentStep == GuideTrigger.Step.GetNimaMace || guide.CurrentStep == GuideTrigger.Step.GetRefine ||
                guide.CurrentStep == GuideTrigger.Step.GetFireAcc || guide.CurrentStep == GuideTrigger.Step.FinishRace)
            {
                AIPlayerFireProps();
            }
        }
    }

    /// <summary>
    /// AIs the player fire props.
    /// </summary>
    private void AIPlayerFireProps()
    {
        // Picks the prop the AI fires for each step. GetRocket, GetNimaMace and GetFireAcc make it
        // fire nothing.
        if (_currentStep == GuideTrigger.Step.SingleJump)
        {
            UIGetMatchObject.Instance.SetJumpButton(false);
        }
        else if (_currentStep == GuideTrigger.Step.DoubleJump1)
        {
            UIGetMatchObject.Instance.SetJumpButton(false);
        }
        else if (_currentStep == GuideTrigger.Step.GetNimaShield)
        {
            aiPlayer.DirectlyFire(PropsType.Rocket);
        }
        else if (_currentStep == GuideTrigger.Step.GetRefine)
        {
            aiPlayer.DirectlyFire(PropsType.Blinder);
        }
        else if (_currentStep == GuideTrigger.Step.FinishRace)
        {
            aiPlayer.DirectlyFire(PropsType.FireAcceleration);
        }
    }

    /// <summary>
    /// Runs once: it unsubscribes itself. The skill button is hidden, then re-shown with its guide
    /// 0.8 s later.
    /// </summary>
    private void OnPlayerSkillCanBeUsed()
    {
        UIGetMatchObject.Instance.SetSkillButton(false);

        StartCoroutine(delayEnableModule(0.8f));

        myPlayer.PlayerSpecialSkillCDEffect.OnPlayerSpecialSkillCanBeUsedEvent -= OnPlayerSkillCanBeUsed;
    }

    private IEnumerator delayEnableModule(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        UIGetMatchObject.Instance.SetSkillButton(true);
        UIGetMatchObject.Instance.SetJumpButton(false);
        // Set here as well, so a later press of the skill button resumes the game.
        _sourceBtn = GuideItem.BtnType.SkillButton;
        SetGuideModuleState(GuideSkillButton, true, MomoUtility.ShieldString(GuideSkillButton.content.Text));
    }

    /// <summary>
    /// How to Control the player to use the skill
    /// </summary>
    private void OnPlayerPressSkillButton()
    {
        SetGuideModuleState(GuideSkillButton, false, GuideItem.BtnType.SkillButton);

        // Set before the pickup so the pickup handler sees Thunder, not None, and shows the
        // thunder guide.
        _currentStep = GuideTrigger.Step.Thunder;

        // for telling the guide that this skill button is pressed
        myPlayer.Pickup(PropsType.Thunder);

        myPlayer.PlayerUseSpecialSkill -= OnPlayerPressSkillButton;
    }

    /// <summary>
    /// 拾取道具后接下来的恰当教学
    /// </summary>
    /// <param name="ptype"></param>
    private void OnPlayerPickUpProps(PropsType ptype)
    {
        // No prop guide before any trigger (None) or on the GetFireAcc step.
        if (_currentStep != GuideTrigger.Step.GetFireAcc && _currentStep != GuideTrigger.Step.None)
        {
            // close jump button whenever open power button.
            UIGetMatchObject.Instance.SetJumpButton(false);
            if (ptype == PropsType.Thunder)
            {
                _currentContent = "看到刚才使用特技获得的道具\n【闪电】了么？使用后可对一\n定范围内对手释放雷击.";
                // close power button before print this content
                UIGetMatchObject.Instance.SetPowerButton(false);
                // The delayed overload turns the power button back on after 0.5 s.
                StartCoroutine(SetGuideModuleState(GuidePowerButton, true, _currentContent, 0.5f));
            }
            else if (_currentStep == GuideTrigger.Step.GetRocket || _currentStep == GuideTrigger.Step.GetRefine)
            {
                StartCoroutine(SpecialPropsType());
            }
            else
            {
                SetGuideModuleState(GuidePowerButton, true, _currentContent);
            }
        }
        // A shield pickup makes the AI fire thunder 2 s later, whatever the current step.
        if (ptype == PropsType.NiMaShield)
        {
            StartCoroutine(AIPlayerDelayFireThunder());
        }
    }

    /// <summary>
    /// 击中闪电球后extra教学
    /// 1.当前step是Rocket，教学显示“你刚才获得了一个【暴走导弹】,
    /// 注意：道具框最多只能同时容纳两个道具，超过之后将不能再获得新的道具”..
    /// 点击“攻击对手”，播放屏幕中心【暴走导弹】道具缩小图标和文字“点击道具框中的道具【暴走导弹】“攻击对手”.
    /// 2.Refine-暴走眼罩闪现图标“你被对手的【暴走眼罩】击中了，视野范围被干扰缩小了”.
    /// 玩家点击任意位置，闪现图标“快使用【驱魔符】驱散掉身上的负面状态吧”消失.
    /// </summary>
    private IEnumerator SpecialPropsType()
    {
        // Both branches wait 0.5 s. The power button stays hidden for that time and while the big
        // guide is up.
        float _deltime = 0;
        if (_currentStep == GuideTrigger.Step.GetRocket)
        {
            _deltime = 0.5f;
            _currentContent = "你刚才获得了一个【暴走导弹】\n注意：道具框最多只能同时容纳\n两个道具，超过之后将不能再获\n得新的道具.";
        }
        else
        {
            _deltime = 0.5f;
            _currentContent = "你被对手的【暴走眼罩】击中了，\n视野范围被干扰缩小了.";
            GuidePowerButtonBigEffect.SetActive(false);
        }
        // close power btn before showing the big guide.
        UIGetMatchObject.Instance.SetPowerButton(false);
        yield return new WaitForSeconds(_deltime);
        SetGuideModuleState(GuidePowerButtonItemBig, true, _currentContent);
        // Clicking the big guide swaps it for the small power guide with follow-up text.
        GuidePowerButtonBig.OnClick += () =>
           {
               SetGuideModuleState(GuidePowerButtonItemBig, false, _currentContent);
               UIGetMatchObject.Instance.SetPowerButton(true);
               if (_currentStep == GuideTrigger.Step.GetRocket)
               {
                   _currentContent = "点击道具框中的道具【暴走导弹】\n攻击对手.";
               }
               else
               {
                   _currentContent = "快使用【驱魔符】驱散掉身上的\n负面状态吧.";
               }
               SetGuideModuleState(GuidePowerButton, true, _currentContent);
           };
    }

    /// <summary>
    /// AIs the player delay fire thunder.delay someseconds.
    /// </summary>
    private IEnumerator AIPlayerDelayFireThunder()
    {
        yield return new WaitForSeconds(2);
        aiPlayer.DirectlyFire(PropsType.Thunder);
    }

    /// <summary>
    /// How to user the power button to pick up and play props.
    /// </summary>
    private void OnPlayerPressPowerButton()
    {
        // On the rocket step both buttons stay closed after the prop is used; in every other step
        // jump reopens.
        if (_currentStep == GuideTrigger.Step.GetRocket)
        {
            //close jump button when the player open power button,after use prop-record ,close power btn.
            UIGetMatchObject.Instance.SetJumpButton(false);
            //if you fire prop immediately to open power button,should close it.
            UIGetMatchObject.Instance.SetPowerButton(false);
        }
        else
        {
            UIGetMatchObject.Instance.SetJumpButton(true);
        }
        // Hides the power guide. The game resumes only if the power button is the current guide's
        // source.
        SetGuideModuleState(GuidePowerButton, false, GuideItem.BtnType.PowerButton);
    }

    /// <summary>
    /// Press the Jump button
    /// </summary>
    /// <param name="ptype">The type of player event</param>
    private void OnPlayerPressJumpButton(PlayerEventType ptype)
    {
        if (ptype == PlayerEventType.BeforeJump)
        {
            if (_currentStep == GuideTrigger.Step.SingleJump || _currentStep == GuideTrigger.Step.DoubleJump1)
            {
                UIGetMatchObject.Instance.SetJumpButton(false);
            }
            SetGuideModuleState(GuideJumpButton, false, GuideItem.BtnType.JumpButton);
        }
    }

    /// <summary>
    /// Sets the state of the guide module.
    /// </summary>
    /// <param name="module">The module.</param>
    /// <param name="flag">if set to <c>true</c> [flag].</param>
    /// <param name="content">The content.</param>
    private IEnumerator SetGuideModuleState(GuideItem module, bool flag, string content, float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        UIGetMatchObject.Instance.SetPowerButton(true);
        SetGuideModuleState(module, flag, content);
    }

    private void SetGuideModuleState(GuideItem module, bool flag, string content)
    {
        // Records which button this guide waits for; see the BtnType overload.
        _sourceBtn = module.SourceBtn;

        if (module != null)
        {
            if (flag)
            {
                GameControl(0);
            }
            else
            {
                GameControl(1);
                // Hiding always blanks the text.
                content = string.Empty;
            }
            module.SetContent(MomoUtility.ShieldString(content));
            module.gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// 优先判断source btn，这样可以满足一方源button被按，另一方源按钮相继被关闭的问题
    /// </summary>
    /// <param name="module"></param>
    /// <param name="flag"></param>
    /// <param name="btnType"></param>
    private void SetGuideModuleState(GuideItem module, bool flag, GuideItem.BtnType btnType)
    {
        if (module != null)
        {
            if (btnType == _sourceBtn)
            {
                if (flag)
                {
                    GameControl(0);
                }
                else
                {
                    GameControl(1);
                    module.SetContent(string.Empty);
                }
            }
            module.gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Destorys this instance.
    /// </summary>
    private void Destory()
    {
        if (GameManager.Instance.NeedPlayerGuide)
        {
            myPlayer.PlayerSpecialSkillCDEffect.OnPlayerSpecialSkillCanBeUsedEvent -= OnPlayerSkillCanBeUsed;
            myPlayer.PlayerUseSpecialSkill -= OnPlayerPressSkillButton;
            myPlayer.PlayerPickUpProps -= OnPlayerPickUpProps;
            myPlayer.PlayerUsedProps -= OnPlayerPressPowerButton;
            myPlayer.PlayerEvent -= OnPlayerPressJumpButton;
            GameManager.Instance.StartRaceAfterCountDownEvent -= OnRaceStartAferCountDown;
        }
    }
}
