/*
 * Deletes one mail by posting its id, taken from the first request parameter, with the shared auth
 * fields; any parsed response counts as success and nothing in it is read.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunDeleteMailResultRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunDeleteMailResultRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v2/email/delete", channel)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildSignatureValuePair (),
                BuildServerIdValuePair (),
                BuildTimestampValuePair (),
                BuildDeviceInfoValuePair (),
                new KeyValuePair<string, string> ("id", request.Parameters [0].ToString ())
            };
        }

        /// <summary>
        /// No result object is set, so callers learn only the response type.
        /// </summary>
        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
