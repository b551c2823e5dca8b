/*
 * Fetches the block list and rebuilds it locally. Each entry's id, name and dress icon become a
 * CommunicationPeople, and the full list replaces the block list held by MomoCommunication.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 获取黑名单
    /// </summary>
    public class RageRunGetBlackListRequestFormatter : RageRunRequestFormatter
    {
        public RageRunGetBlackListRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v2/black/list", channel, false)
        {
        }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            List<KeyValuePair<string, string>> paramters = new List<KeyValuePair<string, string>>();
            paramters.Add(BuildAccessTokenValuePair());
            paramters.Add(BuildTimestampValuePair());
            paramters.Add(BuildDeviceInfoValuePair());
            paramters.Add(BuildClientIdValuePair());
            paramters.Add(BuildSignatureValuePair());
            paramters.Add(BuildServerIdValuePair());

            return paramters.ToArray();
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            // The data field must be an array; each element must carry select_items.dress.icon,
            // since the path is indexed without checks.
            SimpleJSON.JSONArray arr = json["data"].AsArray;
            List<MomoCommunication.CommunicationPeople> blackList = new List<MomoCommunication.CommunicationPeople>();

            for (int i = 0; i < arr.Count; i++)
            {
                SimpleJSON.JSONNode node = arr[i];
                MomoCommunication.CommunicationPeople black = new MomoCommunication.CommunicationPeople();
                black.id = (String)node["id"];
                black.name = (String)node["name"];
                black.head = (String)node["select_items"]["dress"]["icon"];
                blackList.Add(black);
            }
            //更新黑名单列表数据与界面
            MomoCommunication.SetBlackList(blackList);

            //设置服务端响应
            result.ServerResponse = MomoServerResponseType.Successful;

        }
    }
}
