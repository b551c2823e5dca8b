/*
 * Keeps a static queue of one-shot response callbacks for each client message: callbacks
 * registered for the same message are chained in order, and each delivered result invokes only the
 * oldest pending one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Client
{
    /// <summary>
    /// 网络通讯数据的基类。
    /// </summary>
    public class MomoData
    {
        /// <summary>
        /// 
        ///     网络请求回调
        ///
        /// </summary>
        private static Dictionary<MomoClientMessages, MomoClientCallBack> clientCallback =
            new Dictionary<MomoClientMessages, MomoClientCallBack>();


        protected static void AddOneClientCallback(MomoClientMessages _key, MomoClientCallBack _cb)
        {
            if (clientCallback.ContainsKey(_key))
            {
                // Combining appends, so queued callbacks run in registration order, one per
                // result.
                clientCallback[_key] += _cb;
            }
            else
            {
                clientCallback.Add(_key, _cb);
            }
        }

        protected static void ExtCallback(MomoClientMessages _key, MomoRequestResult _result)
        {
            if (!clientCallback.ContainsKey(_key))
            {
                return;
            }
            // Removing the final callback leaves the key mapped to null rather than deleted.
            if (clientCallback[_key] == null)
            {
                return;
            }
            MomoClientCallBack cb = (MomoClientCallBack)clientCallback[_key].GetInvocationList()[0];
            // Unhooked before the call, so it fires once even if it registers again.
            clientCallback[_key] = (MomoClientCallBack)System.Delegate.Remove(clientCallback[_key], cb);
            cb(_result);
        }
    }
}
