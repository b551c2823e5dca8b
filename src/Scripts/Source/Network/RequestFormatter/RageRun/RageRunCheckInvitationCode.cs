/*
 * Looks up the current user's invitation status with a GET that needs no login and sends only the
 * shared auth, timestamp, device, client, signature and server fields. The response's data node
 * updates the player's money and invitation fields in place. The parsed award, with its reward
 * string attached, becomes the request result.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunCheckInvitationRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunCheckInvitationRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Get, "{0}/v2/role/codeinfo", channel, /* Requires login: */ false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            var pairs = new List<KeyValuePair<string, string>> ();
            pairs.Add (BuildAccessTokenValuePair ());
            pairs.Add (BuildTimestampValuePair ());
            pairs.Add (BuildDeviceInfoValuePair ());
            pairs.Add (BuildClientIdValuePair ());
            pairs.Add (BuildSignatureValuePair ());
            pairs.Add (BuildServerIdValuePair ());
            return pairs.ToArray ();
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var data = json ["data"];
            RageRunRequestFormatter.ParsePlayerMoney (data, Client.CurrentUser.PlayerInfo);
            var award = RageRunRequestFormatter.ParsePlayerAward (data);
            // Each invitation field is copied only when the server sends it, so a missing key
            // leaves the player's earlier value untouched.
            if (data ["invition_code"] != null) {
                Client.CurrentUser.PlayerInfo.inviteCode = (string)data ["invition_code"];
            }
            if (data ["invition_name"] != null) {
                // Receiving an inviter name is what marks the invite code as used; this method
                // never clears the flag.
                Client.CurrentUser.PlayerInfo.myInvitor = (string)data ["invition_name"];
                Client.CurrentUser.PlayerInfo.hasUsedInviteCode = true;
            }
            if (data ["invition_status"] != null) {
                Client.CurrentUser.PlayerInfo.invitestatu = data ["invition_status"].AsInt;
            }
            if (data["invition_num"] != null) {
                Client.CurrentUser.PlayerInfo.inviteNum = data["invition_num"].AsInt;
            }
            // Unlike the invitation fields above, reward is assigned whether or not the key is
            // present.
            award.reward = (string)data ["reward"];
            result.ResultObject = award;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
