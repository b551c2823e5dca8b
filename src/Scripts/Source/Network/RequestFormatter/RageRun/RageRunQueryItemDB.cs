/*
 * Downloads the full goods catalogue and rebuilds the client's item database from it. Each goods
 * entry is parsed into an item. Each star entry is then parsed as a character level and attached
 * to the matching character item, after which the database is saved to file.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunQueryItemDBFormatter : RageRunRequestFormatter
    {
        public RageRunQueryItemDBFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Get, "{0}/v1/goods/all", channel, false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair (),
                BuildSignatureValuePair (),
                BuildDeviceInfoValuePair (),
                BuildTimestampValuePair (),
                BuildClientIdValuePair ()
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var data = json ["data"].AsArray;
            var starsData = json ["stars"].AsArray;
            // An empty or null goods list fails without touching the existing database, so the
            // previous items stay in place.
            if (data == null || data.Count == 0) {
                UnityEngine.Debug.LogError ("Received empty goods db from sever!");
                result.ServerResponse = MomoServerResponseType.InternalError;
            } else {
                // The database is cleared only once valid data is in hand; entries for which
                // ParseItem returns null are skipped.
                MomoClient.Instance.ItemsDB.Clear ();
                for (var i = 0; i < data.Count; i++) {
                    var item = ParseItem (data [i]);
                    if (item == null) {
                        continue;
                    }
                    MomoClient.Instance.ItemsDB.Add (item);
                }
                // Stars are applied only after all goods are added, because each level is looked
                // up by item id in the rebuilt database; levels whose id is missing or not a
                // character are dropped.
                for (var i = 0; i < starsData.Count; i++) {
                    var starData = ParseCharacterItemLevel (starsData [i]);
                    var item = MomoClient.Instance.ItemsDB.FindById (starData.ItemId);
                    if (item != null && item is MomoPlayerCharacterItem) {
                        var character = item as MomoPlayerCharacterItem;
                        character.AddLevel (starData);
                     }
                }

                // A failed save is logged but still reports success, since the in-memory database
                // is already rebuilt.
                try {
                    MomoClient.Instance.ItemsDB.WriteToFile ();
                } catch (Exception e) {
                    UnityEngine.Debug.LogError ("Failed to save items DB to file");
                    UnityEngine.Debug.LogException (e);
                }

                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
