/*
 * Base class for a top-bar readout of one player stat, chosen by dpType. Each throttled DoUpdate
 * calls ResolveData, which subclasses fill in by asking isChanged whether the stat differs from
 * lastValue and, if it does, taking the text from GetTarget. GetTarget moves lastValue 30% of the
 * way toward the real value on each call, rounding up when rising and down when falling, so the
 * shown number counts toward the target over several updates. isChanged sets FrameRate to 1 while
 * a difference remains and to 5 once settled, and it calls PlayAnimation when a difference first
 * appears.
 */
using System.Text;
using UnityEngine;
using LorvaTo;
using LorvaTo.Client;
using LorvaTo.Server.Configs;

namespace UI
{
    public class UITopPropertyShow : FrameRateMonoBehaviour
    {
        private const string PERCENT = "{0}/{1}";
        StringBuilder sb = new StringBuilder();
        public DisplayType dpType;
        private bool OnChange;
        /// <summary>
        /// A value of -1 means nothing has been shown yet. The first GetTarget call then snaps
        /// straight to the real value, and isChanged skips the animation for that first difference.
        /// </summary>
        private int lastValue = -1;
        private string lastTextValue = string.Empty;

        public enum DisplayType
        {
            Coin, Diamond, Physical, Level, Experience
        }

        protected override void DoUpdate()
        {
            base.DoUpdate();
            ResolveData();
        }

        protected bool isChanged()
        {
            // Unlike GetTarget, this has no null checks, so the client, the current user and the
            // player info must already exist.
            MomoPlayer player = MomoClient.Instance.CurrentUser.PlayerInfo;

            // The previous flag makes the animation play only on the transition from unchanged to
            // changed, not on every step of a count-up.
            bool _sc = OnChange;
            // Experience has no case here, so for that type OnChange keeps its previous value.
            switch (dpType)
            {
                case DisplayType.Coin: { OnChange = player.Coins == lastValue ? false : true; } break;
                case DisplayType.Diamond: { OnChange = player.Diamonds == lastValue ? false : true; } break;
                case DisplayType.Physical: { OnChange = player.PhysicalPower == lastValue ? false : true; } break;
                case DisplayType.Level: { OnChange = player.Level == lastValue ? false : true; } break;
            }
            if (!_sc&&OnChange&&lastValue>=0) PlayAnimation();
            if (OnChange)
            {
                FrameRate = 1;
            }
            else
            {
                FrameRate = 5;
            }
            return OnChange;
        }

        protected string GetTarget()
        {
            // Until the client, the user and the player info all exist, the last text is returned
            // unchanged.
            if (MomoClient.Instance == null) return lastTextValue;
            if (MomoClient.Instance.CurrentUser == null) return lastTextValue;
            if (MomoClient.Instance.CurrentUser.PlayerInfo == null) return lastTextValue;
            MomoPlayer player = MomoClient.Instance.CurrentUser.PlayerInfo;
            switch (dpType)
            {
                case DisplayType.Coin:
                    {
                        if (lastValue < 0) lastValue = player.Coins;
                        else if (player.Coins > lastValue)
                        {
                            // For example, shown 100 and real 200 gives Lerp 130. Near the end,
                            // 199 toward 200 gives 199.3, which is ceiled to 200, so rising never
                            // stalls short of the target. Falling uses floor for the same reason:
                            // 101 toward 100 gives 100.7, which is floored to 100.
                            lastValue = Mathf.CeilToInt(Mathf.Lerp(lastValue, player.Coins, 0.3F));
                        }
                        else lastValue = Mathf.FloorToInt(Mathf.Lerp(lastValue, player.Coins, 0.3F));

                        lastTextValue = lastValue.ToString();
                    }
                    break;
                case DisplayType.Diamond:
                    {
                        if (lastValue < 0) lastValue = player.Diamonds;
                        else if (player.Diamonds > lastValue)
                        {
                            lastValue = Mathf.CeilToInt(Mathf.Lerp(lastValue, player.Diamonds, 0.3F));
                        }
                        else lastValue = Mathf.FloorToInt(Mathf.Lerp(lastValue, player.Diamonds, 0.3F));

                        lastTextValue = lastValue.ToString();
                    }
                    break;
                case DisplayType.Physical:
                    {
                        if (lastValue < 0) lastValue = player.PhysicalPower;
                        else if (player.PhysicalPower > lastValue)
                        {
                            lastValue = Mathf.CeilToInt(Mathf.Lerp(lastValue, player.PhysicalPower, 0.3F));
                        }
                        else lastValue = Mathf.FloorToInt(Mathf.Lerp(lastValue, player.PhysicalPower, 0.3F));

                        sb.Remove(0, sb.Length);
                        sb.Append(lastValue);
                        sb.Append("/");
                        // The maximum is read from config text on every refresh, with a default of
                        // 100, giving text such as 45/100.
                        sb.Append(Config.Systems.GetSystemConfig("MaxPH", "100"));

                        lastTextValue = sb.ToString();
                    }
                    break;
                case DisplayType.Level:
                    {
                        // Level is shown directly, without the count-up.
                        lastTextValue = player.Level.ToString();
                    }
                    break;
            }
            return lastTextValue;
        }

        protected int GetGradeExperience()
        {
            if (MomoClient.Instance == null) return 0;
            if (MomoClient.Instance.CurrentUser == null) return 0;
            if (MomoClient.Instance.CurrentUser.PlayerInfo == null) return 0;
            // This is the experience still needed for the next grade; for example, 500 next minus
            // 320 current gives 180.
            return MomoClient.Instance.CurrentUser.PlayerInfo.NextGradeExperience - MomoClient.Instance.CurrentUser.PlayerInfo.GradeExperience;
        }

        protected virtual void PlayAnimation()
        {

        }

        protected virtual void ResolveData()
        {
        }
    }
}
