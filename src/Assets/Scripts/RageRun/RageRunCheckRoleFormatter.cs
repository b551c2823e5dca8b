/*
 * Checks with the server whether a role exists. It sends a signed GET carrying the standard client
 * fields and reads the `data` object from the reply. It stores the returned token on the channel
 * and returns the `exist` flag as an int.
 */
namespace LorvaTo.Client.RageRun {

    public class RageRunCheckRoleFormatter : RageRunRequestFormatter {

        public RageRunCheckRoleFormatter(RageRunRequestChannel channel) :
            base(MomoHttpRequestType.Get, "{0}/v2/role/exist", channel, false) {
        }

        /// <summary>
        /// The signature pair is built among the other fields, so any change to this list may
        /// change what gets signed.
        /// </summary>
        protected override System.Collections.Generic.KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request) {

            return new System.Collections.Generic.KeyValuePair<string, string>[] { BuildTimestampValuePair(), BuildClientIdValuePair(), BuildDeviceValuePair(), BuildDeviceInfoValuePair(), BuildServerIdValuePair(),
                                                                                    BuildSignatureValuePair(), BuildAccessTokenValuePair()
                                                                                };
        }

        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result) {
            SimpleJSON.JSONNode data = json["data"];
            // A reply without `data` counts as a failure, and the channel token is left unchanged.
            if(data == null) {
                result.ServerResponse = MomoServerResponseType.InternalError;
                return;
            }

            // The token is stored before `exist` is read, so the channel holds the new token even
            // if later parsing goes wrong.
            RageChannel.SetCurrentToken(data["token"]);

            result.ServerResponse = MomoServerResponseType.Successful;
            result.ResultObject = data["exist"].AsInt;
        }
    }
}
