/*
 * Raises a character's star level. It posts the goods id, applies the returned star to the
 * matching owned character, refreshes money from the reply, and returns the character object.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 升级角色星数
    /// </summary>
    public class RageRunUpgradeStarRequestFormatter : RageRunRequestFormatter
    {
        public RageRunUpgradeStarRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/role/strengthen", channel, false)
        {

        }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            //参数：角色ID。

            return new KeyValuePair<string, String>[]
            {
                BuildAccessTokenValuePair(),BuildTimestampValuePair(),BuildClientIdValuePair(),BuildSignatureValuePair(),BuildDeviceInfoValuePair(),BuildServerIdValuePair(),
                new KeyValuePair<string, string>("goods_id",request.Parameters[0].ToString()),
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
                int id = d["goods_id"].AsInt;
                int star = d["star"].AsInt;
                // The character is looked up among those the current player owns by the id in the
                // reply, not the one sent.
                MomoPlayerCharacterItem mci = MomoClient.CurrentPlayer.GetMyCharacterByID(id);
                mci.UpgradeToLevel(star);

                //设置新钱数
                RageRunRequestFormatter.ParsePlayerMoney(d, this.Client.CurrentUser.PlayerInfo);//从json中取出金钱并设置。

                //缓存结果
                result.ResultObject = mci;
                //设置服务端响应
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
    }
}
