/*
 * Fetches the friend list and rebuilds it. Each entry's online field is decoded into status, room
 * and password, then grade, experience, id, name and dress icon are copied. The whole list
 * replaces the friend list held by MomoCommunication.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 获取好友列表请求-添加好友成功也会返回此请求结果
    /// </summary>
    public class RageRunGetFriendListRequestFormatter : RageRunRequestFormatter
    {
        public RageRunGetFriendListRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v2/friend/lists", channel, false)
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
            SimpleJSON.JSONArray arr = json["data"].AsArray;
            List<MomoCommunication.CommunicationPeople> friendList = new List<MomoCommunication.CommunicationPeople>();

            for (int i = 0; i < arr.Count; i++)
            {
                SimpleJSON.JSONNode node = arr[i];
                MomoCommunication.CommunicationPeople peo = new MomoCommunication.CommunicationPeople();

                // The online value is split on '-': "2-1001-abc" gives status 2, room "1001" and
                // password "abc", while "1" sets only the status. A missing or empty value leaves
                // status, room and password at their defaults.
                if (node["online"] != null)
                {
                    String online = (String)node["online"];

                    if (!String.IsNullOrEmpty(online))
                    {
                        String[] arrs = online.Split('-');

                        if (arrs == null || arrs.Length == 0)
                        {
                            return;
                        }

                        if (arrs.Length > 1)
                        {
                            peo.room = arrs[1];
                        }

                        if (arrs.Length > 2)
                        {
                            peo.password = arrs[2];
                        }

                        // The first segment goes through Int32.Parse, so a non-numeric status
                        // throws FormatException and aborts the whole parse.
                        peo.statu = (MomoCommunication.eCommunicationPeopleStatu)(Int32.Parse(arrs[0]));
                    }
                }

                peo.grade = node["grade"].AsInt;
                peo.exp = node["exp"].AsInt;
                peo.id = (String)node["id"];
                peo.name = (String)node["name"];
                // Like the block list, every entry must carry select_items.dress.icon, since the
                // path is indexed without checks.
                peo.head = (String)node["select_items"]["dress"]["icon"];
                friendList.Add(peo);
            }

            //更新好友列表数据与界面
            MomoCommunication.SetFriendList(friendList);

            //设置服务端响应
            result.ServerResponse = MomoServerResponseType.Successful;

        }
    }
}
