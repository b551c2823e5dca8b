/*
 * Static entry points store a target scene, a fallback scene and a speed in static fields, then
 * switch to the "Loading" scene. Because the fields are static, the LoadingVC created in that
 * scene can still read them. On start the view picks a background, releases unused assets and
 * begins a timer. Update advances the timer by deltaTime times Speed until it reaches 1.5 and then
 * loads the target scene. A Photon disconnect clears isNet, which ends the timer early and shows a
 * dialog that leads to the fallback scene instead. While isExternal is set, the switch is held
 * back every frame until fcSetExternal(false) clears it. Meanwhile a label cycles trailing dots
 * and a row of children scrolls left.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LorvaTo.Ragerun;
using LorvaTo.Client;
using LorvaTo.Server.Configs;

namespace UI
{
	public class LoadingVC : MonoManager
    {
		public float RollSpeed = 1f;
		public List<Transform> ListRollChild = new List<Transform>();
        public Transform leftPoint;
        private bool SetActive = false;

        public static bool Stop = false;

        private static int Speed = 2;
        private static string NextScene = string.Empty;
        private static string ErrorReturn = string.Empty;
        private static bool isExternal;
		private int point = 0;
		/// <summary>
		/// Six suffixes, from none up to five dots. RepeatInLoad steps through them and wraps from
		/// index 6 back to 0.
		/// </summary>
		private readonly string[] POINT = new string[] { string.Empty, ".", "..", "...", "....", "....."};

        /// <summary>
        /// Returns without loading when _errorreturn is empty, so every load that starts has a
        /// scene to fall back to on failure.
        /// </summary>
        public static void fcLoadLoadingPhoton(string _name, string _errorreturn, bool _isexternal)
        {
            if (string.IsNullOrEmpty(_errorreturn))
            {
                DialogWindow.ShowLogError("Must have 'errorreturn' to return back when error!");
                return;
            }
            NextScene = _name;
            isExternal = _isexternal;
            ErrorReturn = _errorreturn;
            // Speed is static and would otherwise keep a value from an earlier fcSetSpeed call. A
            // call to fcSetSpeed made after this one still applies to the coming load.
            Speed = 2;

            // Photon stops dispatching incoming messages while the "Loading" level loads
            // asynchronously.
            PhotonNetwork.isMessageQueueDispatching = false;
            PhotonNetwork.LoadLevelAsync("Loading", true);
        }

        public static void fcLoadLoading(string _name, string _errorreturn, bool _isexternal)
        {
            if (string.IsNullOrEmpty(_errorreturn))
            {
                DialogWindow.ShowLogError("Must have 'errorreturn' to return back when error!");
                return;
            }
            NextScene = _name;
            isExternal = _isexternal;
            ErrorReturn = _errorreturn;
            Speed = 2;

            // Unlike fcLoadLoadingPhoton, this leaves Photon message dispatching untouched.
            Application.LoadLevelAsync("Loading");
        }

        public static void fcSetExternal(bool _external)
        {
            isExternal = _external;
        }

        /// <summary>
        /// Values below 1 are ignored. With Speed 2 the 1.5 timer fills after 0.75 s of real time;
        /// with Speed 3 it fills after 0.5 s.
        /// </summary>
        public static void fcSetSpeed(int _speed)
        {
            if (_speed < 1)
            {
                return;
            }

            Speed = _speed;
        }

        private const float LOAD_TIME = 1.5f;
        private bool isStart = false;
        private float currentTime = 0;
        private bool isNet = false;
        public UISprite[] textures;
        public UILabel Tip;
        public UILabel InLoad;
        public UILabel mapName;


        /// <summary>
        /// isNet starts true here and is cleared only by OnDisconnectedFromPhoton. The dot
        /// animation begins after 0.1 s and repeats every 0.2 s.
        /// </summary>
        protected override void fcStart()
        {
            base.fcStart();
            UINetworkHelper.RegisterNetworkCallbacks(gameObject);
            isNet = true;

            Tip.text = GUIMessages.AutoOnEnterTips;
            mapName.text = Global.CurrentMapName;

            if(Global.CurrentMap.Equals(ConfigSystem.NewbieMap)) {
                mapName.text = ConfigSystem.NewbieMapName;
            }

            // Random.Range with int arguments excludes the upper bound, so exactly one sprite from
            // index 0 to Length-1 is shown.
            textures[UnityEngine.Random.Range(0, textures.Length)].gameObject.SetActive(true);

            fcLoadResources();

            InvokeRepeating("RepeatInLoad", 0.1f, 0.2f);
        }

        protected override void fcOnDisable()
        {
            // Stops the repeating RepeatInLoad so the dots do not keep updating while the view is
            // disabled.
            CancelInvoke();
            base.fcOnDisable();
        }

        protected override void fcOnDestroy()
        {
            UINetworkHelper.RemoveNetworkCallbacks(gameObject);
            base.fcOnDestroy();
        }

        private void RepeatInLoad()
		{
			if (point >= POINT.Length)
			{
				point = 0;
			}

			InLoad.text = "资源加载中" + POINT[point];
			point++;
		}

        /// <summary>
        /// Setting isStart lets Update begin advancing the timer. The timer is zeroed and a
        /// collection plus UnloadUnusedAssets free memory before the next scene loads.
        /// </summary>
        private void fcLoadResources()
        {
            isStart = true;
			currentTime = 0;

			System.GC.Collect();
			Resources.UnloadUnusedAssets();
		}


        /// <summary>
        /// Runs every frame once isStart is set. While connected, the timer grows by
        /// deltaTime*Speed. When it reaches LOAD_TIME, or as soon as isNet is false, fcLoadNext is
        /// called each frame until that call clears isStart.
        /// </summary>
        private void fcStartAlphe()
        {
            if (!isStart)
                return;
            if (isNet && currentTime < LOAD_TIME)
            {
				currentTime += Time.deltaTime * Speed;
            }
            else {
                fcLoadNext();
            }
        }

        private void fcLoadNext()
        {
            // Each of these returns leaves isStart true, so the attempt repeats next frame. This
            // is how an isExternal hold waits.
            if (string.IsNullOrEmpty(NextScene) || isExternal || Application.isLoadingLevel)
                return;
            // Cleared before loading so the scene switch or dialog happens only once per loading
            // screen.
            isStart = false;
            
            try
            {
            if (isNet)
                {
                    // If loading throws, the catch below logs the error and loads ErrorReturn
                    // instead.
                    Application.LoadLevel(NextScene);
                }
                else
                {
                    DialogWindow.Instance.ShowDialog(DialogWindow.DialogType.DIALOG_WINDOW_OK_ONLY, GUIMessages.NetworkHaveNotForGame, OnNoNet);
                }
            }
            catch
            {
                DialogWindow.ShowLogError("Can't load scene!");
                Application.LoadLevel(ErrorReturn);
            }
        }

        /// <summary>
        /// Clearing isNet makes fcStartAlphe call fcLoadNext at once, which then shows the
        /// no-network dialog rather than loading NextScene.
        /// </summary>
        private void OnDisconnectedFromPhoton()
        {
            isNet = false;
        }

        /// <summary>
        /// The dialog's only button sends the player to the fallback scene recorded by
        /// fcLoadLoading or fcLoadLoadingPhoton.
        /// </summary>
        private void OnNoNet(DialogWindow.ButtonType _b)
        {
            Application.LoadLevel(ErrorReturn);
        }

	    // Update is called once per frame
	    void Update ()
	    {
            fcStartAlphe();

			//Roll
            for (int i = 0; i < ListRollChild.Count; i++)
            {
                // Each child moves left by RollSpeed local units per frame. No deltaTime is
                // applied here.
                ListRollChild[i].localPosition -= new Vector3(RollSpeed, 0f, 0f);
            }

            // When the first child passes leftPoint, it is placed 60 units right of the last child
            // and moved to the end of the list. This keeps the list ordered left to right. It
            // needs at least one child.
            Vector3 left = ListRollChild[0].localPosition;
            if (left.x < leftPoint.localPosition.x)
            {
                ListRollChild[0].localPosition = ListRollChild[ListRollChild.Count - 1].localPosition + new Vector3(60f, 0f, 0f);
                ListRollChild.Add(ListRollChild[0]);
                ListRollChild.RemoveAt(0);
            }
		}
    }
}
