/*
 * Buys physical power with no caller parameters. On a reply with data, it copies the returned
 * money into the current player's info.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 购买体力
    /// </summary>
    public class RageRunBuyPhysicalPowerRequestFormatter : RageRunRequestFormatter
    {
        public RageRunBuyPhysicalPowerRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}//v2/role/buy_physical", channel, false)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            // Only the shared pairs are sent, so request.Parameters is never read here.
            return new KeyValuePair<string, String>[] 
            { 
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair()
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            var d = json["data"];

            // A missing data node yields InternalError and leaves the player's money unchanged.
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
