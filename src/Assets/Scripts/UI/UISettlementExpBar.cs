/*
 * Animates the experience bar on the post-game settlement screen. Open takes the game result and
 * rebases experience so the bar measures progress within one level, then sizes a base bar in
 * pixels. Each frame, Update grows a second bar by a fixed step until the added experience is used
 * up, rolling over into the next level when the total reaches the level threshold. A looping sound
 * starts in Open and is stopped when the animation ends or on Close. The text label shows a
 * pseudo-random stepped counter rather than the exact amount added.
 */
namespace UI
{
    using System;
    using UnityEngine;
    using LorvaTo.Ragerun;
    using LorvaTo.Client;

    public class UISettlementExpBar : MonoManager
    {
        /// <summary>
        /// Full pixel width of the bar; proportion maps experience within the current level onto
        /// this width.
        /// </summary>
        private const int MAX_LENGTH = 500;
        /// <summary>
        /// Experience consumed per Update call, so the animation's duration depends on frame rate.
        /// </summary>
        private const int ADD_SPEED = 5;
        [SerializeField]
        private UISprite level;            //exp level
        public UISprite baseBar;
        public UISprite addBar;
        public UILabel textLabel;

        private int audioId;
        private int currentAdd;             //addexp
        /// <summary>
        /// Displayed counter, advanced by the alternating random steps in Update instead of by
        /// ADD_SPEED.
        /// </summary>
        private int currentAddNumber;       //rand add number
        private int lastAddNumber;          //rand number
        private int currentLevel;

        private float addExp;
        private float baseExp;
        private float lastLevelExp;
        private float nextLevelExp;
        private float nextTowLevelExp;
        private float proportion;
        private float openTime;

        /// <summary>
        /// Alternates between drawing a new random step and using its complement to 10, so every
        /// two frames the counter gains exactly 10, matching the 10 that currentAdd gains over two
        /// frames.
        /// </summary>
        private bool newCurrentAddNumber = true;

        private LorvaTo.Client.MomoPlayerGameResult result;

        public void Open(LorvaTo.Client.MomoPlayerGameResult _result)
        {
            UIUtilities.LoadMedalIcon(level, _result.LevelBeforeGame);
            UIUtilities.EnlargeUIWidgetByHeight(level, 100);
            currentLevel = _result.LevelAfterGame;
            openTime = Time.time;
            result = _result;

            addExp = _result.ExperienceAdded;
            // Experience before this game, e.g. 1200 after the game with 300 added gives 900.
            baseExp = _result.ExperienceAfterGame - addExp;

            pGameObject.SetActive(true);

            // After a level-up the bar starts in the range of the level the player had before the
            // game; otherwise it uses the current level's range.
            if (_result.LevelAdded > 0)
            {
                lastLevelExp = _result.LastGradeExp;
                nextLevelExp = _result.GradeExp;
            }
            else//not add level
            {
                lastLevelExp = _result.GradeExp;
                nextLevelExp = _result.NextGradeExp;
            }

            // A non-positive upper threshold is treated as the top level: the bar is drawn full
            // and addExp is zeroed, so Update never animates.
            if (nextLevelExp <= 0)//is max level
            {
                baseBar.width = MAX_LENGTH;
                addBar.enabled = false;
                textLabel.text = GUIMessages.NounMaxLevel;
                addExp = 0;

                return;
            }

            // Rebases to the level start, e.g. lastLevelExp 800, nextLevelExp 1300, baseExp 900
            // gives baseExp 100, a span of 500, proportion 1.0 and a 100 px base bar.
            baseExp -= lastLevelExp;
            nextLevelExp -= lastLevelExp;
            nextTowLevelExp = _result.NextGradeExp;
            proportion = (float)MAX_LENGTH / (float)nextLevelExp;

            baseBar.width = (int)(baseExp * proportion);
            addBar.transform.localPosition = new Vector3(baseBar.transform.localPosition.x + baseBar.width, 0, 0);
            addBar.width = 0;
            // The id is kept so that Update or Close can stop this looping clip.
            audioId = GlobalAudioPlay.PlayAudioAndSave(ResourceLoader.LoadAudioClip("ui_experience_bar"), true);
        }

        public void Close()
        {
            // Close requests within two seconds of Open are ignored, and the sound keeps playing.
            if (Time.time - openTime < 2.0f)
            {
                return;
            }

            GlobalAudioPlay.StopAndDestroy(audioId);
            pGameObject.SetActive(false);
        }

        /// <summary>
        /// Used after a level-up, when the new level starts from zero: the base bar is hidden and
        /// the added bar is moved to the bar's start.
        /// </summary>
        private void ReSetToBase()
        {
            baseBar.gameObject.SetActive(false);
            addBar.transform.localPosition = new Vector3(baseBar.transform.localPosition.x, 0, 0);
            addBar.width = 0;
        }

        void Update()
        {
            if (addExp <= 0)
            {
                return;
            }

            currentAdd+=ADD_SPEED;
            addExp -= ADD_SPEED;
            // Width follows the experience shown so far, e.g. after 20 frames currentAdd is 100,
            // which is 100 px at proportion 1.0.
            addBar.width = (int)(currentAdd * proportion);

            RefreshText();

            if (currentAdd + baseExp >= nextLevelExp)
            {
                UIGradeUp.Instance.Open();
                currentAddNumber = 0;
                // lastLevelExp is absolute and nextLevelExp is a span, so their sum is the next
                // level's absolute start, e.g. 800 + 500 = 1300; with nextTowLevelExp 2000 the new
                // span is 700.
                lastLevelExp += nextLevelExp;
                nextLevelExp = nextTowLevelExp - lastLevelExp;
                baseExp = 0;
                proportion = (float)MAX_LENGTH / (float)nextLevelExp;
                currentAdd = 0;

                if (nextTowLevelExp <= 0)//is max level
                {
                    baseBar.width = MAX_LENGTH;
                    addBar.enabled = false;
                    textLabel.text = GUIMessages.NounMaxLevel;
                    addExp = 0;

                    return;
                }

                ReSetToBase();
                UIUtilities.LoadMedalIcon(level, currentLevel);
                UIUtilities.EnlargeUIWidgetByHeight(level, 100);
            }
            else
            {
                if (newCurrentAddNumber)
                {
                    // The integer Random.Range excludes its maximum, so the step is 1 to 5 and its
                    // complement is 9 to 5.
                    lastAddNumber = UnityEngine.Random.Range(1, 6);
                    newCurrentAddNumber = false;
                }
                else
                {
                    lastAddNumber = 10 - lastAddNumber;
                    newCurrentAddNumber = true;
                }
               
                currentAddNumber += lastAddNumber;
            }
            
            // Stops the looping sound on the frame that uses up the remaining experience.
            if (addExp <= 0)
            {
                GlobalAudioPlay.StopAndDestroy(audioId);
            }
        }

        private void RefreshText()
        {
            // Shows the counter plus the rebased base over the level span, e.g. "110/500".
            textLabel.text = string.Format("{0}/{1}", (currentAddNumber + baseExp), nextLevelExp);
        }
    }
}
