/*
 * Posts to the email/gm endpoint a message whose type and content come from the first two request
 * parameters. The reply is not inspected, and success is reported.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunSendGMMailResultRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunSendGMMailResultRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v2/email/gm", channel)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {

            // Both parameters are required and are sent as their ToString text.
            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildSignatureValuePair (),
                BuildServerIdValuePair (),
                BuildTimestampValuePair (),
                BuildDeviceInfoValuePair (),
                new KeyValuePair<string, string>("type", request.Parameters[0].ToString()),
                new KeyValuePair<string, string>("content", request.Parameters[1].ToString())
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
