/*
 * Asks the chat server which address the current player should use. It sends the id and a
 * signature and, on a non-empty answer, stores it on the player info and marks chat as ready.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 获取聊天连接地址
    /// </summary>
    public class RageRunGetChatAddressRequestFormatter : RageRunRequestFormatter
    {
        public RageRunGetChatAddressRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "http://{0}/addr", channel,false)
        {
        }

        override protected string BuildUrl(MomoRequest request)
        {
            // Always uses the server's default chat host over http; the assigned address this
            // request obtains is what the WebSocket formatter later prefers.
            return String.Format(URLFormat, Client.CurrentServer.ChatServer);
        }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, String>[] 
            {
                new KeyValuePair<string, string>("id",request.Parameters[0].ToString()),BuildSignatureValuePair()
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            // Both a missing data node and an empty string count as failure and leave the previous
            // chat address and ready flag untouched.
            if (json["data"] != null && !String.Empty.Equals((String)json["data"]))
            {
                Client.CurrentUser.PlayerInfo.MyChatServer = (String)json["data"];
                Client.CurrentUser.PlayerInfo.IsChatServerReady = true;
                result.ServerResponse = MomoServerResponseType.Successful;
            }
            else
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
            }
        }
    }
}
