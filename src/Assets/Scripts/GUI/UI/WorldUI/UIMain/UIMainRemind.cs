/*
 * Turns the lobby's reminder dots for achievements, free HP and tasks on or off. It registers
 * itself in UIMain.remind on start, and UIMain's reminder timer calls RemindSomething to re-check
 * all three.
 */
using LorvaTo.Client;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 负责检查UIMain界面的各种提醒红点功能
    /// </summary>
    public class UIMainRemind : MonoManager
    {
        [SerializeField]
        private UIMain main;
        [SerializeField]
        private GameObject hpRemind;
        [SerializeField]
        private GameObject acRemind;
        [SerializeField]
        private GameObject tsRemind;

        /// <summary>
        /// Until this runs, UIMain.RemindSomething finds no reminder and does nothing.
        /// </summary>
        protected override void fcStart()
        {
            base.fcStart();
            main.remind = this;
        }

        /// <summary>
        /// 检查提醒红点的显示,此方法过渡到异步请求不卡的情况下是不需要的,因为请求成功后即可调用相应的方法进行刷新
        /// </summary>
        public void RemindSomething()
        {
            // A UnityException from any of the checks stops the remaining dots from updating this
            // time.
            try
            {
                acRemind.SetActive(MomoAchieve.HasCanGetAchieve());
                hpRemind.SetActive(UIGetFreeHP.CheckInTime());
                tsRemind.SetActive(MomoTask.HasCanGetTask());
            }
            catch(UnityException)
            {
                return;
            }
        }
    }
}
