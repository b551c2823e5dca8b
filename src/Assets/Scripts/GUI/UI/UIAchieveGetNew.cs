/*
 * Shows a short popup whenever MomoAchieve.hasNewAchieve holds newly earned achievement ids. Start
 * polls CheckNewAchieve every second. Once a player exists and the array is non-empty, polling
 * stops and OnOpen/OnClose are registered with CommontUI, which is then opened. OnOpen builds one
 * row per id, clears the shared array, replays the tweens and schedules Close after two seconds.
 * OnClose hides the root and restarts polling for the next batch.
 */
using UnityEngine;
using LorvaTo.Client;

namespace UI
{
    public class UIAchieveGetNew : MonoBehaviour 
    {
        #region SET_IN_UNITY
        [SerializeField]
        private GameObject root;
        [SerializeField]
        private UIGrid grid;
        [SerializeField]
        private GameObject mode;
        #endregion

        /// <summary>
        /// Reset by each OnOpen, so CommontUI.OnClose runs once per opening even if Close is called
        /// both by the timer and from elsewhere.
        /// </summary>
        private bool oneClose = false;
        private UITweener[] tweeners;

        private void OnClose()
        {
            // Polling was cancelled in CheckNewAchieve, so it is restarted here to catch later
            // achievements.
            InvokeRepeating("CheckNewAchieve", 1.0f, 1.0f);
            root.SetActive(false);
        }

        private void OnOpen()
        {
            root.SetActive(true);
            SetList();
            // Collected on the first open and reused afterwards; ResetToBeginning lets each
            // opening replay from the start.
            if (tweeners == null)
                tweeners = root.GetComponentsInChildren<UITweener>();
            for (int i = 0; i < tweeners.Length; i++)
            {
                tweeners[i].ResetToBeginning();
                tweeners[i].PlayForward();
            }
            oneClose = false;
            // The popup closes by itself after two seconds.
            Invoke("Close", 2.0f);
        }

        public void Close()
        {
            if (oneClose)
                return;
            oneClose = true;
            CommontUI.OnClose();
        }

        #region MONO_FUNCTION
        private void Start()
        {
            InvokeRepeating("CheckNewAchieve", 1.0f, 1.0f);
        }

        private void OnDestroy()
        {
            CancelInvoke();
        }
        #endregion

        #region PUBLIC_FUNCTION
        public void SetList()
        {
            Global.DestroyChild(grid.transform);
            // Expects hasNewAchieve to be non-null; CheckNewAchieve checks this before it queues
            // OnOpen.
            for (int i = 0; i < MomoAchieve.hasNewAchieve.Length; i++)
            {
                GameObject go = Instantiate(mode) as GameObject;
                go.SetActive(true);
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
                UIAchieveGetNewItem item = go.GetComponent<UIAchieveGetNewItem>();
                item.OnSetItem(MomoAchieve.hasNewAchieve[i]);
            }


            grid.Reposition();
            // Clearing the array consumes this batch, so the next poll waits for new ids.
            MomoAchieve.hasNewAchieve = null;
        }
        #endregion

        #region PRIVATE_FUNCTION
        private void CheckNewAchieve()
        {
            if (MomoClient.CurrentPlayer == null)
                return;
            if (MomoAchieve.hasNewAchieve == null || MomoAchieve.hasNewAchieve.Length == 0)
                return;
            // Stops the one-second polling until OnClose starts it again.
            CancelInvoke();
            CommontUI.OnAddOpen(OnOpen);
            CommontUI.OnAddClose(OnClose);
            CommontUI.OnOpen();
        }
        #endregion
    }
}
