/*
 * Runs the lobby's start-up prompts in a fixed order: a gift step, the auto-opened notice, and the
 * daily sign-in, each waiting on a static flag that a window callback sets. When all three are
 * done, isCanNG becomes true. The flags are static, so once a step is done it is not repeated for
 * later lobby instances. The one-dollar gift request claims the reward, shows it, and ends the
 * gift step on close or on failure.
 */
using System.Collections;
using LorvaTo.Client;

namespace UI
{
    /// <summary>
    /// 开启服务器的功能和服务
    /// </summary>
    public class UIMainEnterFunction : MonoManager
    {
        [UnityEngine.SerializeField] private UIFirstRecharge od;

        public static bool isCanNG = false;

        private static bool isGettedGift = false;
        private static bool isLoadedNotice = false;
        private static bool isLoadedSign = false;

        /// <summary>
        /// Called once per lobby start from UIMain.StartWhenAllReady. Each while loop yields a
        /// frame at a time until its flag is set.
        /// </summary>
        public IEnumerator StartFunction()
        {
            if (MomoClient.IsHiddenButtonDisabled)
            {
                MomoClient.CurrentPlayer.canGetOneDollarGift = false;
                isGettedGift = true;
                isLoadedNotice = true;
            }

            //已领取过的,不可领取的,5.20版本发布取消领取功能,但保留不可领取用于显示已领取状态不变
            MomoClient.CurrentPlayer.canGetOneDollarGift = false;
            isGettedGift = true;

            while (!isGettedGift)
            {
                yield return null;
            }

            // The notice opens only when the client asks for it; otherwise the step counts as
            // done. When it opens, OnNoticeEnd ends the wait.
            if (!isLoadedNotice && MomoClient.Instance.isAutoOpenNotice)
            {
                UIManager.SPushViewController("UIWNotice", false);
                NoticeVC.onEnd = OnNoticeEnd;
            }
            else
            {
                isLoadedNotice = true;
            }
            while (!isLoadedNotice)
            {
                yield return null;
            }            
            if (!isLoadedSign)
            {
                UILoading.Open();
                // The sign list is awaited with the loading overlay shown, so IsCanSign reads
                // fresh data.
                yield return StartCoroutine(MomoClient.Instance.GetSginList(this, null));
                UILoading.Close();
                if (MomoSign.IsCanSign())
                {
                    UISign.onEnd = OnSignEnd;
                    UIManager.SPushViewController("UIWSign", false);
                }
                else
                    isLoadedSign = true;
            }
            while (!isLoadedSign)
            {
                yield return null;
            }
            isCanNG = true;
        }

        //press the 1$ gift.
        public void OnGetOneDollarClicked()
        {
            UILoading.Open();
            StartCoroutine(MomoClient.Instance.OneDollarCode(this, "appstore", OnGetOneDollarClickedEnd));
        }

        private void OnGetOneDollar()
        {
            od.OnInit(LorvaTo.Server.Configs.ConfigSystem.OneDollarsReward);
        }

        #region ViewControler回调

        private void OnGetOneDollarEnd(object[] _os)
        {
            isGettedGift = true;
        }

        void OnNoticeEnd(object[] _os)
        {
            isLoadedNotice = true;
        }
        #endregion

        #region 网络请求 CallBack

        void OnSignEnd(object[] _os)
        {
            isLoadedSign = true;
        }

        //call back for the 1$ gift.
        private void OnGetOneDollarClickedEnd(MomoRequestResult _result)
        {
            UILoading.Close();
            if ((_result != null) && _result.IsSuccessful)
            {
                MomoClient.CurrentPlayer.canGetOneDollarGift = false;
                MomoPlayerAwardInfo playerData = (MomoPlayerAwardInfo)_result.ResultObject;
                UIGetSomething.Instance.SetOnEnd(OnGetOneDollarEnd);
                UIGetSomething.Instance.OpenGetSomething(playerData.GetReward());
            }
            else
            {
                isGettedGift = true;
                DialogWindow.SShowSimpleRequestResult(_result);
            }
        }
        #endregion
    }
}
