/*
 * Plays a level-up celebration. Open registers OnOpen and OnClose with CommontUI and opens; OnOpen
 * plays a sound, shows the root, turns off bcDisable, records the layout of nine animated objects,
 * starts StartAnimation and requests the current user's details from MomoClient. Close goes back
 * through CommontUI, whose OnClose restores the recorded layout, turns bcDisable back on, stops
 * coroutines and hides the root. With UseAutoCheck set, AutoCheckGradeup polls once a second and
 * opens the popup when the same player's level rises.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
    public class UIGradeUp : MonoManager
    {
        public static UIGradeUp Instance;
        /// <summary>
        /// Static, so it is shared by all instances and outlives any one component, while lastlevel
        /// belongs to each instance.
        /// </summary>
        static string lastid;

        /// <summary>
        /// Read in fcOnEnable to decide whether to start polling.
        /// </summary>
        public bool UseAutoCheck = false;
        /// <summary>
        /// Turned off while the popup is open and back on when it closes; a missing collider is
        /// skipped.
        /// </summary>
        public BoxCollider bcDisable;

        public GameObject goRoot;
        public GameObject goBack;
        public GameObject goMan;
        public GameObject goWord;
        public GameObject goTape;
        public GameObject goWing1;
        public GameObject goWing2;
        public GameObject goHalo;
        public GameObject goParticle1;
        public GameObject goParticle2;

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

        trans tBack;
        trans tMan;
        trans tWord;
        trans tTape;
        trans tWing1;
        trans tWing2;
        trans tHalo;
        trans tParticle1;
        trans tParticle2;
        trans tDW;

        public AudioSource PlayerUpgradeAudio;
        bool _isEnd = false;
        /// <summary>
        /// -1 means no level has been sampled yet; in that state AutoCheckGradeup only records the
        /// level.
        /// </summary>
        int lastlevel = -1;
        public void Open()
        {
            CommontUI.OnAddOpen(OnOpen);
            CommontUI.OnAddClose(OnClose);
            CommontUI.OnOpen();
        }

        void OnOpen()
        {
            GlobalAudioPlay.PlayAudio("ui_levelup");
            goRoot.SetActive(true);
            // Unity's bool conversion treats both null and destroyed colliders as false.
            if (bcDisable)
            {
                bcDisable.enabled = false;
            }

            tBack = new trans(goBack.transform);
            tMan = new trans(goMan.transform);
            tWord = new trans(goWord.transform);
            tTape = new trans(goTape.transform);
            tWing1 = new trans(goWing1.transform);
            tWing2 = new trans(goWing2.transform);
            tHalo = new trans(goHalo.transform);
            tParticle1 = new trans(goParticle1.transform);
            tParticle2 = new trans(goParticle2.transform);

            StartCoroutine(StartAnimation());
            // Runs alongside the animation, passing this component and the current player's
            // UserId.
            StartCoroutine(LorvaTo.Client.MomoClient.Instance.GetUserDetails(this, LorvaTo.Client.MomoClient.CurrentPlayer.UserId));
        }

        public void Close()
        {
            CommontUI.OnClose();
        }

        void OnClose()
        {
            tBack.ReSetTransform(goBack.transform);
            tMan.ReSetTransform(goMan.transform);
            tWord.ReSetTransform(goWord.transform);
            tTape.ReSetTransform(goTape.transform);
            tWing1.ReSetTransform(goWing1.transform);
            tWing2.ReSetTransform(goWing2.transform);
            tHalo.ReSetTransform(goHalo.transform);
            tParticle1.ReSetTransform(goParticle1.transform);
            tParticle2.ReSetTransform(goParticle2.transform);

            if (bcDisable)
            {
                bcDisable.enabled = true;
            }

            StopAllCoroutines();
            goRoot.SetActive(false);
        }

        // Use this for initialization
        protected override void fcAwake()
        {
            base.fcAwake();

            Instance = this;
        }

        protected override void fcOnEnable()
        {
            base.fcOnEnable();

            if (UseAutoCheck)
            {
                // First check 5 s after enabling, then every second; CancelInvoke in fcOnDisable
                // stops it, so disabling and re-enabling does not stack repeats.
                InvokeRepeating("AutoCheckGradeup", 5.0f, 1.0f);
            }
        }

        protected override void fcOnDisable()
        {
            StopAllCoroutines();
            CancelInvoke();
            base.fcOnDisable();
        }

        protected override void fcOnDestroy()
        {
            Instance = null;
            base.fcOnDestroy();
        }

        /// <summary>
        /// Example: the first call with no lastid records id and level 4 and returns; a later call
        /// with the same id and level 5 opens the popup and stores 5. A different id only resets
        /// the stored values, and a lower level is stored without opening anything.
        /// </summary>
        void AutoCheckGradeup()
        {
            if (LorvaTo.Client.MomoClient.CurrentPlayer == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(lastid))
            {
                lastid = LorvaTo.Client.MomoClient.CurrentPlayer.Id;
                lastlevel = LorvaTo.Client.MomoClient.CurrentPlayer.Level;
                return;
            }
            if (lastid != LorvaTo.Client.MomoClient.CurrentPlayer.Id)
            {
                lastid = LorvaTo.Client.MomoClient.CurrentPlayer.Id;
                lastlevel = LorvaTo.Client.MomoClient.CurrentPlayer.Level;
                return;
            }

            if (lastlevel < 0)
            {
                lastlevel = LorvaTo.Client.MomoClient.CurrentPlayer.Level;
                return;
            }

            if (LorvaTo.Client.MomoClient.CurrentPlayer.Level > lastlevel)
            {
                Open();
            }
            lastlevel = LorvaTo.Client.MomoClient.CurrentPlayer.Level;
        }

        /// <summary>
        /// Stages run in order with waits: background slides to the origin, then figure, tape and
        /// word each scale up to one (0.2 s each), then the whole popup shakes while both particle
        /// objects appear (0.3 s), then the wings rotate (0.5 s); about 1.6 s in total.
        /// </summary>
        IEnumerator StartAnimation()
        {
            PlayerUpgradeAudio.Play();
            float time = 0.2f;
            goHalo.SetActive(true);
            goBack.SetActive(true);
            iTween.MoveTo(goBack, iTween.Hash("position", Vector3.zero, "time", time, "EaseType", iTween.EaseType.linear, "islocal", true));
            yield return new WaitForSeconds(time);

            time = 0.2f;
            goMan.SetActive(true);
            iTween.ScaleTo(goMan, iTween.Hash("scale", Vector3.one, "time", time, "EaseType", iTween.EaseType.easeOutQuart, "islocal", true));
            yield return new WaitForSeconds(time);

            goTape.SetActive(true);
            iTween.ScaleTo(goTape, iTween.Hash("scale", Vector3.one, "time", time, "EaseType", iTween.EaseType.easeOutQuart, "islocal", true));
            yield return new WaitForSeconds(time);

            goWord.SetActive(true);
            iTween.ScaleTo(goWord, iTween.Hash("scale", Vector3.one, "time", time, "EaseType", iTween.EaseType.easeOutQuart, "islocal", true));
            yield return new WaitForSeconds(time);

            time = 0.3f;
            // Shakes this component's own game object, so every child moves with it.
            iTween.ShakeRotation(gameObject, iTween.Hash("amount", new Vector3(0.0f, 0.0f, 20.0f), "time", time, "islocal", true));
            goParticle1.SetActive(true);
            goParticle2.SetActive(true);
            yield return new WaitForSeconds(time);

            time = 0.5f;
            goWing1.SetActive(true);
            goWing2.SetActive(true);
            iTween.RotateTo(goWing1, iTween.Hash("rotation", new Vector3(0.0f, 0.0f, 50.0f), "time", time, "EaseType", iTween.EaseType.linear, "islocal", true));
            // Wing2 has -180 on y so that it turns as a mirror image of wing1.
            iTween.RotateTo(goWing2, iTween.Hash("rotation", new Vector3(0.0f, -180.0f, 50.0f), "time", time, "EaseType", iTween.EaseType.linear, "islocal", true));
            yield return new WaitForSeconds(time);

            _isEnd = true;
        }
    }
}
