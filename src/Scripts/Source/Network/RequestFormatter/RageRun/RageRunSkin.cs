/*
 * Holds two skin requests that post without requiring login and ignore the response body. One
 * selects a skin by the code in the first request parameter; the other cancels the current skin
 * selection and sends only the shared fields. Neither updates local player state, so callers learn
 * only the response type.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunSeleteSkinRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunSeleteSkinRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v2/role/skin", channel, /* Requires login: */ false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            // The skin code is sent as text under the key code; a missing first parameter throws
            // while the pairs are built.
            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildTimestampValuePair (),
                BuildClientIdValuePair (),
                BuildDeviceInfoValuePair (),
                BuildSignatureValuePair (),
                BuildServerIdValuePair (),
                new KeyValuePair<string, string> ("code", request.Parameters [0].ToString ())
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;
        }
        
    }
    
    /// <summary>
    /// The cancel request carries no request-specific field, so any request parameters are ignored.
    /// </summary>
    public class RageRunCancleSelectedSkinRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunCancleSelectedSkinRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v2/role/cancel_skin", channel, /* Requires login: */ false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildTimestampValuePair (),
                BuildClientIdValuePair (),
                BuildDeviceInfoValuePair (),
                BuildSignatureValuePair (),
                BuildServerIdValuePair ()
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
