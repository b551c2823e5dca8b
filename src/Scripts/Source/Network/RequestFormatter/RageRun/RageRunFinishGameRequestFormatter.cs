/*
 * Reports the end of a game. It sends the room id, map id and two times converted from
 * milliseconds to seconds, and treats any parsed reply as success.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 结束游戏
    /// </summary>
    public class RageRunFinishGameRequestFormatter : RageRunRequestFormatter
    {
        public RageRunFinishGameRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v1/role/end", channel)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            string roomId = request.Parameters[0].ToString();
            // Parameters[0] is the room id; Parameters[1] must be an object array holding map id,
            // run time and consumed time in that order.
            object[] args = request.Parameters[1] as object[];

            return new KeyValuePair<string, String>[] 
            { 
                BuildAccessTokenValuePair(),BuildSignatureValuePair(),BuildServerIdValuePair(),BuildDeviceInfoValuePair(),BuildClientIdValuePair(),BuildTimestampValuePair(),
                new KeyValuePair<string, string>("room_id",roomId),
                new KeyValuePair<string, string>("map_id",args[0].ToString()),
                new KeyValuePair<string, string>("rtime",(Convert.ToDouble(args[1])/1000.0).ToString("F3", System.Globalization.CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("consuming_time",(Convert.ToDouble(args[2])/1000.0).ToString("F3", System.Globalization.CultureInfo.InvariantCulture))
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            // The reply body is ignored; only its successful parse is reported.
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
