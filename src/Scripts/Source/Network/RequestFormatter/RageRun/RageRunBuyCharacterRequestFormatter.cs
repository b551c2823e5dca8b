/*
 * Buys a character with coins or another currency. Four caller parameters are turned into form
 * fields. On a reply with data, the reply's balances update the current player's money and owned
 * items. A payment-info object holding the bought id and the remaining coins, diamonds and skill
 * points is returned.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 购买角色
    /// </summary>
    public class RageRunBuyCharacterRequestFormatter : RageRunRequestFormatter
    {
        public RageRunBuyCharacterRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v1/role/buy", channel, false)
        { }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            // Parameters[0] is unboxed with an (int) cast, so it must hold an int before being
            // read as a payment type.
            MomoPlayerItemPaymentType type = (MomoPlayerItemPaymentType)((int)request.Parameters[0]);
            return new KeyValuePair<string, String>[] 
            { 
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair(),
                new KeyValuePair<string,string>("pay_type",(type == MomoPlayerItemPaymentType.COIN ? 0:1).ToString()),
                new KeyValuePair<string, string>("goods_id", request.Parameters[1].ToString()),
                new KeyValuePair<string, string>("type", request.Parameters[2].ToString()),
                new KeyValuePair<string, string>("num", request.Parameters[3].ToString())
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            var d = json["data"];

            // Without a data node the reply is an InternalError and no player state is touched.
            if (d == null)
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
            }
            else
            {
                SimpleJSON.JSONNode items = d["items"];
                SimpleJSON.JSONNode p = d["info"];
                // Balances come from data.info, while the bought item's id comes from data.items.
                int remainingDiamonds = p["diamond"].AsInt;
                int remainingGolds = p["gold_num"].AsInt;
                int id = items["id"].AsInt;
                int remainingSkillpoints = p["skill_points"].AsInt;

                MomoPlayerItemPaymentInfo pii = new MomoPlayerItemPaymentInfo();
                pii.Items = new int[] { id };
                pii.RemainingCoins = remainingGolds;
                pii.RemainingDiamonds = remainingDiamonds;
                pii.RemainingSkillpoints = remainingSkillpoints;

                //设置新钱数
                RageRunRequestFormatter.ParsePlayerMoney(p, this.Client.CurrentUser.PlayerInfo);
                //设置已拥有角色列表
                this.Client.CurrentUser.PlayerInfo.SetMyItems(pii.Items);

                //缓存结果
                result.ResultObject = pii;
                //设置服务端响应
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
