/*
 * Declares how a request becomes a URL, a form and signed URL parameters, and how a parsed
 * response object is written into a MomoRequestResult; RequestType and NeedParseHttpError describe
 * the request's kind and error handling.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client
{
    /// <summary>
    /// Http请求格式化器的接口：MomoHttpRequestFormatter的公开成员。
    /// </summary>
    public interface IMomoHttpRequestFormatter
    {
        MomoHttpRequestType RequestType { get; }

        bool NeedParseHttpError { get; }

        String FormatURL(MomoRequest request);

        void BuildWWWForm(MomoRequest request, object requestObject);

        String SignUrlParameters(KeyValuePair<String, String>[] parameters, String key);

        String BuildUrlParameter(MomoRequest request);

        void SetResult(Object responseObject, MomoRequestResult result);
    }
}
