/*
 * Represents one mail as a data object, and its static methods start mail requests on the shared
 * network component. Each static call launches a MomoClient coroutine. For collecting attachments
 * and for deletion, the caller's callback is first registered in the MomoData table, and the
 * matching End handler fires it once. Instance members convert the server's string fields (status,
 * category, timestamp and attachment list) into typed values.
 */
using System;
using UnityEngine;

namespace LorvaTo.Client
{
    /// <summary>
    /// 邮件类。
    /// </summary>
    public class MomoMail : MomoData
    {
        /// <summary>
        /// Every static request borrows this component only to host its coroutine.
        /// </summary>
        private static NetWorkTransceiver netWork
        {
            get
            {
                return NetWorkTransceiver.netWork;
            }
        }

        /// <summary>
        /// 邮件类别
        /// </summary>
        public enum eMailType
        {
            Unkonw = 0,
            System = 1,   //系统邮件
            Friend = 2,   //好友邮件

        }

        /// <summary>
        /// GetGMMailType indexes into this array, so the order matters because callers pass
        /// positions.
        /// </summary>
        private static string[] gmMailType = new string[4] { "gm_advice", "gm_bug", "gm_complain", "gm_consult" };

        /// <summary>
        /// 通过序号，获取邮件类型字符串
        /// </summary>
        /// <param name="_type"> gmMailType的序号 </param>
        public static string GetGMMailType(int _type)
        {
            // Out-of-range input is clamped rather than rejected: -1 yields the first entry and 9
            // yields the last.
            return gmMailType[Mathf.Clamp(_type, 0, gmMailType.Length - 1)];
        }

        /// <summary>
        /// 获取邮件列表。
        /// </summary>
        /// <param name="_cb">响应回调</param>
        public static void OnGetMailList(MomoClientCallBack _cb)
        {
            // 目前回掉没什么用 因为玩家的信息是统一维护的
            netWork.StartCoroutine(MomoClient.Instance.GetMailList(netWork, _cb));
        }

        /// <summary>
        /// 阅读邮件。
        /// </summary>
        /// <param name="_id">邮件id</param>
        public static void OnReadMail(int _id)
        {
            // No callback is registered for this request.
            netWork.StartCoroutine(MomoClient.Instance.ReadMail(netWork, _id));
        }

        /// <summary>
        /// 领取邮件附件,使用完后需要stoplocalrequest
        /// </summary>
        /// <param name="_id">邮件id</param>
        /// <param name="_cb">响应回调</param>
        public static void OnGetMailAttachments(int _id, MomoClientCallBack _cb)
        {
            // Registered before the coroutine starts, because the coroutine may finish and call
            // OnGetMailAttachmentsEnd, and that handler runs nothing if the entry is missing.
            MomoData.AddOneClientCallback(MomoClientMessages.OnMomoGetMailAttachments, _cb);
            netWork.StartCoroutine(MomoClient.Instance.GetMailAttachments(netWork, _id, OnGetMailAttachmentsEnd));
        }

        private static void OnGetMailAttachmentsEnd(MomoRequestResult result)
        {
            MomoData.ExtCallback(MomoClientMessages.OnMomoGetMailAttachments, result);
        }

        public static void OnGetMailAttachmentsAll(MomoClientCallBack _cb)
        {
            MomoData.AddOneClientCallback(MomoClientMessages.OnMomoGetMailAttachmentsAll, _cb);
            netWork.StartCoroutine(MomoClient.Instance.GetMailAttachmentsAll(netWork, OnGetMailAttachmentsAllEnd));
        }

        private static void OnGetMailAttachmentsAllEnd(MomoRequestResult result)
        {
            if (result.IsSuccessful == true)
            {
                // Local attachment state is cleared only after the server reports success, so a
                // failed request leaves the client's mails untouched by this handler.
                MomoClient.CurrentPlayer.CleanAllMailsAttachments();
            }
            MomoData.ExtCallback(MomoClientMessages.OnMomoGetMailAttachmentsAll, result);
        }

        public static void OnDeleteMail(String _id, MomoClientCallBack _cb)
        {
            MomoData.AddOneClientCallback(MomoClientMessages.OnMomoDeleteMail, _cb);
            netWork.StartCoroutine(MomoClient.Instance.DeleteMail(netWork, _id, OnDeleteMailEnd));
        }

        public static void OnDeleteMail(int _id, MomoClientCallBack _cb)
        {
            // Forwards to the string overload, so both overloads share one callback entry under
            // OnMomoDeleteMail.
            OnDeleteMail(_id.ToString(), _cb);
        }

        private static void OnDeleteMailEnd(MomoRequestResult result)
        {
            MomoData.ExtCallback(MomoClientMessages.OnMomoDeleteMail, result);
        }

        /// <summary>
        /// 邮件id。
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 邮件状态。
        /// </summary>
        /// <value>邮件状态。</value>
        public string status { private get; set; }

        /// <summary>
        /// 发件邮件角色名。
        /// </summary>
        /// <value>发件邮件角色名。</value>
        public string sendRoleName { get; set; }

        /// <summary>
        /// 发件逻辑服ID。
        /// </summary>
        /// <value>发件逻辑服ID。</value>
        public string sendServerID { get; set; }

        /// <summary>
        /// 邮件内容。
        /// </summary>
        /// <value>邮件内容。</value>
        public string content { get; set; }

        /// <summary>
        /// 邮件标题。
        /// </summary>
        /// <value>邮件标题。</value>
        public string title { get; set; }

        /// <summary>
        /// 邮件类型
        /// </summary>
        /// <value> 类型字符串 </value>
        public string cate { get; set; }

        /// <summary>
        /// 邮件创建的时间戳。
        /// </summary>
        /// <value>时间戳。</value>
        public string createdAt { get; set; }

        /// <summary>
        /// 邮件带的附件内容。
        /// </summary>
        public string attachments { get; set; }

        /// <summary>
        /// 邮件是否已读。
        /// </summary>
        public bool isReaded
        {
            get
            {
                // A Status of 1 means read, and any other number means unread.
                return Status == 1 ? true : false;
            }
        }

        /// <summary>
        /// 邮件状态，已读/未读。
        /// </summary>
        public int Status
        {
            get
            {
                // Parses the raw string on every read. A null or non-numeric status throws, so
                // isReaded throws too.
                return Int32.Parse(status);
            }
        }

        /// <summary>
        /// 邮件的类型。
        /// </summary>
        public eMailType Cate
        {
            get
            {
                // Only "system" is recognized, and any other text, including null, falls through
                // to Unkonw.
                switch (cate)
                {
                    case "system":
                        return eMailType.System;
                }
                return eMailType.Unkonw;
            }
        }

        /// <summary>
        /// 获取邮件创建时间。
        /// </summary>
        /// <returns>邮件创建时间。</returns>
        public DateTime fcGetCreatTime()
        {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending seven zeros multiplies the seconds timestamp by 10^7, which turns it into
            // 100-nanosecond ticks for TimeSpan. For example, "60" becomes 600000000 ticks, one
            // minute after the local-time epoch computed above.
            long lTime = long.Parse(createdAt + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return startTime.Add(toNow);
        }

        /// <summary>
        /// 是否没有附件。
        /// </summary>
        public bool NoReward()
        {
            return string.IsNullOrEmpty(attachments);
        }

        /// <summary>
        /// 获取附件列表
        /// </summary>
        /// <returns>附件列表，以“;”间隔。</returns>
        public string[] GetAttachMents()
        {
            if (string.IsNullOrEmpty(attachments))
            {
                return null;
            }
            // Splits on ';' with no trimming. Empty or null attachments give null rather than an
            // empty array, so callers must check for null.
            return attachments.Split(';');
        }
    }
}
