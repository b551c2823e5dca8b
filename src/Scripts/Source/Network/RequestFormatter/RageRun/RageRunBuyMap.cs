/*
 * Buys a map. It posts the item id from the request's first parameter along with the shared auth
 * and device fields. On success it refreshes the current player's money from the response data and
 * registers the one map name the server returns.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunGetMapResultRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunGetMapResultRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v2/role/buy_map", channel)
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
                BuildClientIdValuePair (),
                new KeyValuePair<string, string> ("id", request.Parameters [0].ToString ())
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var data = json ["data"];
            // Player money is read from the same data node that carries the map name.
            RageRunRequestFormatter.ParsePlayerMoney (data, Client.CurrentUser.PlayerInfo);

            MomoMap.AddMapList (new string[] { (string)data ["map"] });

            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
