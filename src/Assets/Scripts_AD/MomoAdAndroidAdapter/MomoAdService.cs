/*
 * Defines the names of ad statistics requests, a queued service that passes them to a channel, and
 * a channel that turns each request into a URL and stores it. The channel maps each of the four
 * request names to its own formatter. HandleRequest looks up the formatter by request name, adds
 * the formatted URL to RecordedUrls and marks the result successful. It returns false for names it
 * does not know. The service also reports whether this is the first startup, using a PlayerPrefs
 * flag.
 */
using System.Collections.Generic;

using UnityEngine;

namespace LorvaTo.Client.Ad
{
    /// <summary>
    /// 广告统计请求的名字。
    /// </summary>
    public static class MomoAdRequestNames
    {
        public const string Activation = "activation";
        public const string Register = "register";
        public const string CreateRole = "create_role";
        public const string ReachLevel = "level";
    }

    /// <summary>
    /// 广告统计服务：把统计请求排队交给广告通道。
    /// </summary>
    public class MomoAdService : MomoQueuedService
    {
        private const string FirstStartupKey = "MomoAd.Started";

        public MomoAdService(MomoServiceContext context, IMomoRequestChannel channel) : base(context, channel)
        {
        }

        /// <summary>
        /// 是否第一次启动；读取后即记下已启动。
        /// </summary>
        public bool IsFirstStartup
        {
            get
            {
                // A missing key reads as 0, so only the first read on a device returns true. That
                // read sets the key to 1, which makes every later read return false, so read the
                // property once and keep the value.
                bool first = PlayerPrefs.GetInt(FirstStartupKey, 0) == 0;
                if (first)
                {
                    PlayerPrefs.SetInt(FirstStartupKey, 1);
                    // Saving at once writes the flag to disk now, instead of leaving it until
                    // Unity next saves prefs.
                    PlayerPrefs.Save();
                }
                return first;
            }
        }
    }

    /// <summary>
    /// 广告统计通道。广告统计是外部服务：请求在这里被格式化并记录下来，不发送出去。
    /// </summary>
    public class MomoAdChannel : MomoHttpRequestChannel
    {
        private readonly Dictionary<string, IMomoHttpRequestFormatter> formatters = new Dictionary<string, IMomoHttpRequestFormatter>();

        public MomoAdChannel(MomoClientSettings settings, MomoClient client) : base(settings, client)
        {
            // All four names use the same formatter type, with one instance per key. Adding the
            // same name twice would make Dictionary.Add throw.
            formatters.Add(MomoAdRequestNames.Activation, new ZcAdLevelRequestFormatter(this));
            formatters.Add(MomoAdRequestNames.Register, new ZcAdLevelRequestFormatter(this));
            formatters.Add(MomoAdRequestNames.CreateRole, new ZcAdLevelRequestFormatter(this));
            formatters.Add(MomoAdRequestNames.ReachLevel, new ZcAdLevelRequestFormatter(this));
            RecordedUrls = new List<string>();
        }

        /// <summary>
        /// 已记录的统计请求地址。
        /// </summary>
        public List<string> RecordedUrls { get; private set; }

        public override MomoUser GetInitialUserData()
        {
            return null;
        }

        protected override IMomoHttpRequestFormatter GetFormatter(MomoRequest request)
        {
            IMomoHttpRequestFormatter formatter;
            // An unknown request name gives null, which HandleRequest turns into a false return.
            return formatters.TryGetValue(request.RequestName, out formatter) ? formatter : null;
        }

        protected override bool HandleRequest(MomoRequest request, MomoRequestResult result)
        {
            IMomoHttpRequestFormatter formatter = GetFormatter(request);
            if (formatter == null)
            {
                return false;
            }
            // The URL is stored, not sent, and the result counts as successful with no server
            // reply.
            RecordedUrls.Add(formatter.FormatURL(request));
            result.ServerResponse = MomoServerResponseType.Successful;
            return true;
        }
    }

    /// <summary>
    /// 广告统计请求格式化器的基类。
    /// </summary>
    internal abstract class ZcAdRequestFormatter : MomoHttpRequestFormatter
    {
        /// <summary>
        /// The action is appended to a "{0}/" pattern; for example, the action "level" gives
        /// "{0}/level".
        /// </summary>
        protected ZcAdRequestFormatter(MomoHttpRequestType requestType, string action, MomoAdChannel channel)
            : base(requestType, "{0}/" + action, channel)
        {
        }

        /// <summary>
        /// Returns nine parameters in a fixed order, with the signature last.
        /// </summary>
        protected KeyValuePair<string, string>[] GetStandardValuePairs()
        {
            return new KeyValuePair<string, string>[]
            {
                BuildClientIdValuePair(),
                BuildMacValuePair(),
                BuildAndroidIdValuePair(),
                BuildIdfaValuePair(),
                BuildDeviceNameValuePair(),
                BuildOSNameValuePair(),
                BuildOSVersionValuePair(),
                BuildPlatformValuePair(),
                BuildSignatureValuePair()
            };
        }

        /// <summary>
        /// Whatever the response holds, the result is set to successful and the reply is not read.
        /// </summary>
        public override void SetResult(object responseObject, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;
        }

        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
