/*
 * Renames the current player. It sends the new name with the shared pairs; when the reply's id
 * matches the current player, it updates the name in two places and refreshes money from the
 * reply.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 修改昵称
    /// </summary>
    public class RageRunChangeNameResultRequestFormatter : RageRunRequestFormatter
    {
        public RageRunChangeNameResultRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v1/role/editname", channel)
        {
        }

        /// <summary>
        /// Unlike the sibling formatters, no client-id pair is included here, and the constructor
        /// uses the base overload without the extra flag.
        /// </summary>
        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
                BuildAccessTokenValuePair(),BuildSignatureValuePair(),BuildServerIdValuePair(),BuildTimestampValuePair(),BuildDeviceInfoValuePair(),
                new KeyValuePair<string,string>("name",request.Parameters[0].ToString())
            };
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONNode node = json["data"];
            String playerId = (String)node["id"];

            // A reply for a different player id is ignored locally but still reported as
            // Successful.
            if (playerId.Equals(MomoClient.CurrentPlayer.Id))
            {
                this.Client.CurrentUser.ChangeName((String)node["name"]);

                // The name is written both through ChangeName on the user and directly onto
                // PlayerInfo, so both copies stay in step.
                this.Client.CurrentUser.PlayerInfo.Name = (String)node["name"];
                RageRunRequestFormatter.ParsePlayerMoney(node, this.Client.CurrentUser.PlayerInfo);
            }

            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }
}
