/*
 * Sends the POST request that buys items and applies the reply to the current player. The request
 * adds pay_type, goods_id and num to the base formatter's shared fields; they come from the first
 * three request parameters, in that order. From the reply, data.info updates the money. The bought
 * id in data.items goes to the player's items when ItemsDB knows it, and otherwise to the shop
 * items together with data.items.time.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 购买道具
    /// </summary>
    public class RageRunBuyItemsRequestFormatter : RageRunRequestFormatter
    {
        public RageRunBuyItemsRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v1/role/buy_item", channel, false)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            //参数：支付方式,道具ID,数量.
            MomoPlayerItemPaymentType type = (MomoPlayerItemPaymentType)request.Parameters[0];
            // pay_type is "0" for COIN and "1" for any other payment type. Parameters[1] and [2]
            // are sent as their ToString text.
            return new KeyValuePair<string, String>[] 
            { 
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair(),
                new KeyValuePair<string,string>("pay_type",(type == MomoPlayerItemPaymentType.COIN ? 0:1).ToString()),
                new KeyValuePair<string, string>("goods_id", request.Parameters[1].ToString()),
                new KeyValuePair<string, string>("num", request.Parameters[2].ToString())
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            var d = json["data"];

            // Without a data node, nothing about the player changes.
            if (d == null)
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
            }
            else
            {
                //设置新钱数
                RageRunRequestFormatter.ParsePlayerMoney(d["info"], this.Client.CurrentUser.PlayerInfo);
                //设置已拥有的道具
                if (this.Client.ItemsDB.FindById(d["items"]["id"].AsInt) != null)
                {
                    this.Client.CurrentUser.PlayerInfo.AddItem(d["items"]["id"].AsInt);
                }
                else
                {
                    this.Client.CurrentUser.PlayerInfo.AddShopItem(d["items"]["id"], d["items"]["time"].AsInt);
                }

                //设置服务端响应
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
