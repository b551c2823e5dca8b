/*
 * Clears the player's selected room-enter effect. It posts only the shared pairs and, on any
 * parsed reply, sets that selection to an empty string.
 */
using System;
using System.Collections.Generic;


namespace LorvaTo.Client.RageRun
{
    public class RageRunCancleSelectedEffectRequestFormatter : RageRunRequestFormatter
    {
        public RageRunCancleSelectedEffectRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/role/cancel_effect", channel, false)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, String>[] 
            { 
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair()
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            // The reply body is not inspected, so the local selection is cleared and success
            // reported whatever data contains.
            MomoClient.CurrentPlayer.SetSelectedShopItem(MomoShopItem.eItemCategory.RoomEnterEffect, String.Empty);

            //设置服务端响应
            result.ServerResponse = MomoServerResponseType.Successful;

        }
    }
}
