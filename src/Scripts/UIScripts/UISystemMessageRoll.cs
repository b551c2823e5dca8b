/*
 * Scrolls one chat or system message across the screen, starting from a given point. When its end
 * anchor passes a given end point, it hides itself and calls back. StartRoll sets the text and
 * badges and shows the roll. Update then moves it every frame while rolling is on.
 */
using LorvaTo.Client.Chat;
using LorvaTo.Server.Configs;
using UnityEngine;

namespace UI
{
    public class UISystemMessageRoll : MonoBehaviour
    {
        [SerializeField]
        private GameObject vip;
        [SerializeField]
        private GameObject official;
        public UILabel text;
        public UIAnchor end;
        Vector3 startPoint;
        Vector3 endPoint;
        UICallBack callback;
        bool isRolling = false;
        /// <summary>
        /// Starts negative as a not-loaded marker; Awake replaces it with the configured speed, and
        /// once that value is non-negative later instances keep it.
        /// </summary>
        static int RollSystemAndHornMessageSpeed = -30;

        public bool canMoveNext
        {
            get
            {
                // True once the label's end anchor has moved left of the start point's x.
                return end.transform.position.x < startPoint.x;
            }
        }
        public void StartRoll(UICallBack _cb, MomoChatMessage _mess, Vector3 _start, Vector3 _end)
        {
            callback = _cb;
            startPoint = _start;
            endPoint = _end;
            isRolling = true;
            transform.position = _start;
            transform.localScale = Vector3.one;
            gameObject.SetActive(true);
            // Official messages show the official badge; the VIP badge appears only for
            // non-official senders whose VIP grade is above zero.
            official.SetActive(_mess.IsTorrovel);
            vip.SetActive(!_mess.IsTorrovel && _mess.VIPGrade > 0);
            string torrovelColor = "[ff8400]";
            if (_mess.Type == MomoChatMessageType.System)
                torrovelColor = "[ff0000]";
            // NGUI colour markup: a non-system message from A saying hi becomes [ff8400]A: hi[-],
            // where [-] ends the colour.
            text.text = string.Format("{0}{1}: {2}[-]", torrovelColor, _mess.FromName, _mess.Content);
            end.Working();
        }

        private void Awake()
        {
            if(RollSystemAndHornMessageSpeed < 0)
                RollSystemAndHornMessageSpeed = ConfigSystem.RollSystemAndHornMessageSpeed;
        }

        private void Update()
        {
            if (!isRolling) return;
            // A positive speed moves the label left in local space; at speed 60 and 0.02 s per
            // frame it shifts 1.2 units.
            transform.localPosition -= Vector3.right * RollSystemAndHornMessageSpeed * Time.deltaTime;
            // On arrival the callback is invoked with null, then rolling stops and the object is
            // hidden.
            if (end.transform.position.x < endPoint.x)
            {
                if (callback != null)
                    callback(null);
                isRolling = false;
                gameObject.SetActive(false);
            }
        }
    }

}
