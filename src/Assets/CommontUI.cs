/*
 * Keeps UI open and close callbacks in static FIFO queues so screens are shown and dismissed in
 * order. OnClose runs the oldest close callback and then calls OnOpen. The static constructor
 * creates both queues and a GameObject carrying this component, and destroying that component
 * empties both queues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class CommontUI : MonoManager
    {
        //CommontUIから、順番にゲームの開いているもの全てのUIを閉じる場合があるので
        //CommontUIのキューに溜めておき。順番を管理する
        private static Queue<UIVoidCallBack> openQueue;
        private static Queue<UIVoidCallBack> closeQueue;
        public CommontUI()
        {

        }

        static CommontUI()
        {
            openQueue = new Queue<UIVoidCallBack>();
            closeQueue = new Queue<UIVoidCallBack>();

            GameObject obj = new GameObject();
            obj.AddComponent<CommontUI>();
        }


        public static void OnAddOpen(UIVoidCallBack _cb)
        {
            openQueue.Enqueue(_cb);
        }

        public static void OnAddClose(UIVoidCallBack _cb)
        {
            closeQueue.Enqueue(_cb);
        }

        public static void OnOpen()
        {
            if (openQueue.Count <= 0) return;
            // Example: with two opens and three closes queued, nothing opens until a close has
            // been consumed.
            if (closeQueue.Count > openQueue.Count) return;
            UIVoidCallBack action = openQueue.Dequeue();
            if (action != null)
            {
                action();
            }
        }

        public static void OnClose()
        {
            if (closeQueue.Count <= 0) return;
            UIVoidCallBack action = closeQueue.Dequeue();
            if (action != null)
            {
                action();
            }
            OnOpen();
        }


        protected override void fcOnDestroy()
        {
            openQueue = new Queue<UIVoidCallBack>();
            closeQueue = new Queue<UIVoidCallBack>();
            base.fcOnDestroy();
        }
    }
}
