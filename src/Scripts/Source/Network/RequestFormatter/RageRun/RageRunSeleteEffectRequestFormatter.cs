/*
 * Selects a room-enter effect by posting its prop id. The data string of the reply is recorded as
 * the player's selected effect.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 选择进入效果
    /// </summary>
    public class RageRunSeleteEffectRequestFormatter : RageRunRequestFormatter
    {
        public RageRunSeleteEffectRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/role/effect", channel, false)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, String>[] 
            { 
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair(),
                new KeyValuePair<string, string>("prop_id", request.Parameters[0].ToString()),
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
                // The data node is cast straight to a string, so whatever text the server returns
                // becomes the selection, not necessarily the id sent.
                MomoClient.CurrentPlayer.SetSelectedShopItem(MomoShopItem.eItemCategory.RoomEnterEffect, (String)json["data"]);

                //设置服务端响应
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
