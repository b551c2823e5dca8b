/*
 * Base class for formatters of requests to the RageRun server. It builds the shared form
 * parameters from the channel, the device and GameSettings, then fills a BestHTTP request with
 * them and adds a signature field last. Replies are checked in order: the HTTP status, then JSON
 * parsing, then the envelope's status. A successful reply goes to SetExpectedResult and a returned
 * error goes to ParseErrorCode. Static helpers turn JSON nodes into player money, awards, player
 * info, items, skill levels and character star data for subclasses. ParseChipItem also writes the
 * chip into the current player and the item database.
 */
namespace LorvaTo.Client.RageRun
{
    using System;
    using System.Collections.Generic;

    using BestHTTP;

    using LorvaTo.Ragerun;

    using SimpleJSON;

    using UnityEngine;

    /// <summary>
    /// RageRun服务器请求格式化器的基类：公共参数、应答外壳的检查和公共数据的解析。
    /// </summary>
    /// <remarks>应答外壳为 {"status":200,"error":"","data":...}；status不为200时为服务器返回的错误。</remarks>
    public abstract class RageRunRequestFormatter : MomoHttpRequestFormatter
    {
        /// <summary>
        /// Compared with the envelope's "status" field, not with the HTTP status code.
        /// </summary>
        public const int StatusSuccessful = 200;

        protected RageRunRequestFormatter(MomoHttpRequestType requestType, string urlFormat, RageRunRequestChannel channel)
            : this(requestType, urlFormat, channel, false)
        {
        }

        protected RageRunRequestFormatter(MomoHttpRequestType requestType, string urlFormat, RageRunRequestChannel channel, bool requiresLogin)
            : base(requestType, urlFormat, channel)
        {
            RageChannel = channel;
            RequiresLogin = requiresLogin;
        }

        protected RageRunRequestChannel RageChannel { get; private set; }

        public bool RequiresLogin { get; private set; }

        #region 公共参数

        protected KeyValuePair<string, string> BuildAccessTokenValuePair()
        {
            // A null token is sent as an empty string, so the field is always present in the form.
            return new KeyValuePair<string, string>("access_token", RageChannel.AccessToken ?? string.Empty);
        }

        protected KeyValuePair<string, string> BuildTimestampValuePair()
        {
            // The current time as whole seconds since the Unix epoch, written as decimal text.
            return new KeyValuePair<string, string>("timestamp", MomoUtility.GetCurrentUnixTimestampSeconds().ToString());
        }

        protected KeyValuePair<string, string> BuildDeviceInfoValuePair()
        {
            return new KeyValuePair<string, string>("device_info", MomoUtility.GetDeviceInfo());
        }

        protected KeyValuePair<string, string> BuildServerIdValuePair()
        {
            // A null server id becomes an empty string, as with the access token.
            return new KeyValuePair<string, string>("server_id", RageChannel.CurrentServerId ?? string.Empty);
        }

        protected KeyValuePair<string, string> BuildDeviceValuePair()
        {
            return new KeyValuePair<string, string>("device", SystemInfo.deviceUniqueIdentifier);
        }

        protected KeyValuePair<string, string> BuildChannelIdValuePair()
        {
            // The channel id comes from GameSettings.UmengChannelId, which starts as "default".
            return new KeyValuePair<string, string>("channel_id", GameSettings.UmengChannelId);
        }

        #endregion

        #region 发送与应答

        public override void BuildWWWForm(MomoRequest request, object requestObject)
        {
            // Requests that are not BestHTTP requests are left to the base class to build.
            HTTPRequest http = requestObject as HTTPRequest;
            if (http == null)
            {
                base.BuildWWWForm(request, requestObject);
                return;
            }

            KeyValuePair<string, string>[] pairs = GetKeyValuePairs(request);
            // The sign parameter is held back in the loop and its own value is never sent. After
            // every other field has been added, a signature computed from the pairs with the
            // settings key is added in its place.
            bool signForStyle = false;
            foreach (KeyValuePair<string, string> pair in pairs)
            {
                if (UrlParameterSign.Equals(pair.Key))
                {
                    signForStyle = true;
                }
                else
                {
                    http.AddField(pair.Key, pair.Value);
                }
            }
            if (signForStyle)
            {
                http.AddField(UrlParameterSign, SignUrlParameters(pairs, (string)Channel.Settings.Key));
            }
        }

        public override void SetResult(object responseObject, MomoRequestResult result)
        {
            string text = null;
            // The status starts at 200, so a WWW with no error, or a response of neither type,
            // goes on to JSON parsing. A WWW error sets the status to 0, which leads to
            // NetworkError below.
            int httpStatus = 200;
            HTTPResponse response = responseObject as HTTPResponse;
            WWW www = responseObject as WWW;
            if (response != null)
            {
                text = response.DataAsText;
                httpStatus = response.StatusCode;
            }
            else if (www != null)
            {
                text = www.text;
                if (!string.IsNullOrEmpty(www.error))
                {
                    httpStatus = 0;
                    result.ErrorCode = www.error;
                }
            }

            // HTTP statuses of 500 and above map to ServerInternalError. Any other status except
            // exactly 200, including 0, 201 and 404, maps to NetworkError, with the code as text
            // (for example "404").
            if (httpStatus >= 500)
            {
                result.ServerResponse = MomoServerResponseType.ServerInternalError;
                result.ErrorCode = httpStatus.ToString();
                return;
            }
            if (httpStatus != 200)
            {
                result.ServerResponse = MomoServerResponseType.NetworkError;
                result.ErrorCode = httpStatus.ToString();
                return;
            }

            JSONNode json;
            try
            {
                // Only FormatException is caught here, so other exceptions leave the method.
                json = JSONNode.Parse(text);
            }
            catch (FormatException ex)
            {
                Debug.LogError("Invalid reply from server: " + text);
                Debug.LogException(ex);
                result.ServerResponse = MomoServerResponseType.InternalError;
                return;
            }
            if (json == null)
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
                return;
            }

            string status = json["status"];
            // A missing or empty status counts as success, so a reply without an envelope still
            // reaches SetExpectedResult. A status of 200 or "200" both pass, because AsInt reads
            // either form as 200.
            if (string.IsNullOrEmpty(status) || json["status"].AsInt == StatusSuccessful)
            {
                SetExpectedResult(json, result);
            }
            else
            {
                // ErrorCode holds the status text, for example "403", and ResultObject holds the
                // server's error message. ParseErrorCode runs last, so an override can change
                // either value.
                result.ServerResponse = MomoServerResponseType.ReturnedError;
                result.ErrorCode = status;
                result.ResultObject = (string)json["error"];
                ParseErrorCode(status, json, result);
            }
        }

        /// <summary>
        /// 处理服务器返回的错误代码；子类可覆盖以处理特定错误。
        /// </summary>
        protected virtual void ParseErrorCode(string error, JSONNode json, MomoRequestResult result)
        {
        }

        #endregion

        #region 公共数据解析

        private static bool Has(JSONNode node, string key)
        {
            // A field counts as present only when its value is non-empty text. A value of "0"
            // counts as present, while a missing key or an empty string does not.
            return node != null && !string.IsNullOrEmpty(node[key].Value);
        }

        private static int[] ParseIds(JSONNode node)
        {
            JSONArray array = node.AsArray;
            List<int> ids = new List<int>();
            for (int i = 0; i < array.Count; i++)
            {
                // Each element is read as an int, and the array order is kept.
                ids.Add(array[i].AsInt);
            }
            return ids.ToArray();
        }

        /// <summary>
        /// 解析玩家的金钱：金币gold_num、钻石diamond、技能点skill_points、体力physical；没有的字段不变。
        /// </summary>
        public static void ParsePlayerMoney(JSONNode node, MomoPlayer player)
        {
            // Only the fields the node carries are changed, so a partial reply updates just those
            // values. The node's horn value, when present, goes to player.horn.
            if (node == null || player == null)
            {
                return;
            }
            if (Has(node, "gold_num"))
            {
                player.Coins = node["gold_num"].AsInt;
            }
            if (Has(node, "diamond"))
            {
                player.Diamonds = node["diamond"].AsInt;
            }
            if (Has(node, "skill_points"))
            {
                player.SkillPoints = node["skill_points"].AsInt;
            }
            if (Has(node, "physical"))
            {
                player.PhysicalPower = node["physical"].AsInt;
            }
            if (Has(node, "horn"))
            {
                player.horn = node["horn"].AsInt;
            }
        }

        /// <summary>
        /// 解析奖励：add_gold、add_diamond、add_exp、add_physical、add_skill_points，以及道具props、角色goods、皮肤skins。
        /// </summary>
        public static MomoPlayerAwardInfo ParsePlayerAward(JSONNode node)
        {
            MomoPlayerAwardInfo award = new MomoPlayerAwardInfo();
            if (node == null)
            {
                return award;
            }
            // The before-game values are derived from the after-game totals minus the amounts
            // added. For example, gold_num 150 with add_gold 50 gives CoinsBeforeGame 100.
            award.CoinsAdded = node["add_gold"].AsInt;
            award.DiamondsAdded = node["add_diamond"].AsInt;
            award.ExperienceAdded = node["add_exp"].AsInt;
            award.PhysicalPowerAdded = node["add_physical"].AsInt;
            award.SkillPoint = node["add_skill_points"].AsInt;
            award.CoinsAfterGame = node["gold_num"].AsInt;
            award.DiamondsAfterGame = node["diamond"].AsInt;
            award.PhysicalPowerAfterGame = node["physical"].AsInt;
            award.CoinsBeforeGame = award.CoinsAfterGame - award.CoinsAdded;
            award.DiamondsBeforeGame = award.DiamondsAfterGame - award.DiamondsAdded;
            award.PhysicalPowerBeforeGame = award.PhysicalPowerAfterGame - award.PhysicalPowerAdded;
            award.reward = node["reward"];

            JSONArray props = node["props"].AsArray;
            for (int i = 0; i < props.Count; i++)
            {
                // The lists are parallel, so index i of PropsID, PropsNum and PropsTime describes
                // one prop. The goods lists work the same way, and skins have no time list.
                award.PropsID.Add(props[i]["id"]);
                award.PropsNum.Add(props[i]["num"]);
                award.PropsTime.Add(props[i]["time"]);
            }
            JSONArray goods = node["goods"].AsArray;
            for (int i = 0; i < goods.Count; i++)
            {
                award.CharacterID.Add(goods[i]["id"]);
                award.CharacterNum.Add(goods[i]["num"]);
                award.CharacterTime.Add(goods[i]["time"]);
            }
            JSONArray skins = node["skins"].AsArray;
            for (int i = 0; i < skins.Count; i++)
            {
                award.SkinID.Add(skins[i]["id"]);
                award.SkinNum.Add(skins[i]["num"]);
            }
            return award;
        }

        /// <summary>
        /// 解析角色信息：名字、等级、经验、金钱、VIP、排名、拥有和选中的物品、技能。
        /// </summary>
        public static void ParsePlayerInfo(JSONNode node, MomoPlayer player)
        {
            if (node == null || player == null)
            {
                return;
            }
            // The name, level and other plain fields are always overwritten. user_id is the
            // exception: it keeps its old value when the node lacks it.
            player.Name = node["name"];
            if (Has(node, "user_id"))
            {
                player.UserId = node["user_id"];
            }
            player.Level = node["level"].AsInt;
            player.Experience = node["exp"].AsInt;
            player.GradeExperience = node["grade_exp"].AsInt;
            player.NextGradeExperience = node["next_grade_exp"].AsInt;
            ParsePlayerMoney(node, player);
            player.vip = node["vip"].AsInt;
            player.Rank = node["rank"].AsInt;
            player.Score = node["score"].AsInt;
            player.Title = node["title"].AsInt;
            player.firstPay = node["first_pay"].AsInt;
            player.inviteCode = node["invite_code"];
            player.PhysicalPowerPaymentType = (MomoPlayerItemPaymentType)node["physical_pay_type"].AsInt;
            player.PhysicalPowerPaymentAmount = node["physical_price"].AsInt;

            // The item list is replaced only when goods is non-empty; an empty goods array keeps
            // the player's current items.
            int[] goods = ParseIds(node["goods"]);
            if (goods.Length > 0)
            {
                player.MyItems.Clear();
                player.SetMyItems(goods);
            }
            int[] selected = ParseIds(node["selected"]);
            foreach (int id in selected)
            {
                player.SetSelectedItem(id);
            }
            JSONArray stars = node["stars"].AsArray;
            for (int i = 0; i < stars.Count; i++)
            {
                MomoPlayerCharacterItem character = player.GetMyItemById(stars[i]["goods_id"].AsInt) as MomoPlayerCharacterItem;
                // For any player other than the current one, the list entry is replaced with a
                // clone and the star is set on the clone. The object the clone was made from stays
                // unchanged.
                if (character != null && player != MomoClient.CurrentPlayer)
                {
                    player.MyItems[player.MyItems.IndexOf(character)] = character = (MomoPlayerCharacterItem)character.Clone();
                }
                if (character != null)
                {
                    character.SetCurrentLevel(stars[i]["star"].AsInt);
                }
            }
            JSONArray skills = node["skills"].AsArray;
            for (int i = 0; i < skills.Count; i++)
            {
                player.UpgradeToNewSkillLevel(ParseSkillLevel(skills[i]));
            }
            JSONArray props = node["props"].AsArray;
            // Props are added only when the player is the current player; otherwise the loop
            // condition fails at once.
            for (int i = 0; i < props.Count && player == MomoClient.CurrentPlayer; i++)
            {
                player.AddShopItem(props[i]["prop_id"], props[i]["time"].AsInt);
            }
            // The node's "effect" value becomes the selected room-enter effect.
            player.SetSelectedShopItem(MomoShopItem.eItemCategory.RoomEnterEffect, node["effect"]);
        }

        /// <summary>
        /// 解析商品：角色（category为1）解析为MomoPlayerCharacterItem。
        /// </summary>
        public static MomoPlayerItem ParseItem(JSONNode node)
        {
            if (node == null || !Has(node, "id"))
            {
                return null;
            }
            int id = node["id"].AsInt;
            int category = node["category"].AsInt;
            MomoPlayerItem item;
            // Category 1 builds a character with its unlock and special-skill data, and every
            // other category builds a plain item. The shared fields below are then set on
            // whichever object was built.
            if (category == (int)MomoPlayerItemCategory.Character)
            {
                MomoPlayerCharacterItem character = new MomoPlayerCharacterItem(id);
                character.UnlockCategory = node["unlock_category"].AsInt;
                character.UnlockRequirement = node["unlock_require"].AsInt;
                character.UnlockedCoinCost = node["unlock_gold"].AsInt;
                character.UnlockedDiamondCost = node["unlock_diamond"].AsInt;
                character.SpecialSkill = node["stunt"];
                character.SpecialSkillName = node["stunt_name"];
                character.SkillDescriptionFormat = node["stunt_des"];
                character.MaxLevelBuffNum = node["buff_id"].AsInt;
                character.MaxLevelBuffData = MomoUtility.StringToFloatArray(node["buff_value"]);
                item = character;
            }
            else
            {
                item = new MomoPlayerItem(id, category);
            }
            item.Name = node["name"];
            item.Code = node["code"];
            item.Stunt = node["stunt"];
            item.Image = node["image"];
            item.Description = node["des"];
            item.Effect = node["effect"];
            item.SortingNumber = node["sort"].AsInt;
            // An item is for sale only when for_sale is exactly 1.
            item.ForSale = node["for_sale"].AsInt == 1;
            item.CoinCost = node["gold_num"].AsInt;
            item.DiamondCost = node["diamond"].AsInt;
            item.Disaccount = node["discount"].AsInt;
            item.PaymentType = (MomoPlayerItemPaymentType)node["pay_type"].AsInt;
            return item;
        }

        /// <summary>
        /// 解析技能等级。
        /// </summary>
        public static MomoPlayerSkillLevel ParseSkillLevel(JSONNode node)
        {
            // A node without an id gives null, and ParsePlayerInfo passes that result straight to
            // UpgradeToNewSkillLevel.
            if (node == null || !Has(node, "id"))
            {
                return null;
            }
            MomoPlayerSkillLevel level = new MomoPlayerSkillLevel(node["id"].AsInt, node["skill_id"].AsInt);
            level.SkillName = node["name"];
            level.SkillImage = node["image"];
            level.Description = node["des"];
            level.Level = node["level"].AsInt;
            level.LastLevel = node["last_level"].AsInt;
            level.NextLevel = node["next_level"].AsInt;
            level.SkillPointsCost = node["skill_points"].AsInt;
            level.CoinCost = node["gold_num"].AsInt;
            level.Power = node["power"].AsInt;
            return level;
        }

        /// <summary>
        /// 解析角色的星级数据。
        /// </summary>
        public static MomoPlayerCharacterItemLevelInfo ParseCharacterItemLevel(JSONNode node)
        {
            // The node must not be null, because this method does not check it.
            MomoPlayerCharacterItemLevelInfo level = new MomoPlayerCharacterItemLevelInfo();
            level.ItemId = node["goods_id"].AsInt;
            level.Level = node["star"].AsInt;
            level.SpecialSkillCD = node["stunt_cd"].AsInt;
            level.SpecialSkillData = MomoUtility.StringToFloatArray(node["stunt_value"]);
            level.UpgradeCoinsCost = node["gold_num"].AsInt;
            level.UpgradeDiamondCost = node["diamond"].AsInt;
            level.UpgradeChipsRequirement = node["fragments"].AsInt;
            return level;
        }

        /// <summary>
        /// 解析碎片，并放入当前玩家的碎片表（以目标角色的id为键）。
        /// </summary>
        protected MomoPlayerChip ParseChipItem(JSONNode node)
        {
            MomoPlayerChip chip = new MomoPlayerChip();
            chip.Name = node["name"];
            chip.Code = node["code"];
            chip.TargetItemId = node["goods_id"].AsInt;
            chip.Amount = node["num"].AsInt;
            // The chip replaces any chip stored under the same key in the current user's Chips.
            // The key is the target id as text, so goods_id 12 gives the key "12". The chip is
            // also attached to that item in ItemsDB when the database has it.
            MomoPlayer player = Client.CurrentUser.PlayerInfo;
            player.Chips[chip.TargetItemId.ToString()] = chip;
            MomoPlayerItem item = Client.ItemsDB.FindById(chip.TargetItemId);
            if (item != null)
            {
                item.SetChips(chip);
            }
            return chip;
        }

        #endregion
    }
}
