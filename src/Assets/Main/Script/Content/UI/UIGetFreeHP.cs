/*
 * Screen for claiming free physical power at configured hours of the day. On enable it reads the
 * hours from config, fills six time and amount labels, and runs UpdateTime at once and every
 * minute to mark claimed slots and show either the claim or the cancel button. A claim checks the
 * power cap, shows loading and starts the GetDailyHP request; on success the reward goes to
 * UIGetSomething and the slots refresh, on failure a dialog shows the error. The static
 * CheckInTime reports whether a claim is open, and SetLocalPush schedules local notifications at
 * 12:00 and 18:00.
 */
using UnityEngine;
using System;
using LorvaTo.Client;
using LorvaTo.Server;
using LorvaTo.Server.Configs;
using LorvaTo.SDK;
using LorvaTo.Ragerun;

namespace UI
{ 
    public class UIGetFreeHP : UIViewController
    {
        private const string HEART_NOGET = "Atlas005_047";
        private const string HEART_GETTED = "Atlas005_048";
        private const string ARROW_NOGET = "Atlas005_050";
        private const string ARROW_GETTED = "Atlas005_049";
        private static Color C_NO_GET = new Color(1, 0.34117648f, 0.35686275f, 1);
        private static Color C_GETTED = new Color(0.48235294f, 0.48235294f, 0.48235294f, 1);
        private static string GettedSymbol = string.Empty;
        /// <summary>
        /// Hours of the day from "FreeHPGetTime", expected in ascending order; static so
        /// CheckInTime can load and use them without this screen.
        /// </summary>
        private static int[] timePoint;
        [SerializeField]
        private GameObject light;
        [SerializeField]
        private GameObject button;
        [SerializeField]
        private GameObject canclebutton;
        [SerializeField]
        private UILabel[] times;
        [SerializeField]
        private UILabel[] nums;
        [SerializeField]
        private UISprite[] hearts;
        [SerializeField]
        private UISprite[] arrows;
        private int nowHour;
        /// <summary>
        /// True when a claim is currently open, as set by UpdateTime; GetFreeHPButtonClicked does
        /// nothing while it is false.
        /// </summary>
        private bool alreadyGet = false;

        public void GetFreeHPButtonClicked()
        {
            if (!alreadyGet)
            {
                return;
            }
            int fhpnum = Config.Systems.GetSystemConfigInt("FreeHPGetNumber");
            int maxph = Config.Systems.GetSystemConfigInt("MaxPH");
            // Blocks claims that would pass the cap: with MaxPH 100 and FreeHPGetNumber 30, power
            // 71 is refused and 70 is allowed (70 + 30 = 100).
            if (MomoClient.CurrentPlayer.PhysicalPower > maxph - fhpnum)
            {  
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogMaxHP, true);
                return;
            }

            UILoading.Open();
            // OnMomoGotDailyHP and OnMomoGetDailyHPFailed below each close the loading indicator
            // opened here.
            StartCoroutine(MomoClient.Instance.GetDailyHP(this));
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();
            int fhpnum = Config.Systems.GetSystemConfigInt("FreeHPGetNumber");
            GettedSymbol = MomoClient.CurrentPlayer.Id + "FreeHPAlreadyGet";
            timePoint = Config.Systems.GetSystemConfigInts("FreeHPGetTime");
            UpdateTime();

            InvokeRepeating("UpdateTime", 60, 60);
            // timePoint, times and nums need at least six entries; hours are padded to two digits,
            // so 9 shows as "09:00".
            for (int i = 0; i < 6; i++)
            {
                times[i].text = timePoint[i].ToString("D2") + ":00";
                nums[i].text = "x" + fhpnum;
            }
        }

        protected override void fcOnDisable()
        {
            CancelInvoke();
            UIMain.SRemindSomething();
            base.fcOnDisable();
        }

        /// <summary>
        /// Example: hours {8, 12, ...} and one slot already claimed; at 13:00 the last passed index
        /// is 1 and 1 &gt;= 1, so a claim is open and the light sits on hearts[1]. At 10:00 the
        /// index is 0, so no claim is open and only the cancel button shows.
        /// </summary>
        private void UpdateTime()
        {

            int havegetedHourIndex = MomoClient.CurrentPlayer.currentFreeHPCount;
            int nowLastIndex = -1;

            nowHour = DateTime.Now.Hour;

            for (int i = 0; i < timePoint.Length; i++)
            {
                if (nowHour >= timePoint[i])
                {
                    nowLastIndex = i;
                }
                // True means slot i is not claimed yet; arrows[i-1] leads into slot i, so it takes
                // slot i's state and the first slot has no arrow.
                bool value = i >= havegetedHourIndex;
                hearts[i].spriteName = value ? HEART_NOGET : HEART_GETTED;
                if (i - 1 >= 0)
                {
                    arrows[i-1].spriteName = value ? ARROW_NOGET : ARROW_GETTED;
                }

                if (value)
                {
                    nums[i].effectColor = C_NO_GET;
                }
                else
                {
                    nums[i].effectColor = C_GETTED;
                }
            }

            // nowLastIndex is the last hour already reached; with ascending hours that is the
            // latest passed slot.
            alreadyGet = nowLastIndex >= havegetedHourIndex;
            light.SetActive(alreadyGet);
            button.SetActive(alreadyGet);
            canclebutton.SetActive(!alreadyGet);
            if (alreadyGet)
            {
                // Reached only when havegetedHourIndex <= nowLastIndex, which is below
                // timePoint.Length, so the index is in range.
                light.transform.position = hearts[havegetedHourIndex].transform.position; 
            }
        }

        /// <summary>
        /// Same rule as UpdateTime without touching the UI: true when some hour already reached has
        /// an index at or beyond the claimed count. It loads the static fields first when the
        /// screen has not yet been enabled.
        /// </summary>
        public static bool CheckInTime()
        {
            int havegetedHourIndex = LorvaTo.Client.MomoClient.CurrentPlayer.currentFreeHPCount;

            int nowHour = System.DateTime.Now.Hour;

            bool outcome = false;
            if (timePoint == null || timePoint.Length == 0)
            {
                timePoint = Config.Systems.GetSystemConfigInts("FreeHPGetTime");
            }
            if (string.IsNullOrEmpty(GettedSymbol))
            {
                GettedSymbol = MomoClient.CurrentPlayer.Id + "FreeHPAlreadyGet";
            }
            for (int i = 0; i < timePoint.Length; i++)
            {
                if (nowHour >= timePoint[i])
                {
                    outcome = havegetedHourIndex <= i;
                    if (outcome)
                    {
                        break;
                    }
                }
            }

            return outcome;
        }

        /// <summary>
        /// Queues two notifications per day, at 12:00 and 18:00, for HPLocalNotDays days, starting
        /// from the next of those hours. Example: at 15:00 with two days it queues today 18:00,
        /// tomorrow 12:00, tomorrow 18:00 and the day after 12:00.
        /// </summary>
        public static void SetLocalPush()
        {
            int[] hours = { 12, 18 };
            int lastDays = Config.Systems.HPLocalNotDays;
            System.DateTime[] futuretime = new System.DateTime[hours.Length * lastDays];
            System.DateTime now = System.DateTime.Now;

            DateTime zerotime = new System.DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            DateTime addonedaytime = zerotime.AddDays(1);

            int arraycout = 0;
            for (int i = 0; i < lastDays; i++)
            {
                if (now.Hour < hours[0])
                {
                    futuretime[arraycout++] = zerotime.AddHours(hours[0]);
                    futuretime[arraycout++] = zerotime.AddHours(hours[1]);
                }
                else if (now.Hour < hours[1])
                {
                    futuretime[arraycout++] = zerotime.AddHours(hours[1]);
                    futuretime[arraycout++] = addonedaytime.AddHours(hours[0]);
                }
                else
                {
                    futuretime[arraycout++] = addonedaytime.AddHours(hours[0]);
                    futuretime[arraycout++] = addonedaytime.AddHours(hours[1]);
                }

                zerotime = addonedaytime;
                addonedaytime = zerotime.AddDays(1);
            }

            // Only times later than the last stored timestamp are sent, and the newest sent time
            // is saved, so repeated calls do not queue the same time twice.
            int lastNotTime = PlayerPrefs.GetInt("LocalNot_LastNotTime", 0);
            bool areScuseed = false;
            for (int i = 0; i < futuretime.Length; i++)
            {
                int unixtime = MomoUtility.GetUnixTimestampSeconds(futuretime[i]);
                if (unixtime > lastNotTime)
                {
                    lastNotTime = unixtime;
                    areScuseed = true;
                    SDKManager.InvokeSDKFunction(eInvoke.OnApplyPushLocalNot, null, GUIMessages.DialogPushGetFreeHP, GUIMessages.DialogPushGetFreeHPContent, futuretime[i], "HP");
                }
            }


            if (areScuseed)
            {
                PlayerPrefs.SetInt("LocalNot_LastNotTime", lastNotTime);
            }
        }

        public void ReturnLast()
        {
            UIManager.SPopViewController();   
        }

        private void OnMomoGotDailyHP(MomoRequestResult result)
        {
            UILoading.Close();
            // The cast requires ResultObject to be a MomoPlayerAwardInfo, and
            // UIGetSomething.Instance must already be set.
            LorvaTo.Client.MomoPlayerAwardInfo awardinfo = (MomoPlayerAwardInfo)result.ResultObject;
            UIGetSomething.Instance.OpenGetSomething(awardinfo.GetReward());

            UpdateTime();  
        }

        private void OnMomoGetDailyHPFailed(MomoRequestResult result)
        {
            UILoading.Close();
            string error = string.Empty;
            // A missing result and a missing ResultObject both fall back to the unknown-error
            // text.
            if (result == null)
            {
                error = GUIMessages.NounUnknowError;
            }
            else if(result.ResultObject == null)
            {
                error = GUIMessages.NounUnknowError;
            }
            else
            {
                error = result.ResultObject.ToString();
            }
            DialogWindow.SShowSimpleDialog(GUIMessages.FailDefaultGet + error, true);
        }  
    }
}
