/*
 * One tutorial step. When the manager opens it, it shows itself, the mask and the button circle as
 * configured, sends the player's item, skill and jump callbacks to its own fcTouch, and sets which
 * buttons are visible. fcTouch ignores calls until TouchDelay real seconds have passed. After that
 * it hides the node, restores time, closes the mask and can chain straight to the next node.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;

namespace UI
{
    [ExecuteInEditMode]
    public class UINoobNode : MonoManager
    {
        public enum eMatchButton
        {
            Jump,
            Item,
            Skill,
            All,
            No,
        }
        /// <summary>
        /// Order key used by the manager; it must be in 0 to 99.
        /// </summary>
        public int ID;
        public int MaskRadius;//范围
        public float TouchDelay;//延迟
        public bool UseButtonCircle;//引导箭头
        public bool UseMask;//使用遮罩

        public bool ImmediatelyNext;//立即执行下一步
        public bool NoPause;//不开启暂停
        public eMatchButton ActiveButton = eMatchButton.All;// 设置开启的按钮
        public bool AppointTouch;//指定点击
        Rect AppointRect;//指定点击的区域

        public Transform MaskCenter;//遮罩相对中心位置计算点

        float currentDelay;
        GameObject goJumpButton;
        GameObject goItemButton;
        GameObject goSkillButton;
        public void fcOpen()
        {
            // A pausing node with no delay gets 0.1 s, so input on the frame it opens cannot
            // dismiss it at once.
            if (TouchDelay == 0 && !NoPause)
            {
                TouchDelay = 0.1f;
            }
            pGameObject.SetActive(true);
            if (UseMask)
            {
                UINoobManager.Instance.OpenMask(MaskCenter, MaskRadius);
            }

            if (UseButtonCircle && UINoobManager.Instance.goButtonCircle)
            {
                UINoobManager.Instance.goButtonCircle.SetActive(true);
            }
            currentDelay = Time.realtimeSinceStartup;
            // The item and skill objects are cleared here, so the switch below only toggles
            // goJumpButton (set when UseSelfJump); the Skill case still calls PowerFull.
            goItemButton = null;
            goSkillButton = null;
            GameManager.Instance.MyPlayer.cbItem = new NoobButton(fcTouch);
			GameManager.Instance.MyPlayer.cbSkill =  new NoobButton(fcTouch);
            if (UINoobManager.Instance.UseSelfJump)
            {
                goJumpButton = UINoobManager.Instance.goJumpButton;
                UINoobManager.Instance.uiJumpTouch = new NoobButton(fcTouch);
            }
            else
            {
                goJumpButton = null;
                GameManager.Instance.MyPlayer.cbJump = new NoobButton(fcTouch);
            }
			
#region 关闭所有庄西四
			switch(ActiveButton)
			{
				case eMatchButton.All:
					goJumpButton?.SetActive(true);
					goItemButton?.SetActive(true);
					goSkillButton?.SetActive(true);
					break;
				case eMatchButton.No:
					goJumpButton?.SetActive(false);
					goItemButton?.SetActive(false);
					goSkillButton?.SetActive(false);
					break;
				case eMatchButton.Jump:
					goJumpButton?.SetActive(true);
					goItemButton?.SetActive(false);
					goSkillButton?.SetActive(false);
					break;
				case eMatchButton.Item:
					goJumpButton?.SetActive(false);
					goItemButton?.SetActive(true);
					goSkillButton?.SetActive(false);
					break;
				case eMatchButton.Skill:
                    ButtonsManager.Instance.SkillCDEffect.PowerFull();
					goJumpButton?.SetActive(false);
					goItemButton?.SetActive(false);
					goSkillButton?.SetActive(true);
					break;
			}
#endregion


			
			
            // With TouchDelay 0 the node closes within this call; with a positive delay this call
            // returns early and the node waits for input.
            if (NoPause)
            {

                fcTouch();
                return;
            }
        }

        void fcTouch()
        {
            if (Time.realtimeSinceStartup - currentDelay < TouchDelay)
            {
                return;
            }
            if (UINoobManager.Instance.goButtonCircle)
            {
                UINoobManager.Instance.goButtonCircle.SetActive(false);
            }
            pGameObject.SetActive(false);
            Time.timeScale = 1;
            UINoobManager.Instance.CloseMask();
            if (ImmediatelyNext)
            {
                // Without ImmediatelyNext, the following node waits for the player to reach the
                // next trigger point.
                UINoobManager.Instance.fcNext();
            }
        }

        void Update()
        {
            // Any key or touch dismisses the node unless AppointTouch is set; then only the routed
            // button callbacks can close it.
            if (Input.anyKeyDown || Input.touches.Length > 0)
            {
                if (!AppointTouch)
                {
                    fcTouch();
                }
            }
        }
    }
}
