/*
 * Claims the attachments of a single mail, identified by the first request parameter. As with the
 * claim-all request, it updates the current player's money from the response data and returns the
 * parsed award.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunGetMailAttachmentsResultRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunGetMailAttachmentsResultRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v2/email/receive", channel)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            // Same fields as the claim-all request plus the mail id; no client id is sent.
            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildSignatureValuePair (),
                BuildServerIdValuePair (),
                BuildTimestampValuePair (),
                BuildDeviceInfoValuePair (),
                new KeyValuePair<string, string> ("id", request.Parameters [0].ToString ())
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var data = json ["data"];
            RageRunRequestFormatter.ParsePlayerMoney (data, Client.CurrentUser.PlayerInfo);
            var award = ParsePlayerAward (data);
            result.ResultObject = award;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
