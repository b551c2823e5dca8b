/*
 * Removes a user from the block list by posting to the remove endpoint. The same shared pairs are
 * sent plus the target id, and the integer data field is handed back as the result.
 */
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 将某个用户移出黑名单
    /// </summary>
    public class RageRunBlackRemoveRequestFormatter : RageRunRequestFormatter
    {
        public RageRunBlackRemoveRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/black/remove", channel, false)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            List<KeyValuePair<string, string>> paramters = new List<KeyValuePair<string, string>>();
            paramters.Add(BuildAccessTokenValuePair());
            paramters.Add(BuildTimestampValuePair());
            paramters.Add(BuildDeviceInfoValuePair());
            paramters.Add(BuildClientIdValuePair());
            paramters.Add(BuildSignatureValuePair());
            paramters.Add(BuildServerIdValuePair());
            // Parameters[0] is the only caller-supplied value and becomes the id field through
            // ToString().
            paramters.Add(new KeyValuePair<string, string>("id", request.Parameters[0].ToString()));
            return paramters.ToArray();
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;

            // The response is marked successful unconditionally. The caller receives the data
            // node's integer value as ResultObject.
            result.ResultObject = json["data"].AsInt;//返回的data
        }
    }
}
