/*
 * Fetches the server's version and configuration record without any request fields. It fills
 * static and global settings: server IP, resource version and server, and the skill and item DB
 * versions. It then replaces MomoClient.Instance.CurrentVersions with a new MomoVersions built
 * from the same reply. Later requests, such as register and invitation code, read PassportAddress
 * from that object, so this query must succeed before they are sent.
 */
using UnityEngine;
using LorvaTo.Ragerun;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun {
    public class RageRunQueryVersionFormatter : RageRunRequestFormatter 
    {
        public static int SkillVersion;
        public static int ItemDBVersion;

        public RageRunQueryVersionFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v1/index/version", channel, false) 
        {
            // Debug builds always keep the default path; the `test` path is used only in non-debug
            // builds whose OtherSettings has a `test` key.
            if (UnityEngine.Debug.isDebugBuild) { }
            else if (Channel.Settings.OtherSettings.ContainsKey("test")) { URLFormat = "{0}/test/v1/index/version"; }
        }

        protected override System.Collections.Generic.KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request) 
        {
            return new System.Collections.Generic.KeyValuePair<string, string>[0];
        }

        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result) 
        {
            var data = json["data"];

            MomoClientSettings.sIP = data["ip"];
            string minimumClientVersion = data["version"];
            string itemDBVersion = data["goods"];
            string skillDBVersion = data["skill_levels"];
            var channelAndClientVersion = "resversion";
            // The lookup key falls back in order: the channel id joined with the fixed string,
            // then the fixed string alone, then `resversion`.
            string channelVersion = GameSettings.UmengChannelId + "1.1.10.1"; 
            if (data[channelVersion] != null)
            {
                channelAndClientVersion = channelVersion;
            } 
            else if (data["1.1.10.1"] != null)
            {
                channelAndClientVersion = "1.1.10.1";
            }

            GameSettings.ResourceVersion = data[channelAndClientVersion];
            // ResServer is overwritten only by a non-empty value, so the previous server stays
            // when the field is missing.
            if (!string.IsNullOrEmpty(data["resserver"]))
            {
                GameSettings.ResServer = data["resserver"];
            }

            // int.Parse throws if either field is missing or not numeric, and CurrentVersions then
            // keeps its old value, although sIP and ResourceVersion were already updated.
            SkillVersion = int.Parse(skillDBVersion);
            ItemDBVersion = int.Parse(itemDBVersion);

            MomoVersions newVersions = new MomoVersions();
            newVersions.IP = MomoClientSettings.sIP;
            newVersions.MinimumClientVersion = minimumClientVersion;
            newVersions.PassportAddress = data["pp"];
            // The `hb` key only has to be present; its value is ignored. When it is absent, the
            // static splash flag is set true, and nothing here ever sets it back to false.
            if (data["hb"] != null)
            {
                newVersions.DisableHiddenButtons = true;
            }
            else
            {
                MomoClient.IsTorrovelSplashEnabled = true;
            }

            if (data["notice"] != null)
            {
                newVersions.Notice = data["notice"].AsInt;
            }

            if (data["nu"] != null)
            {
                newVersions.NoticeAddress = data["nu"];
            }

            if (data["logo"] != null)
            {
                string logo = (string)data["logo"];
                // Only the exact string "1" turns the logo on; any other value, such as "true",
                // turns it off.
                newVersions.OpenLogo = logo.Equals("1");
            }

            string codeString = "and_code";

            if(data[codeString] != null) {
                // Codes are separated by ';', so "a;b" gives ["a","b"] and "a;" gives ["a",""].
                string codes = data[codeString];
                newVersions.OpenInvitatioCodes = new List<string>();
                newVersions.OpenInvitatioCodes.AddRange(codes.Split(';'));
            }

            MomoClient.Instance.CurrentVersions = newVersions;
            result.ResultObject = minimumClientVersion;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
