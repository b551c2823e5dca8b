/*
 * Base for classes that turn a MomoRequest into an HTTP request and decode its answer. Subclasses
 * supply the URL pattern, the request type and the key/value pairs. FormatURL combines the server
 * address with a query string for GET, while BuildWWWForm fills a form for other request types. A
 * pair keyed "sign" is a placeholder: its value is ignored and replaced by a signature computed
 * over the pairs with the channel's key. Helper builders produce common device and client pairs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

namespace LorvaTo.Client
{
    /// <summary>
    /// Http请求格式化器的基类。
    /// </summary>
    /// <remarks>通过Http请求构建的请求格式化器均应继承此类。</remarks>
    public abstract class MomoHttpRequestFormatter : IMomoHttpRequestFormatter
    {
        // url参数相关常量。
        protected static readonly String UrlParameterEquals = "=";
        /// <summary>
        /// Expands to "{0}={1}", one key=value pair.
        /// </summary>
        protected static readonly String UrlParamterFormat = "{0}" + UrlParameterEquals + "{1}";
        protected static readonly String UrlParameterSeparator = "&";
        protected static readonly String UrlParameterSign = "sign";

        // http请求格式化地址；需要提供replacement占位符。
        protected String URLFormat;

        /// <summary>
        /// 获取请求方式。
        /// </summary>
        /// <value>请求方式。</value>
        /// <remarks>三种方式：get、post和put。</remarks>
        public MomoHttpRequestType RequestType { get; private set; }

        /// <summary>
        /// 获取一个值，该值指示了客户端响应中的http错误代码将被解析为具体的错误类型。
        /// </summary>
        /// <value>如果客户端响应中的http错误代码被解析为具体的错误类型，则为true；否则为false。</value>
        /// <remarks>
        /// 当http请求被终止或超时时，Unity会把该请求的http状态码设置为12029，若想对该种情况进行具体处理，子类请覆盖此属性并设置为true。
        /// </remarks>
        public bool NeedParseHttpError { get; private set; }

        /// <summary>
        /// 获取数据请求通道。
        /// </summary>
        /// <value>数据请求通道。</value>
        protected MomoHttpRequestChannel Channel { get; private set; }
        /// <summary>
        /// Reads through the channel each time, so the formatter always uses the channel's client.
        /// </summary>
        protected MomoClient Client
        {
            get
            {
                return Channel.Client;
            }
        }


        /// <summary>
        /// Defaults needParseHttpError to false.
        /// </summary>
        protected MomoHttpRequestFormatter(MomoHttpRequestType requestType, String urlFormat,
            MomoHttpRequestChannel channel)
            : this(requestType, urlFormat, channel, false)
        {
        }

        protected MomoHttpRequestFormatter(MomoHttpRequestType requestType, String urlFormat, MomoHttpRequestChannel channel,
            Boolean needParseHttpError)
        {
            // NeedParseHttpError has a private setter, so this constructor argument is the only
            // place it is set.
            RequestType = requestType;
            URLFormat = urlFormat;
            Channel = channel;
            NeedParseHttpError = needParseHttpError;
        }

        /// <summary>
        /// 格式化请求地址
        /// </summary>
        /// <param name="request">请求方法。</param>
        /// <returns>请求地址。</returns>
        public virtual String FormatURL(MomoRequest request)
        {
            // Example: URLFormat "{0}/login" with address "S" and the pair client_id=a gives
            // "S/login?client_id=a". When BuildUrlParameter returns null or empty, the bare URL is
            // used.
            String url = BuildUrl(request);
            String param = BuildUrlParameter(request);
            return String.IsNullOrEmpty(param) ? url : String.Format("{0}{1}{2}", url, "?", param);
        }

        /// <summary>
        /// 建立form数据
        /// </summary>
        /// <param name="request">请求方法。</param>
        /// <param name="requestObject">http请求可选对象。</param>
        public virtual void BuildWWWForm(MomoRequest request, object requestObject)
        {
            // Only a WWWForm is accepted, and any other object throws InvalidOperationException. A
            // GET formatter throws NotSupportedException here because its data travels in the
            // query string.
            if (requestObject is WWWForm)
            {
                WWWForm form = requestObject as WWWForm;
                if (RequestType == MomoHttpRequestType.Get)
                {
                    throw new NotSupportedException();
                }

                KeyValuePair<String, String>[] pairs = GetKeyValuePairs(request);
                // Records whether a sign pair appeared, so the signature field can be added after
                // all the others.
                Boolean signForStyle = false;
                foreach (KeyValuePair<String, String> pair in pairs)
                {
                    if (UrlParameterSign.Equals(pair.Key))
                    {
                        signForStyle = true;
                    }
                    else
                    {
                        // Every non-sign pair becomes a form field, in the order the subclass
                        // lists them.
                        form.AddField(pair.Key, pair.Value);
                    }
                }
                if (signForStyle)
                {
                    // The signature is added last and only when the subclass listed a sign pair.
                    // It is computed from the full pair array, including the placeholder.
                    form.AddField(UrlParameterSign, SignUrlParameters(pairs, (String)Channel.Settings.Key));
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 签名带参数的url
        /// </summary>
        /// <param name="parameters">url带的参数</param>
        /// <param name="key">验证签名的key值</param>
        /// <returns>一个签名</returns>
        public virtual String SignUrlParameters(KeyValuePair<String, String>[] parameters, String key)
        {
            // Delegates to MomoUtility's MD5 routine, passing the sign key name and the '='
            // separator along with the pairs and the key.
            return MomoUtility.SignUrlParameters_MD5(parameters, key, UrlParameterSign, UrlParameterEquals);
        }

        /// <summary>
        /// 构建url带的参数。
        /// </summary>
        /// <param name="request">请求方法。</param>
        /// <returns>url带的参数</returns>
        public virtual String BuildUrlParameter(MomoRequest request)
        {
            // Non-GET formatters send their pairs in the form, so they return null here and
            // FormatURL leaves the URL without a query.
            if (RequestType == MomoHttpRequestType.Get)
            {
                KeyValuePair<String, String>[] pairs = GetKeyValuePairs(request);
                if (pairs != null && pairs.Length > 0)
                {
                    StringBuilder builder = new StringBuilder();
                    Boolean signForStyle = false;
                    for (Int32 i = 0; i < pairs.Length; ++i)
                    {
                        if (UrlParameterSign.Equals(pairs[i].Key))
                        {
                            signForStyle = true;
                        }
                        else
                        {
                            // The separator goes before every pair except the one at index 0.
                            if (i > 0)
                            {
                                builder.Append(UrlParameterSeparator);
                            }
                            builder.Append(pairs[i].Key).Append(UrlParameterEquals)
                                .Append(pairs[i].Value);
                        }
                    }
                    if (signForStyle)
                    {
                        // Example: the pairs (client_id, a), (sign, null), (mac, m) give
                        // "client_id=a&mac=m&sign=" followed by the computed signature. Values are
                        // appended as they are, without URL encoding.
                        builder.Append(UrlParameterSeparator);
                        builder.Append(UrlParameterSign).Append(UrlParameterEquals)
                            .Append(SignUrlParameters(pairs, (String)Channel.Settings.Key));
                    }
                    return builder.ToString();
                }
            }
            // Null is also returned when the subclass provides no pairs or an empty array.
            return null;
        }
        /// <summary>
        /// 设置期望的请求结果。
        /// </summary>
        /// <param name="responseObject">请求结果对象。</param>
        /// <param name="result">请求回应；包含了触发此请求的登录者。</param>
        /// <remarks>responseObject需要跟期望的请求返回相匹配，否则将导致返回错误。</remarks>
        public abstract void SetResult(object responseObject, MomoRequestResult result);

        /// <summary>
        /// 构建url。
        /// </summary>
        /// <param name="request">请求方法。</param>
        /// <returns>url。</returns>
        protected virtual String BuildUrl(MomoRequest request)
        {
            // URLFormat must contain a {0} placeholder for the server address, and a higher
            // placeholder index would make String.Format throw.
            return String.Format(URLFormat, Channel.Settings.ServerAddress);
        }

        /// <summary>
        /// 构建K-V的组合
        /// </summary>
        /// <param name="request">请求方法。</param>
        protected abstract KeyValuePair<String, String>[] GetKeyValuePairs(MomoRequest request);

        /// <summary>
        /// 设置一个期望的请求结果。
        /// </summary>
        /// <param name="json">json结果实例。</param>
        /// <param name="result">请求回应；包含了触发此请求的登录者。</param>
        protected abstract void SetExpectedResult(JSONNode json, MomoRequestResult result);

        /// <summary>
        /// 构建clientId参数。
        /// </summary>
        /// <returns>clientId参数。</returns>
        protected virtual KeyValuePair<String, String> BuildClientIdValuePair()
        {
            // ClientId is converted with as, so a non-string setting yields a null value rather
            // than an exception.
            return new KeyValuePair<String, String>("client_id", Channel.Settings.ClientId as String);
        }

        /// <summary>
        /// 构建sign参数。
        /// </summary>
        /// <returns>sign参数。</returns>
        protected virtual KeyValuePair<String, String> BuildSignatureValuePair()
        {
            // Its null value is never sent: BuildUrlParameter and BuildWWWForm treat this key as
            // the signal to append a real signature.
            return new KeyValuePair<String, String>(UrlParameterSign, null);
        }

        /// <summary>
        /// 构建mac参数。
        /// </summary>
        /// <returns>mac参数。</returns>
        protected KeyValuePair<String, String> BuildMacValuePair()
        {
            // These device helpers each wrap one MomoUtility getter under a fixed parameter name,
            // and subclasses choose which ones to return from GetKeyValuePairs.
            return new KeyValuePair<String, String>("mac", MomoUtility.GetDeviceMac());
        }

        /// <summary>
        /// 构建android_id参数。
        /// </summary>
        /// <returns>android_id参数。</returns>
        protected KeyValuePair<String, String> BuildAndroidIdValuePair()
        {
            return new KeyValuePair<String, String>("android_id", MomoUtility.GetAndroidId());
        }

        /// <summary>
        /// 构建idfa参数。
        /// </summary>
        /// <returns>idfa参数。</returns>
        protected KeyValuePair<String, String> BuildIdfaValuePair()
        {
            return new KeyValuePair<String, String>("idfa", MomoUtility.GetIOSIdfa());
        }

        /// <summary>
        /// 构建device_name参数。
        /// </summary>
        /// <returns>device_name参数。</returns>
        protected KeyValuePair<String, String> BuildDeviceNameValuePair()
        {
            return new KeyValuePair<String, String>("device_name", MomoUtility.GetDeviceName());
        }

        /// <summary>
        /// 构建os_name参数。
        /// </summary>
        /// <returns>os_name参数。</returns>
        protected KeyValuePair<String, String> BuildOSNameValuePair()
        {
            return new KeyValuePair<String, String>("os_name", MomoUtility.GetDeviceOSName());
        }

        /// <summary>
        /// 构建os_version参数。
        /// </summary>
        /// <returns>os_version参数。</returns>
        protected KeyValuePair<String, String> BuildOSVersionValuePair()
        {
            return new KeyValuePair<String, String>("os_version", MomoUtility.GetDeviceOSVersion());
        }

        /// <summary>
        /// 构建ssid参数。
        /// </summary>
        /// <returns>ssid参数。</returns>
        protected KeyValuePair<String, String> BuildSSIDValuePair()
        {
            // 先写死，用于传输SDK信息给服务器，如果要改，直接修改MomoUtility.GetDeviceSSID()方法，无需改动此方法
            return new KeyValuePair<String, String>("ssid", MomoUtility.GetDeviceSSID());
        }

        /// <summary>
        /// 构建jailbreak参数。
        /// </summary>
        /// <returns>jailbreak参数。</returns>
        protected KeyValuePair<String, String> BuildJailbreakValuePair()
        {
            // Sent as "1" or "0" rather than as a boolean literal.
            return new KeyValuePair<String, String>("jailbreak", (MomoUtility.IsDeviceJailBroken() == true) ? "1" : "0");
        }

        protected KeyValuePair<String, String> BuildPlatformValuePair()
        {
            // Fixed to "android" whatever device the client runs on.
            return new KeyValuePair<String, String>("platform", "android");
        }
    }
}
