/*
 * Reports a client event to the server with a GET. The four request parameters supply the event
 * name, a DateTime sent under cost_time as milliseconds since the Unix epoch, a count and an
 * optional value.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunLogEventRequestFormatter : RageRunRequestFormatter
    {
        public RageRunLogEventRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Get, "{0}/v2/operate/event", channel)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            // Parameter 1 must be a DateTime because it is cast directly. A null parameter 3 is
            // sent as an empty string, while a null in any other slot would throw on ToString.
            var pairs = new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildSignatureValuePair (),
                BuildServerIdValuePair (),
                BuildTimestampValuePair (),
                BuildDeviceInfoValuePair (),
                BuildClientIdValuePair (),
                new KeyValuePair<string, string> ("name", request.Parameters [0].ToString ()),
                new KeyValuePair<string, string> ("cost_time", MomoUtility.GetUnixTimestampMilliSeconds ((DateTime)request.Parameters [1]).ToString ()),
                new KeyValuePair<string, string> ("num", request.Parameters [2].ToString ()),
                new KeyValuePair<string, string> ("value", request.Parameters [3] == null ? string.Empty : request.Parameters [3].ToString ())
            };

            return pairs;
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
