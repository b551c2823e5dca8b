/*
 * Shows a reward popup with a short animation. OpenGetSomething splits a semicolon-separated
 * reward string and, when it has at least two pieces, registers OnOpen and OnClose with CommontUI
 * and asks it to open. OnOpen records the starting layout of the animated objects and the open
 * time, then runs StartMan, which moves, shakes and scales the figure and background with iTween
 * before SetReward fills the grid with one item per reward entry. CloseGetSomething is ignored for
 * the first two seconds. OnClose stops the animation, destroys the grid items, restores the
 * recorded layout, hides the root and fires onEnd once.
 */
using UnityEngine;
using System.Collections;

namespace UI
{
    public class UIGetSomething : MonoManager
    {
        /// <summary>
        /// Static handle set in fcStart and cleared in fcOnDestroy; UIGetFreeHP reaches the popup
        /// through it, so it is null until this component has started.
        /// </summary>
        public static UIGetSomething Instance;
        public GameObject goRoot;
        public GameObject goBackground;
        public GameObject goMan;
        public GameObject goLight1;
        public GameObject goLight2;

        public GameObject goMode;
        public UIGrid grid;
        public UIAnimationSprite uias;

        /// <summary>
        /// Time.time at the moment OnOpen ran, compared against in CloseGetSomething.
        /// </summary>
        private float startTime;

        /// <summary>
        /// Value snapshot of a transform's local position, euler rotation, scale and active flag,
        /// taken in OnOpen and written back in OnClose so every opening starts from the same
        /// layout.
        /// </summary>
        struct trans
        {
            private Vector3 _localPos;
            private Vector3 _localRot;
            private Vector3 _localSca;
            private bool _statu;

            public trans(Transform _t)
            {
                this._localPos = _t.localPosition;
                this._localRot = _t.localEulerAngles;
                this._localSca = _t.localScale;
                this._statu = _t.gameObject.activeSelf;
            }
            public void ReSetTransform(Transform _t)
            {
                _t.localPosition = this._localPos;
                _t.localEulerAngles = this._localRot;
                _t.localScale = this._localSca;
                _t.gameObject.SetActive(this._statu);
            }
        }

        trans tBackground;
        trans tMan;
        trans tLight1;
        trans tLight2;

        /// <summary>
        /// Called once with null from OnClose and then cleared, so SetOnEnd must be called again
        /// before each opening that needs it.
        /// </summary>
        UICallBack onEnd;
        /// <summary>
        /// Pieces of the last reward string, read later by SetReward once the animation ends.
        /// </summary>
        string[] Reward;

        public void SetOnEnd(UICallBack _cb)
        {
            onEnd = _cb;
        }

        public void OpenGetSomething(string _reward)
        {
            if (string.IsNullOrEmpty(_reward))
            {
                return;
            }

            // Example: "a;b" gives two entries and opens; "a" gives one and returns without
            // opening; "a;" gives {"a", ""} and opens, with SetReward skipping the empty piece.
            Reward = _reward.Split(';');
            if (Reward == null || Reward.Length <= 1)
            {
                return;
            }

            // Handlers are registered before CommontUI.OnOpen so that CommontUI can call OnOpen
            // and later OnClose.
            CommontUI.OnAddOpen(OnOpen);
            CommontUI.OnAddClose(OnClose);
            CommontUI.OnOpen();


        }

        private void OnOpen()
        {
            // Snapshots are taken before any animation runs; taking them later would make OnClose
            // restore mid-animation values.
            tBackground = new trans(goBackground.transform);
            tMan = new trans(goMan.transform);
            tLight1 = new trans(goLight1.transform);
            tLight2 = new trans(goLight2.transform);

            startTime = Time.time;
            goRoot.SetActive(true);
            StartCoroutine(StartMan());
        }

        public void CloseGetSomething()
        {
            // The StartMan sequence takes 0.2 + 0.8 + 0.5 = 1.5 s, so with this two-second guard
            // the rewards are already shown before a close is accepted.
            if (Time.time - startTime < 2.0f)
            {
                return;
            }

            CommontUI.OnClose();
        }

        public void OnClose()
        {

            // Stopping coroutines first keeps StartMan from calling SetReward after the grid has
            // been cleared.
            StopAllCoroutines();
            DestroyChild();

            tBackground.ReSetTransform(goBackground.transform);
            tMan.ReSetTransform(goMan.transform);
            tLight1.ReSetTransform(goLight1.transform);
            tLight2.ReSetTransform(goLight2.transform);
            goRoot.SetActive(false);

            if (onEnd != null)
            {
                onEnd(null);
            }

            onEnd = null;
        }

        protected override void fcStart()
        {
            base.fcStart();
            Instance = this;
        }

        protected override void fcOnDestroy()
        {
            Instance = null;
            base.fcOnDestroy();
        }

        protected override void fcOnDisable()
        {
            StopAllCoroutines();
            base.fcOnDisable();
        }

        /// <summary>
        /// Three timed stages: move the figure to the local origin (0.2 s), play the sprite
        /// animation while shaking it (0.8 s), then move it up to y 170 while scaling the
        /// background to one, both over the same 0.5 s; only then is goLight2 shown and the grid
        /// filled.
        /// </summary>
        IEnumerator StartMan()
        {
            GlobalAudioPlay.PlayAudio("ui_giftgetting");
            float tem = 0.2f;
            Hashtable _arg = new Hashtable();

            goMan.SetActive(true);
            _arg.Add("ignoretimescale", false);
            _arg.Add("islocal", true);
            _arg.Add("easeType", iTween.EaseType.linear);
            _arg.Add("position", Vector3.zero);
            _arg.Add("time", tem);
            iTween.MoveTo(goMan, _arg);
            yield return new WaitForSeconds(tem);

            tem = 0.8f;
            uias.Play();
            _arg = new Hashtable();
            _arg.Add("ignoretimescale", false);
            _arg.Add("islocal", true);
            _arg.Add("easeType", iTween.EaseType.linear);
            _arg.Add("amount", new Vector3(0.0f, 0.0f, 10.0f));
            _arg.Add("time", tem);
            iTween.ShakeRotation(goMan, _arg);
            yield return new WaitForSeconds(tem);

            tem = 0.5f;
            _arg = new Hashtable();
            _arg.Add("ignoretimescale", false);
            _arg.Add("islocal", true);
            _arg.Add("easeType", iTween.EaseType.linear);
            _arg.Add("position", new Vector3(0.0f, 170.0f, 0.0f));
            _arg.Add("time", tem);
            iTween.MoveTo(goMan, _arg);

            _arg = new Hashtable();
            _arg.Add("ignoretimescale", false);
            _arg.Add("islocal", true);
            _arg.Add("easeType", iTween.EaseType.linear);
            _arg.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
            _arg.Add("time", tem);
            goBackground.SetActive(true);
            iTween.ScaleTo(goBackground, _arg);
            yield return new WaitForSeconds(tem);

            goLight2.SetActive(true);
            SetReward();
        }

        void SetReward()
        {
            for (int i = 0; i < Reward.Length; i++)
            {
                if (Reward[i] == null)
                {
                    continue;
                }
                if (Reward[i].Length == 0)
                {
                    continue;
                }
                // The length check guards Substring, which would throw on strings shorter than
                // three characters; entries beginning with "End" produce no item.
                if (Reward[i].Length >= 3)
                {
                    if (Reward[i].Substring(0, 3) == "End")
                    {
                        continue;
                    }
                }
                GameObject go = Instantiate(goMode) as GameObject;
                go.SetActive(true);
                UIGiftItemReward redrag = go.GetComponent<UIGiftItemReward>();
                // Only instances whose Init returns true are moved under the grid and given unit
                // scale.
                if (!redrag.Init(Reward[i]))
                {
                    continue;
                }
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
            }
            // Lays out all added items at once, after the loop.
            grid.Reposition();
        }

        void DestroyChild()
        {
            // Destroy takes effect at the end of the frame, so childCount does not drop during the
            // loop and each index stays valid.
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                Destroy(grid.transform.GetChild(i).gameObject);
            }
        }
    }
}
