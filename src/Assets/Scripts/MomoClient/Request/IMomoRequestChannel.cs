/*
 * Declares the channel that sends MomoRequests. Prepare and Request are coroutines that a
 * MonoBehaviour runs, while DirectRequest is their form without a coroutine. The properties report
 * whether the channel is logged in and prepared.
 */
using System;
using System.Collections;
using UnityEngine;

namespace LorvaTo.Client
{
    /// <summary>
    /// 请求通道的接口：MomoHttpRequestChannel的公开成员。
    /// </summary>
    public interface IMomoRequestChannel
    {
        String CurrentServerId { get; set; }

        bool HasUserRemembered { get; }

        bool IsLoggedIn { get; }

        bool IsPrepared { get; }

        void ResetPreparationProgress();

        IEnumerator Prepare(MonoBehaviour component, MomoRequestResult result);

        void DirectRequest(MomoRequest request, MomoRequestResult result);

        IEnumerator Request(MomoRequest request, MomoRequestResult result);

        MomoUser GetInitialUserData();
    }
}
