/*
 * Registers an account on the passport server using third-party login data. Four request
 * parameters, in order `type`, `session`, `uid` and `authkey`, are sent with the standard device
 * and OS fields. The reply's `data` must contain a token and a user id. These make a new MomoUser,
 * which is set as the channel's current user and returned.
 */
using LorvaTo.Ragerun;

namespace LorvaTo.Client.RageRun {

    public class RageRunRegisterFormatter : RageRunRequestFormatter {

        public RageRunRegisterFormatter(RageRunRequestChannel channel) :
            base(MomoHttpRequestType.Post, "{0}/v2/passport/register", channel, false) {
		}
        protected override string BuildUrl(MomoRequest request) {
            // The host is CurrentVersions.PassportAddress, so the version query must have filled
            // CurrentVersions before this request is built.
            return System.String.Format(URLFormat, Client.CurrentVersions.PassportAddress);
        }
        protected override System.Collections.Generic.KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request) {
            // `request.Parameters` must have at least four elements; each one is sent as its
            // ToString() value.
            return new System.Collections.Generic.KeyValuePair<string, string>[] { BuildTimestampValuePair(), BuildClientIdValuePair(), BuildDeviceValuePair(), BuildDeviceInfoValuePair(), BuildServerIdValuePair(),
                                                                                   BuildSignatureValuePair(), BuildChannelIdValuePair(), BuildAccessTokenValuePair(), BuildMacValuePair(), BuildOSNameValuePair(), 
                                                                                   BuildOSVersionValuePair(), BuildPlatformValuePair(), BuildAndroidIdValuePair(), new System.Collections.Generic.KeyValuePair<string, string>("type", request.Parameters[0].ToString()),
                                                                                   new System.Collections.Generic.KeyValuePair<string, string>("session", request.Parameters[1].ToString()),
                                                                                   new System.Collections.Generic.KeyValuePair<string, string>("uid", request.Parameters[2].ToString()),
                                                                                   new System.Collections.Generic.KeyValuePair<string, string>("authkey", request.Parameters[3].ToString()),
            };
		}

        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result) {
            string token = json["data"]["token"];
            string userId = json["data"]["user_id"];
            string thirdPartyId = json["data"]["other_id"];

            // If either the token or the user id is missing or empty, the request fails, and the
            // current user is left unchanged.
            if(string.IsNullOrEmpty(token) || string.IsNullOrEmpty(userId)) {
                result.ServerResponse = MomoServerResponseType.InternalError;
                return;
            }

            // The user name is empty here, unlike quick start, which takes it from the reply.
            MomoUser user = new MomoUser(userId, string.Empty, null, 0);
            // `other_id` is optional, and when it is absent, ThirdPartyUserId keeps whatever the
            // constructor gave it.
            if(thirdPartyId != null) {
                user.ThirdPartyUserId = thirdPartyId;
            }

            // The current user is replaced before success is reported, so callers reading the
            // channel see the new user as soon as the result arrives.
            RageChannel.SetCurrentUser(user, token);

            result.ServerResponse = MomoServerResponseType.Successful;
            result.ResultObject = user;
        }
    }
}
