/*
 * Watches the current player for a change of VIP grade and shows a popup for it. Polling starts
 * five seconds after Start and repeats every two seconds. A changed grade stops polling and opens
 * the popup through CommontUI, and closing the popup restarts polling.
 */
using UnityEngine;
using LorvaTo.Client;

namespace UI
{
    public class UIGetNewVIP : MonoBehaviour
    {
        [SerializeField]
        GameObject root;
        [SerializeField]
        UITweener tweener;
        [SerializeField]
        UISprite number;

        int currentVIP = -1;
        string currentID = string.Empty;
        public void Close()
        {
            CommontUI.OnClose();
        }

        void Start()
        {
            StartAutoCheck();
        }

        void StartAutoCheck()
        {
            InvokeRepeating("CheckNewVIP", 5, 2);
        }

        void CheckNewVIP()
        {
            if (MomoClient.CurrentPlayer == null)
            {
                return;
            }

            // The first poll, or a poll after the player id changes, only records the grade and
            // id, so switching players never opens the popup.
            if (currentVIP < 0 || !MomoClient.CurrentPlayer.Id.Equals(currentID))
            {
                currentVIP = MomoClient.CurrentPlayer.vipGrade;
                currentID = MomoClient.CurrentPlayer.Id;
                return;
            }

            if (MomoClient.CurrentPlayer.vipGrade == currentVIP)
            {
                return;
            }
            currentVIP = MomoClient.CurrentPlayer.vipGrade;

            CancelInvoke();

            CommontUI.OnAddOpen(OnOpen);
            CommontUI.OnAddClose(OnClose);
            CommontUI.OnOpen();
        }


        void OnOpen()
        {
            root.SetActive(true);
            tweener.ResetToBeginning();
            tweener.PlayForward();
            number.spriteName = "Atlas004_11" + currentVIP;
        }

        void OnClose()
        {
            StartAutoCheck();
            root.SetActive(false);
        }
    }
}
