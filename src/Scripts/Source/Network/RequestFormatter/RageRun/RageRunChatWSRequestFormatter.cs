using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 聊天连接ws请求
    /// </summary>
    public class RageRunChatWSRequestFormatter : RageRunRequestFormatter
    {
        public  RageRunChatWSRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "ws://{0}/im/ws", channel,false)
        {
        }

        override protected string BuildUrl(MomoRequest request)
        {
            string chatHost = this.Client.CurrentServer.ChatServer;

            // Each link in the chain is checked so that a missing user or player info falls back
            // to the server default rather than throwing.
            if (Client.CurrentUser != null
                && Client.CurrentUser.PlayerInfo != null
                && !String.IsNullOrEmpty(Client.CurrentUser.PlayerInfo.MyChatServer))
            {
                chatHost = Client.CurrentUser.PlayerInfo.MyChatServer;
            }

            return String.Format(URLFormat, chatHost);
        }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, String>[] 
            {
                BuildDeviceInfoValuePair(),BuildSignatureValuePair(),BuildAccessTokenValuePair()
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            // Any attempt to parse a reply through this formatter throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
