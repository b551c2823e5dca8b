/*
 * Fetches the server list with a GET that carries no parameters and rebuilds the client's server
 * collection from it. Each array entry becomes a MomoServer with its name, host, times, platform,
 * chat and game addresses and status fields. The entry whose id matches the channel's current
 * server id is also selected on the client.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunQueryServersRequestFormatter : RageRunRequestFormatter 
    {
        public RageRunQueryServersRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Get, "{0}/v1/index/servers", channel, /* Requires login: */ false)
        {
            // Debug builds, or channels whose other settings contain the test key, query the test
            // path instead, giving {0}/test/v1/index/servers.
            if (UnityEngine.Debug.isDebugBuild || Channel.Settings.OtherSettings.ContainsKey ("test")) {
                URLFormat = "{0}/test/v1/index/servers";
            }
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            // The request carries no query fields at all, not even the shared auth ones.
            return new KeyValuePair<string, string>[0];
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            var data = json ["data"].AsArray;
            // An empty list is an error and leaves the previous servers in place, since Clear runs
            // only after this check.
            if (data == null || data.Count == 0) {
                UnityEngine.Debug.LogError ("Received empty server db from sever!");
                result.ServerResponse = MomoServerResponseType.InternalError;
            } else {
                Client.Servers.Clear ();
                for (var i = 0; i < data.Count; i++) {
                    var rawServer = data [i];
                    var server = new MomoServer (rawServer ["id"].AsInt);
                    server.Name = (string)rawServer ["name"];
                    server.HostAddress = (string)rawServer ["host"];
                    // Start and maintenance times arrive as integer Unix timestamps and are
                    // converted to DateTime.
                    server.StartupTime = MomoUtility.GetDateTimeFromUnixTimestamp (rawServer ["begin_time"].AsInt);
                    server.MaintenanceBegin = MomoUtility.GetDateTimeFromUnixTimestamp (rawServer ["repair_begin_time"].AsInt);
                    server.MaintenanceEnd = MomoUtility.GetDateTimeFromUnixTimestamp (rawServer ["repair_end_time"].AsInt);
                    server.Platform = (string)rawServer ["platform"];
                    server.ChatServer = (string)rawServer ["im"];
                    server.GameServer = (string)rawServer ["game"];
                    server.Status = rawServer ["status"].AsInt;
                    server.Recommend = rawServer ["recommend"].AsInt;
                    if (rawServer["tips"] !=null) {
                        server.CustomMessage = (string)rawServer ["tips"];
                    }


                    // The id is compared as a string with the channel's current server id; a match
                    // is selected before it is added to the list.
                    if ((string)rawServer ["id"] == Channel.CurrentServerId) {
                        Client.SelectServer (server);
                    }

                    Client.Servers.Add (server);
                }

                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
