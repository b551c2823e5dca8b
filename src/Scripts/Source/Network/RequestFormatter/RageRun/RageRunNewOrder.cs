/*
 * Creates a purchase order with a POST that needs no login. It sends pay code, purchase count,
 * goods type, MAC and IMEI from the first five request parameters and returns the top-level
 * order_no from the response.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunNewOrderRequestFormatter : RageRunRequestFormatter
    {
        public RageRunNewOrderRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v1/order/new", channel, /* Requires login: */ false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            // Shared fields come first, then the five request-specific ones. All five must be
            // present and non-null, since each is converted with ToString.
            var pairs = new List<KeyValuePair<string, string>> ();
            pairs.Add (BuildAccessTokenValuePair ());
            pairs.Add (BuildTimestampValuePair ());
            pairs.Add (BuildDeviceInfoValuePair ());
            pairs.Add (BuildClientIdValuePair ());
            pairs.Add (BuildSignatureValuePair ());
            pairs.Add (BuildServerIdValuePair ());
            pairs.Add (new KeyValuePair<string,string> ("pay_code", request.Parameters [0].ToString ()));
            pairs.Add (new KeyValuePair<string,string> ("buy_num", request.Parameters [1].ToString ()));
            pairs.Add (new KeyValuePair<string,string> ("type", request.Parameters [2].ToString ()));//商品类型 
            pairs.Add (new KeyValuePair<string,string> ("mac", request.Parameters [3].ToString ()));
            pairs.Add (new KeyValuePair<string,string> ("imei", request.Parameters [4].ToString ()));

            return pairs.ToArray ();
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var orderNo = (string)json ["order_no"];
            // An empty or missing order number is logged and reported as an internal error rather
            // than returned as an empty id.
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
