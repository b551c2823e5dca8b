/*
 * Builds the form fields for a POST login request to the passport login path and turns the
 * server's JSON reply into a logged-in user. The base constructor receives the HTTP method, a path
 * template and the channel. GetKeyValuePairs picks one of two field layouts by counting the
 * request parameters. SetExpectedResult checks the reply for required values, builds a MomoUser,
 * registers it on the channel with its token and marks the result as successful or as an internal
 * error.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunLoginRequestFormatter : RageRunRequestFormatter
    {
        /// <summary>
        /// Read in SetExpectedResult: when it equals MomoUserLoginType.zc, a reply with an empty
        /// username is still accepted.
        /// </summary>
        private MomoUserLoginType CurrentLoginType;
        public RageRunLoginRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v1/passport/login", channel, /* Requires login: */ false)
        {
        }

        /// <summary>
        /// Both layouts share the channel and device fields plus the channel's current user id.
        /// They differ only in the last fields, which are taken from request.Parameters by
        /// position.
        /// </summary>
        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            // Five or fewer parameters select the password layout, where parameters 0 to 4 become
            // type, session, userid, username and password. Indexes up to 4 are read, so fewer
            // than five parameters throws; for example, a length of 5 takes this branch.
            if (request.Parameters.Length <= 5) {
                // Normal login
                return new KeyValuePair<string, string>[] {
                    BuildTimestampValuePair (),
                    BuildClientIdValuePair (),
                    BuildDeviceValuePair (),
                    BuildDeviceInfoValuePair (),
                    BuildServerIdValuePair (),
                    BuildSignatureValuePair (),
                    BuildChannelIdValuePair (),
                    BuildSignatureValuePair(),
                    BuildAccessTokenValuePair(),
                    BuildMacValuePair(),
                    BuildOSNameValuePair(),
                    BuildOSVersionValuePair(),
                    BuildPlatformValuePair(),
                    BuildAndroidIdValuePair(),
                    new KeyValuePair<string, string> ("user_id", RageChannel.CurrentUserId),
                    new KeyValuePair<string, string> ("type", request.Parameters [0].ToString ()),
                    new KeyValuePair<string, string> ("session", request.Parameters [1].ToString ()),
                    new KeyValuePair<string, string> ("userid", request.Parameters [2].ToString ()),
                    new KeyValuePair<string, string> ("username", request.Parameters [3].ToString ()),
                    new KeyValuePair<string, string> ("password", request.Parameters [4].ToString ())
                };
            } else {
                // Six or more parameters select this layout: parameter 4 is sent as channel_id
                // instead of a password, and parameter 5 as product_code. Any parameters past
                // index 5 are not sent.
                return new KeyValuePair<string, string>[] {
                    BuildTimestampValuePair (),
                    BuildClientIdValuePair (),
                    BuildDeviceValuePair (),
                    BuildDeviceInfoValuePair (),
                    BuildServerIdValuePair (),
                    BuildSignatureValuePair (),
                    BuildChannelIdValuePair (),
                    BuildSignatureValuePair(),
                    BuildAccessTokenValuePair(),
                    BuildMacValuePair(),
                    BuildOSNameValuePair(),
                    BuildOSVersionValuePair(),
                    BuildPlatformValuePair(),
                    BuildAndroidIdValuePair(),
                    new KeyValuePair<string, string> ("user_id", RageChannel.CurrentUserId),
                    new KeyValuePair<string, string> ("type", request.Parameters [0].ToString ()),
                    new KeyValuePair<string, string> ("session", request.Parameters [1].ToString ()),
                    new KeyValuePair<string, string> ("userid", request.Parameters [2].ToString ()),
                    new KeyValuePair<string, string> ("username", request.Parameters [3].ToString ()),
                    new KeyValuePair<string, string> ("channel_id", request.Parameters [4].ToString ()),
                    new KeyValuePair<string, string> ("product_code", request.Parameters [5].ToString ())
                };
            }
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var username = (string)json ["username"];

            var userId = (string)json ["user_id"];
            var authToken = (string)json ["token"];
            var thirdPartyToken = (string)json ["access_token"];
            var thirdPartyId = (string)json ["360_id"];
            // The reply is rejected when user_id or token is empty, or when username is empty and
            // the login type is not zc. For example, a reply with user_id and token but no
            // username succeeds only for zc.
            if ((string.IsNullOrEmpty (username) && CurrentLoginType != MomoUserLoginType.zc) || (string.IsNullOrEmpty (userId) || string.IsNullOrEmpty (authToken))) {
                result.ServerResponse = MomoServerResponseType.InternalError;
            } else {
                var user = new MomoUser (userId, username, null, 0);
                // The third-party token and id are copied only when the reply produced them;
                // otherwise the user keeps whatever values its constructor set.
                if (thirdPartyToken != null) {
                    user.ThirdPartyToken = thirdPartyToken;
                }
                if (thirdPartyId != null) {
                    user.ThirdPartyUserId = thirdPartyId;
                }
                user.AccessToken = authToken;
                result.ResultObject = user;
                // Makes this user current on the channel, which later requests read, for example
                // through CurrentUserId for the user_id field above.
                RageChannel.SetCurrentUser (user, authToken);
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
