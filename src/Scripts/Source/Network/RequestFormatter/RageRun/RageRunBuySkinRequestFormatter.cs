/*
 * Buys one skin by code. The reply's money goes into the player's info. The reply's role and skin
 * codes locate the local skin object, which gets the returned expiry time and is added to the
 * current player.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 购买皮肤
    /// </summary>
    public class RageRunBuySkinRequestFormatter : RageRunRequestFormatter
    {
        public RageRunBuySkinRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/role/buy_skin", channel, false)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, String>[]
            {
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair(),
                new KeyValuePair<string, string>("code",request.Parameters[0].ToString()),
                new KeyValuePair<string,string>("num","1")
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            var d = json["data"];

            if (d == null)
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
            }
            else
            {
                //设置新钱数
                RageRunRequestFormatter.ParsePlayerMoney(d, this.Client.CurrentUser.PlayerInfo);

                // The reply's code must match a character item known locally, and skin.code a skin
                // of that item, for both lookups to return objects.
                string roleID = (string)d["code"];
                string skeletonID = (string)d["skin"]["code"];
                MomoPlayerCharacterItem mci = MomoPlayerCharacterItem.FindCharacterItemByCode( (string) d["code"]);
                MomoPlayerCharacterSkin mcs = mci.FindSkin(skeletonID);
                // The expiry from skin.time is written onto the shared skin object before it is
                // added to the player.
                mcs.ExpireTime = d["skin"]["time"].AsInt;

                MomoClient.CurrentPlayer.AddSkin(mcs);

                //设置服务端响应
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
