/*
 * Signs in through quick start with the name given as the first request parameter. It sends the
 * full set of device, OS and channel fields. It reads `username`, `user_id` and `token` from the
 * top level of the reply, not from a `data` object, and makes the result the channel's current
 * user.
 */
using LorvaTo.Ragerun;

namespace LorvaTo.Client.RageRun 
{
    public class RageRunQuickStartRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunQuickStartRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v1/passport/quickstart", channel, false) 
        {

        }
        protected override System.Collections.Generic.KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request) 
        {
            // Here the name is the first pair, not the last, with the signature pair at the end.
            return new System.Collections.Generic.KeyValuePair<string, string>[] { new System.Collections.Generic.KeyValuePair<string, string>("name", request.Parameters[0].ToString()),
                                                                                   BuildTimestampValuePair(), BuildClientIdValuePair(), BuildServerIdValuePair(), BuildDeviceValuePair(), BuildDeviceInfoValuePair(), BuildChannelIdValuePair(),
                                                                                   BuildMacValuePair(), BuildOSNameValuePair(), BuildOSVersionValuePair(), BuildPlatformValuePair(), BuildAndroidIdValuePair(), BuildSignatureValuePair() };
        }

        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result) {
            string userName = json["username"];
            string userId = json["user_id"];
            string token = json["token"];


            // Both the id and the token are required; a missing username is allowed and becomes
            // the user's name as null.
            if(string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(token)) 
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
                return;
            }
			
            MomoUser user = new MomoUser(userId, userName, null, 0);

            result.ResultObject = user;
            // The token is set on the user and also passed to SetCurrentUser, so the user object
            // and the channel both hold it.
            user.AccessToken = token;
			
            RageChannel.SetCurrentUser(user, token);

            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
