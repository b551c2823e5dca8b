/*
 * Downloads the list of notices from the rank index endpoint with a GET that needs no login and
 * sends no access token. Each array element becomes a MomoNotice holding its name, begin and end
 * times and description as strings.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace LorvaTo.Client.RageRun
{
    public class RageRunNoticeRequestFormatter : RageRunRequestFormatter
    {
        public RageRunNoticeRequestFormatter (RageRunRequestChannel channel)
            : base (MomoHttpRequestType.Get, "{0}/v1/index/rank", channel, false)
        {
        }

        protected override KeyValuePair<string, string>[] GetKeyValuePairs (MomoRequest request)
        {
            return new KeyValuePair<string, string>[] {
                BuildSignatureValuePair (),
                BuildTimestampValuePair (),
                BuildDeviceInfoValuePair (),
                BuildClientIdValuePair (),
                BuildServerIdValuePair ()
            };
        }

        protected override void SetExpectedResult (JSONNode json, MomoRequestResult result)
        {
            // If AsArray gives null the request is an internal error; an empty array instead
            // succeeds with an empty list.
            var data = json ["data"].AsArray;
            if (data == null) {
                result.ServerResponse = MomoServerResponseType.InternalError;
            } else {
                // Capacity matches the element count, and notices keep the server's order.
                var notices = new List<MomoNotice> (data.Count);
                for (var i = 0; i < data.Count; i++) {
                    var noticesName = (string)data [i] ["name"];
                    var noticesBeginTime = (string)data [i] ["begin_time"];
                    var noticesEndTime = (string)data [i] ["end_time"];
                    var noticesDesc = (string)data [i] ["desc"];

                    var notice = new MomoNotice ();
                    notice.Name = noticesName;
                    notice.BeginTime = noticesBeginTime;
                    notice.EndTime = noticesEndTime;
                    notice.Description = noticesDesc;

                    notices.Add (notice);
                }

                result.ResultObject = notices;
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
