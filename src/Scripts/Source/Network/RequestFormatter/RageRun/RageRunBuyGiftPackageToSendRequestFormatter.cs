/*
 * Buys a gift package to give to another user. It posts the target user id and gift id with the
 * shared pairs, then refreshes the player's money from the reply's data node.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 购买礼包用于赠送
    /// </summary>
    public class RageRunBuyGiftPackageToSendRequestFormatter : RageRunRequestFormatter
    {
        public RageRunBuyGiftPackageToSendRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/give/gift", channel, false)
        { }

        /// <summary>
        /// Parameters[0] is the receiving user's id and Parameters[1] the gift id; both are sent
        /// through ToString().
        /// </summary>
        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            //参数：用户ID,礼包ID.
            return new KeyValuePair<string, String>[] 
            { 
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair(),
                new KeyValuePair<string, string>("id",request.Parameters[0].ToString()),
                new KeyValuePair<string, string>("gift_id",request.Parameters[1].ToString()),
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            var d = json["data"];

            //设置新钱数
            RageRunRequestFormatter.ParsePlayerMoney(d, this.Client.CurrentUser.PlayerInfo);//从json中取出金钱并设置。

            // Only the presence of the data node decides the response type. A missing node gives
            // InternalError, any other value gives Successful.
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
