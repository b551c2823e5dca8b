/*
 * Redeems an invitation code with a GET that needs no login, sending the code from the first
 * request parameter. The response's data node updates the player's money and supplies the award
 * returned as the result.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunUseInviteCodeRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunUseInviteCodeRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Get, "{0}/v2/role/code", channel, /* Requires login: */ false)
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
            pairs.Add (new KeyValuePair<string, string> ("code", request.Parameters [0].ToString ()));

            return pairs.ToArray ();
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var data = json ["data"];
            // Money and award are both read from data, so a reply without data gives the player
            // and the award nothing from that node.
            RageRunRequestFormatter.ParsePlayerMoney (data, Client.CurrentUser.PlayerInfo);
            var award = RageRunRequestFormatter.ParsePlayerAward (data);
            // The inviter name is read from the top level of the response rather than from data.
            // Its presence alone marks the player as having used a code.
            if (json ["name"] != null) {
                Client.CurrentUser.PlayerInfo.myInvitor = (string)json ["name"];
                Client.CurrentUser.PlayerInfo.hasUsedInviteCode = true;
            }
            result.ResultObject = award;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
