/*
 * Fetches the current player's mail list with a GET and turns each entry of the response data into
 * a MomoMail, copying its fields straight from the JSON. The finished list is stored on the
 * current player and also returned as the result object.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunGetMailResultRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunGetMailResultRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Get, "{0}/v2/email/lists", channel)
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
                BuildClientIdValuePair ()
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var data = json ["data"] as JSONNode;
            var mailList = new List<MomoMail>();
            // i and j advance together, one step per entry, so data[i] reads the same position as
            // the loop counter.
            var i = 0;
            for (int j = 0; j < data.Count; j++) {
                var temp = data [i];
                // A null entry returns at once: the mail parsed so far is neither stored on the
                // player nor returned, and the response type is left as it was.
                if (temp == null) {
                    return;
                }
                var mail = new MomoMail ();
                mail.attachments = temp ["attachments"];
                mail.cate = temp ["cate"];
                mail.content = temp ["content"];
                mail.createdAt = temp ["created_at"];
                mail.id = temp["id"].AsInt;
                mail.sendRoleName = temp ["send_role_name"];
                mail.sendServerID = temp ["send_server_id"];
                mail.status = temp ["status"];
                mail.title = temp ["title"];
                mailList.Add (mail);
                i++;
            }
            MomoClient.CurrentPlayer.SetMailList (mailList);
            result.ResultObject = mailList;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
