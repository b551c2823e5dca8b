/*
 * Sends an invitation code to the passport server as a POST. The code is the first request
 * parameter. Any reply that reaches SetExpectedResult counts as success, and nothing is read from
 * it.
 */
using UnityEngine;

namespace LorvaTo.Client.RageRun {
    public class RageRunInvitationCodeFormatter : RageRunRequestFormatter {

        public RageRunInvitationCodeFormatter(RageRunRequestChannel channel) :
            base(MomoHttpRequestType.Post, "{0}/v2/passport/invite_code", channel, false) {
        }

        protected override string BuildUrl(MomoRequest request) {
            // The host comes from CurrentVersions.PassportAddress, which the version query sets,
            // so that query must have run first.
            return System.String.Format(URLFormat, Client.CurrentVersions.PassportAddress);
        }
        protected override System.Collections.Generic.KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request) {
            // Unlike the role requests, this sends no timestamp, client id or access token.
            return new System.Collections.Generic.KeyValuePair<string, string>[] { BuildChannelIdValuePair(), BuildDeviceValuePair(), BuildOSNameValuePair(), BuildSignatureValuePair(), 
                                                                                     new System.Collections.Generic.KeyValuePair<string, string>("invite_code", request.Parameters[0].ToString())
            };
        }

        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result) {
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
