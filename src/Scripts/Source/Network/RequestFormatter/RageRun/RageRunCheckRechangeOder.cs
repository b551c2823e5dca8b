/*
 * Queries the payment state of one order, sending the order number from the first request
 * parameter without requiring login. When the response has a data node, the player's money is
 * refreshed. An order info object is then built from two parts: a status mapped from the numeric
 * order_status code, and a message taken from the top-level failed_reason. A missing data node is
 * reported as an internal error.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunCheckRechangeOderRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunCheckRechangeOderRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Get, "{0}/v1/order/query", channel, /* Requires login: */ false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildTimestampValuePair (),
                BuildClientIdValuePair (),
                BuildSignatureValuePair (),
                BuildDeviceInfoValuePair (),
                BuildServerIdValuePair (),
                new KeyValuePair<string, string> ("order_no", request.Parameters [0].ToString ())
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            // failed_reason is read from the top level, not from data, and is kept as the order
            // message even when the order succeeded.
            var status = (string)json ["failed_reason"];
            var data = json ["data"];
            if (data == null) {
                result.ServerResponse = MomoServerResponseType.InternalError;
            } else {
                if (data != null) {
                    ParsePlayerMoney (data, MomoClient.CurrentPlayer);
                }

                var orderInfo = new MomoOrderInfo ();
                var orderStatus = data ["order_status"].AsInt;
                orderInfo.Status = CodeToStatus (orderStatus);
                orderInfo.Message = status;
                result.ResultObject = orderInfo;
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }

        /// <summary>
        /// Maps the server's order code: 0 is still processing, 1 is completed and 2 is failed. Any
        /// other value throws, so an unknown code leaves SetExpectedResult as an exception rather
        /// than as a response type.
        /// </summary>
        private MomoOrderPaymentStatus CodeToStatus(int status) {
            switch (status) {
                case 1:
                    return MomoOrderPaymentStatus.Completed;
                case 0:
                    return MomoOrderPaymentStatus.Processing;
                case 2:
                    return MomoOrderPaymentStatus.Failed;
                default:
                    throw new ArgumentOutOfRangeException ("status", "Invalid order status code!");
            }
        }
    }
}
