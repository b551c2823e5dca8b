/*
 * Sends the POST request that buys a prop for the game room and applies the reply to the current
 * player. GetKeyValuePairs joins the base formatter's shared fields (access token, timestamp,
 * client id, signature, device info and server id) with prop_id, which comes from the first
 * request parameter. SetExpectedResult copies the new money from the reply's data node into the
 * current player's info and sets the response type.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 购买房间道具
    /// </summary>
    public class RageRunBuyGameRoomPropRequestFormatter : RageRunRequestFormatter
    {
        public RageRunBuyGameRoomPropRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/role/buy_prop", channel, false)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            //参数：道具ID.
            return new KeyValuePair<string, String>[] 
            { 
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair(),
                new KeyValuePair<string, string>("prop_id", request.Parameters[0].ToString())
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            var d = json["data"];

            // If the reply has no data node, the player's money stays as it was and the call
            // counts as an internal error.
            if (d == null)
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
            }
            else
            {
                //设置新钱数
                RageRunRequestFormatter.ParsePlayerMoney(d, this.Client.CurrentUser.PlayerInfo);//从json中取出金钱并设置。

                //设置服务端响应
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
