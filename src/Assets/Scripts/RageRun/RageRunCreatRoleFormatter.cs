/*
 * Creates a new role with the name passed as the first request parameter. It stores the new
 * channel token from the reply and builds or reuses a MomoPlayer for the role. The role's fields
 * and its map list are filled from the `data` object, and the player is returned as the result. If
 * the role belongs to the signed-in user, that user's PlayerInfo is shared and updated in place,
 * not copied.
 */
using LorvaTo.Ragerun;

namespace LorvaTo.Client.RageRun {

    public class RageRunCreatRoleFormatter : RageRunRequestFormatter {
        public RageRunCreatRoleFormatter(RageRunRequestChannel channel) :
            base(MomoHttpRequestType.Post, "{0}/v2/role/new", channel, false) {
        }

        protected override System.Collections.Generic.KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request) {

            return new System.Collections.Generic.KeyValuePair<string, string>[] { BuildTimestampValuePair(), BuildClientIdValuePair(), BuildDeviceValuePair(), BuildDeviceInfoValuePair(), BuildServerIdValuePair(),
                                                                                    BuildSignatureValuePair(), BuildAccessTokenValuePair(), new System.Collections.Generic.KeyValuePair<string, string>("name", request.Parameters[0].ToString())
            };
        }

        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result) {
            // There is no null check on `data` here, unlike the check-role reply, so a reply
            // without `data` is not turned into InternalError by this code.
            RageChannel.SetCurrentToken(json["data"]["token"]);

            SimpleJSON.JSONNode playerNode = json["data"]["info"];
            string userId = playerNode["user_id"];
            string roleId = playerNode["id"];
            SimpleJSON.JSONArray mapNode = json["data"]["map"].AsArray;

            MomoPlayer player = null;
            
            // Reuse applies only when a user is signed in and the reply's `user_id` matches that
            // user's Id.
            bool shouldUseUserDataInRoleField = Client.CurrentUser != null && Client.CurrentUser.Id.Equals(userId);		
            if(shouldUseUserDataInRoleField && Client.CurrentUser.PlayerInfo != null) 
            {
                player = Client.CurrentUser.PlayerInfo;
            } 
            else 
            {
                // A fresh player gets the server id from the channel and the user id from the
                // reply; the rest is filled by ParsePlayerInfo below.
                player = new MomoPlayer(roleId);
                player.ServerId = RageChannel.CurrentServerId;
                player.UserId = userId;
            }

            // update the user
            if(shouldUseUserDataInRoleField && Client.CurrentUser.PlayerInfo == null) 
            {
                // The new player is attached before parsing, so the current user sees the parsed
                // fields through the same object.
                Client.CurrentUser.PlayerInfo = player;
            }

            ParsePlayerInfo(playerNode, player);

            if (mapNode != null)
            {
                // The existing maps are replaced, not merged, but only when the reply has a `map`
                // array; otherwise they stay as they were.
                player.maps.Clear();
                for (var i = 0; i < mapNode.Count; i++)
                {
                    var map = new MomoMap();
                    map.id = mapNode[i]["id"];
                    // The reply's `type` goes into `des` and its `des` goes into `activitesName`.
                    map.des = mapNode[i]["type"];
                    map.activitesName = mapNode[i]["des"];

                    player.maps.Add(map.id, map);
                }
            }
            result.ResultObject = player;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
