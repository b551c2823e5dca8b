/*
 * Creates a purchase order with a POST that needs no login, sending the goods id, quantity and
 * goods type from the first three request parameters. The only field read back is the top-level
 * order_no, which becomes the result object.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunGetRechangeOderRequestFormatter : RageRunRequestFormatter
    {
        public RageRunGetRechangeOderRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v1/order/new", channel, /* Requires login: */ false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            // Requires at least three request parameters, in the order id, num, type; each is sent
            // as its ToString text.
            var pairs = new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildTimestampValuePair (),
                BuildClientIdValuePair (),
                BuildSignatureValuePair (),
                BuildDeviceInfoValuePair (),
                BuildServerIdValuePair (),
                new KeyValuePair<string, string> ("id", request.Parameters [0].ToString ()),
                new KeyValuePair<string, string> ("num", request.Parameters [1].ToString ()),
                new KeyValuePair<string, string> ("type", request.Parameters [2].ToString ()) //商品类型
            };

            return pairs;
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var orderNo = (string)json ["order_no"];
            // A null or empty order number is logged and treated as an internal error, so callers
            // never receive an empty order id marked as success.
            if (string.IsNullOrEmpty (orderNo)) {
                UnityEngine.Debug.LogError ("No order no!");
                result.ServerResponse = MomoServerResponseType.InternalError;
            } else {
                result.ResultObject = orderNo;
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
