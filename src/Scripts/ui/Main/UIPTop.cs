/*
 * Runs the top bar of the main screens: the return button, the coin and diamond shop shortcuts and
 * the physical-power purchase. Awake anchors the top-left and top-right groups to the UICamera
 * root and only then publishes the instance through a static field. Until that happens, and again
 * after the bar is destroyed, the static S-methods do nothing. A power purchase first shows a
 * confirm dialog built from the player's limits; on OK it starts the client's BuyHP coroutine with
 * this bar passed in. OnMomoBoughtDailyHP and OnMomoBuyDailyHPFailed close the loading overlay and
 * report the outcome.
 */
using UnityEngine;
using LorvaTo;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;
using LorvaTo.Server.Shared;

namespace UI
{
    public class UIPTop : UIViewController
    {
        /// <summary>
        /// Holds the most recently awakened bar and is set to null again in fcOnDestroy.
        /// </summary>
        private static UIPTop Instance;
        public UIEventTrigger returnButton;

        private bool updateAnchors;
        private UIWidget leftWidget;


        #region static method:显示和隐藏top(UIPTop.SHideOrShowTop)

        public static void SHideOrShowTop(bool _opreat)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.HideOrShowTop(_opreat);
        }
        #endregion

        #region static method:显示和隐藏returnButton(UIPTop.SHideOrShowReturnButton)

        public static void SHideOrShowReturnButton(bool _opreat, EventDelegate _e)
        {
            if (Instance == null)
            {
                return;
            }
            Instance.HideOrShowReturnButton(_opreat);
            Instance.SetReturnButton(_e);
        }
        #endregion

        #region static method:购买体力(UIPTop.SOnBuyPHClicked)

        public static void SOnBuyPHClicked()
        {
            if (Instance == null)
            {
                return;
            }
            Instance.OnBuyPHClicked();
        }
        #endregion


        #region method:显示和隐藏returnButton

        public void HideOrShowReturnButton(bool _opreat)
        {
            this.returnButton.gameObject.SetActive(_opreat);
        }
        #endregion

        #region method:显示和隐藏top

        public void HideOrShowTop(bool _opreat)
        {
            for (int i = 0; i < MainObjects.Length; i++)
            {
                MainObjects[i].SetActive(_opreat);
            }
        }
        #endregion

        #region method:设置returnButton,商店和购买体力

        public void SetReturnButton(EventDelegate _e)
        {
            // Clearing first keeps a single handler, so each call replaces the previous return
            // action instead of stacking another one.
            this.returnButton.onClick.Clear();
            this.returnButton.onClick.Add(_e);
        }

        public void OnCoinClicked()
        {
            // lastChannel is a static field set before the shop view is pushed, so the value is
            // already in place when that view opens.
            UIShop.lastChannel = MomoShopItem.eShopItemType.Coin;
            UIManager.SPushViewController("UIPShop", true);
            UIChat.SForcedClose();
        }

        public void OnDiamondClicked()
        {
            UIShop.lastChannel = MomoShopItem.eShopItemType.Diamond;
            UIManager.SPushViewController("UIPShop", true);
            UIChat.SForcedClose();
        }

        public void OnBuyPHClicked()
        {
            int limitValue = MomoClient.CurrentPlayer.PhysicalPowerBoughtCountMax;
            int phLessAmount = MomoClient.CurrentPlayer.PhysicalPowerPaymentAmount;
            int buyAmount = MomoClient.CurrentPlayer.PhysicalPowerBoughtCountToday;
            // The per-purchase amount comes from system config as text, defaulting to 10, and is
            // only formatted into the message.
            string buyPHAmount = Config.Systems.GetSystemConfig("BuyPhysicalOnce", "10");

            if (MomoClient.CurrentPlayer.CanBuyPhysicalPowerAgainToday)
            {
                string buyByWhat = string.Empty;
                switch (MomoClient.CurrentPlayer.PhysicalPowerPaymentType)
                {
                    case MomoPlayerItemPaymentType.ByDiamonds: buyByWhat = GUIMessages.NounDiamonds; break;
                    case MomoPlayerItemPaymentType.ByCoins: buyByWhat = GUIMessages.NounCoins; break;
                    // A payment type other than diamonds or coins ends the method without showing
                    // any dialog.
                    default: return;
                }

                string totalMessage = string.Empty;
                // A positive daily cap adds today's count and the cap to the message; a cap of
                // zero or less uses the uncapped wording.
                if (limitValue > 0)
                {
                    totalMessage = string.Format(GUIMessages.DialogBuyPHTodayYXFormat, phLessAmount, buyByWhat, buyPHAmount, buyAmount, limitValue);
                }
                else totalMessage = string.Format(GUIMessages.DialogBuyPHTodayFormat, phLessAmount, buyByWhat, buyPHAmount);
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_CANCEL, totalMessage, OnBuyPHClickedSure, null);
            }
            else
            {
                // The daily purchases are used up, so an OK-only dialog shows the bought count
                // against the cap, for example 5 and 5.
                DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, string.Format(GUIMessages.DialogBuyPHTodayMaxFormat, buyAmount, limitValue), null);
            }
        }

        private void OnBuyPHClickedSure(DialogWindow.ButtonType _b)
        {
            // The overlay opened here is closed in the purchase result handlers at the end of the
            // class.
            UILoading.Open(UILoading.eLoadType.Message, GUIMessages.WaitingBuyItemInProgress);
            // The coroutine runs on this MonoBehaviour, so destroying or deactivating the bar
            // stops it.
            StartCoroutine(MomoClient.Instance.BuyHP(this));
        }
        #endregion

        #region method:MonoBehaviour

        protected override void fcAwake()
        {
            base.fcAwake();
            // Anchors are set up before Instance is published.
            SetupAnchors();
            Instance = this;
        }

        protected override void fcOnDestroy()
        {
            Instance = null;
            base.fcOnDestroy();
        }

        protected override void fcStart()
        {
            base.fcStart();
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                // Pausing switches the left widget's anchor mode to OnStart; Update still
                // re-anchors it every frame because updateAnchors stays true.
                leftWidget.updateAnchors = UIRect.AnchorUpdate.OnStart;
            }
        }

        private void Update()
        {
            // This manual per-frame re-anchor covers only the top-left group; the right group
            // relies on its OnEnable anchor mode.
            if (updateAnchors && leftWidget != null) leftWidget.UpdateAnchors();
        }

        private void SetupAnchors()
        {
            // This requires a GameObject named UICamera and children named TopLeft and TopRight;
            // if any of them is missing, a NullReferenceException is thrown.
            Transform root = GameObject.Find("UICamera").transform;
            GameObject leftTop = base.transform.FindChild("TopLeft").gameObject;

            // An aspect ratio below 1.7 shrinks the left group. For example, 1280x800 is 1.6 and
            // gets a scale of 0.9, while 960x640 is 1.5 with a width under 1000 and gets 0.8.
            if ((float)Screen.width * 1.0f / Screen.height < 1.7f)
            {
                float scale = 0.9f;
                if (Screen.width < 1000) scale = 0.8f;
                leftTop.transform.localScale = new Vector3(scale, scale, 1);
            }

            leftWidget = leftTop.GetComponent<UIWidget>();
            leftWidget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
            leftWidget.leftAnchor.target = root;
            // The left group is offset 0 from the root's left edge and -20 from its top; the right
            // group below uses -50 and -35.
            leftWidget.leftAnchor.SetHorizontal(root, 0);
            leftWidget.topAnchor.target = root;
            leftWidget.topAnchor.SetVertical(root, -20);

            GameObject rightTop = base.transform.FindChild("TopRight").gameObject;
            UIWidget rightWidget = rightTop.GetComponent<UIWidget>();
            rightWidget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
            rightWidget.rightAnchor.target = root;
            rightWidget.rightAnchor.SetHorizontal(root, -50);
            rightWidget.topAnchor.target = root;
            rightWidget.topAnchor.SetVertical(root, -35);

            updateAnchors = true;
        }
        #endregion

        protected override void StartWhenAllReady()
        {
        }

        #region method:MomoGame回调(UIPTop.OnMomoBoughtDailyHP, UIPTop.OnMomoBuyDailyHPFailed)

        private void OnMomoBoughtDailyHP(MomoRequestResult result)
        {
            UILoading.Close();
            GlobalAudioPlay.PlayAudio("ui_buysuccess");
            DialogWindow.SShowSimpleDialog(GUIMessages.DialogBuyItemSuccessful);
        }

        private void OnMomoBuyDailyHPFailed(MomoRequestResult result)
        {
            UILoading.Close();
            DialogWindow.SShowSimpleDialog(string.Format(GUIMessages.FailBuyItemFormat, result.ResultObject));
        }
        #endregion
    }
}
