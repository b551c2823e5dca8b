/*
 * Selects an item as the player's personalized choice. The item id from the first parameter is
 * looked up in the client's item database to choose a type code, and both are posted. The id the
 * server returns in data is marked as selected on the current player and returned.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunPersonalizeRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunPersonalizeRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Post, "{0}/v1/role/personalize", channel, /* Requires login: */ false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            int itemId = (int)request.Parameters [0];

            // Type code is 1 for Character, 2 for SpecialEffect and -1 for any other category,
            // which is still sent. The first parameter must be a boxed int. The item must be found
            // in the database, because its category is read directly.
            int itemType = -1;
            MomoPlayerItem item = MomoClient.Instance.ItemsDB.FindById (itemId);
            if (item.IsCategory(MomoPlayerItemCategory.Character)) {
                itemType = 1;
            }
            else if (item.IsCategory(MomoPlayerItemCategory.SpecialEffect) ) {
                itemType = 2;
            }

            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildTimestampValuePair (),
                BuildClientIdValuePair (),
                BuildDeviceInfoValuePair (),
                BuildSignatureValuePair (),
                BuildServerIdValuePair (),
                new KeyValuePair<string, string> ("goods_id", itemId.ToString ()),
                new KeyValuePair<string, string> ("type", itemType.ToString ())
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var data = json["data"];
            // The selected id comes from the response, not from the request parameter.
            int itemId = data["id"].AsInt;

            Client.CurrentUser.PlayerInfo.SetSelectedItem (itemId);

            result.ResultObject = itemId;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
        
    }
}
