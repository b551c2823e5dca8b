/*
 * Loads the game's configuration from the server and rebuilds client-side catalogues. Diamond
 * purchase options and most props become shop items. Props with category 1 and all traps become
 * in-game item entries. Skins are rebuilt into the skin database and attached to their characters.
 * While skins are present, tasks, achievements and gift packages are also parsed from locally
 * loaded config text. Finally the general key/value pairs are copied into the global config.
 */
using System;
using System.Collections.Generic;
using LorvaTo.Ragerun;

namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// 获取配置
    /// </summary>
    public class RageRunConfigRequestFormatter : RageRunRequestFormatter
    {
        public RageRunConfigRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v2/config", channel, false)
        {

        }

        override protected KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            // The config request carries no query parameters.
            return new KeyValuePair<string, String>[0];
        }

        override protected void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONNode data = json["data"];
            // Each section is read with AsArray. The loops below call Count on prop, trap, pay and
            // general without a null check, so the server must send those four arrays.
            SimpleJSON.JSONArray RawProps = data["prop"].AsArray;
            SimpleJSON.JSONArray RawTraps = data["trap"].AsArray;
            SimpleJSON.JSONArray RawPays = data["pay"].AsArray;
            SimpleJSON.JSONArray RawSkins = data["skin"].AsArray;
            SimpleJSON.JSONArray RawGenerals = data["general"].AsArray;//通用配置


            // Only Client.Items is cleared at the start. Shop items are added through
            // MomoShopItem.AddOneItem, which this method never clears.
            this.Client.Items.Clear();

            // Each pay entry becomes a shop item: rmb is stored as money and diamond as effect.
            // Both are formatted into the description, e.g. rmb 6 and diamond 60 feed the two
            // placeholders of DialogBuyDiamondFormat.
            for (int i = 0; i < RawPays.Count; i++)
            {
                MomoShopItem mi = new MomoShopItem();
                mi.category = 99; //钻石支付方式
                mi.paytype = 2;
                mi.forsale = 1;
                mi.money= RawPays[i]["rmb"].AsInt;
                mi.effect = RawPays[i]["diamond"].AsInt;
                mi.icon = (String)RawPays[i]["icon"];
                mi.id = (String)RawPays[i]["id"];

                mi.description = String.Format( GUIMessages.DialogBuyDiamondFormat , mi.money,mi.effect);
                mi.name = "钻石";

                //添加进道具商店列表。这只是数据，并没有关联到界面。
                MomoShopItem.AddOneItem(mi);
            }

            // Props split on category: category 1 becomes a MomoItem with solo and team duration
            // and chance, while every other category becomes a shop item.
            for (int i = 0; i < RawProps.Count; i++)
            {
                SimpleJSON.JSONNode node = RawProps[i];
                int propId;
                float duration;
                String chance;
                int startFlat;

                propId = node["prop_id"].AsInt;
                duration = node["duration"].AsFloat;
                chance = (String)node["chance"];
                startFlat = node["category"].AsInt;

                if (startFlat == 1)
                {
                    float durationTeam;
                    String chanceTeam;

                    durationTeam = node["team_duration"].AsFloat;
                    chanceTeam = (String)node["team_chance"];
                    // The item is built with a null second argument, then filled through SetData
                    // and SetDataTeam before being added to Client.Items.
                    MomoItem tt = new MomoItem(propId,null);

                    tt.SetData(duration, chance);
                    tt.SetDataTeam(durationTeam, chanceTeam);
                    this.Client.Items.Add(tt);
                }
                else
                {
                    MomoShopItem mi = new MomoShopItem();
                    mi.category = node["category"].AsInt;//类别
                    mi.forsale = node["for_sale"].AsInt;//出售状态
                    mi.paytype = node["pay_type"].AsInt;//支付类别
                    mi.coin = node["gold_num"].AsInt;//费用-游戏币
                    mi.diamond = node["diamond"].AsInt;//费用-钻石
                    mi.discount = node["discount"].AsInt;//当前折扣
                    mi.num = node["num"].AsInt;//数量
                    mi.status = node["status"].AsInt;//开启状态
                    mi.vip = node["vip"].AsInt;//VIP限制
                    mi.sortno = (string)node["sort_no"];

                    // A missing effect leaves mi.effect at its default. A comma list keeps only
                    // the first value, e.g. "1.5,3" gives 1.5 via Convert.ToSingle, and a single
                    // value is read with AsFloat.
                    if (node["effect"] != null)
                    {
                        if (((string)node["effect"]).Contains(","))
                        {
                            string[] sp = ((string)node["effect"]).Split(',');
                            mi.effect = Convert.ToSingle(sp[0]);
                        }
                        else { mi.effect = node["effect"].AsFloat; }
                    }

                    // The shop item id is the prop_id as text, unlike the item branch, which uses
                    // it as an int.
                    mi.id = (String)node["prop_id"];
                    mi.name = (String)node["name"];
                    mi.icon = (String)node["icon"];
                    mi.description = (String)node["description"];

                    //添加进道具商店列表。这只是数据，并没有关联到界面。
                    MomoShopItem.AddOneItem(mi);
                }
            }

            // Each trap becomes a MomoItem from trap_id with its value string passed to SetData;
            // traps share Client.Items with category-1 props.
            for (int i = 0; i < RawTraps.Count; i++)
            {
                SimpleJSON.JSONNode node = RawTraps[i];
                int trapId;

                trapId = node["trap_id"].AsInt;
                String chance = (String)node["value"];
                MomoItem tt = new MomoItem(trapId, null);
                tt.SetData(chance);
                this.Client.Items.Add(tt);
            }



            // The skin database, tasks, achievements and gift packages are all handled inside this
            // branch. A config without a skin array skips all of them.
            if (RawSkins != null)
            {
                this.Client.SkinsDB.Clear();//清空上次的数据
                for (int i = 0; i < RawSkins.Count; i++)
                {
                    SimpleJSON.JSONNode node = RawSkins[i];
                    MomoPlayerCharacterSkin skin = new MomoPlayerCharacterSkin();
                    skin.Code = (String)node["Code"];
                    skin.Name = (String)node["Name"];
                    skin.OriginalCode = (String)node["RoleCode"];
                    if (node["LifeTime"] != null)
                    {
                        skin.ValidTime = node["LifeTime"].AsInt;
                    }
                    skin.CoinPrice = node["Gold"].AsInt;
                    skin.DiamondPrice = node["Diamond"].AsInt;
                    skin.Icon = (String)node["Icon"];
                    skin.sortno = node["sortno"].AsInt;

                    // Skins are keyed by Code; the skin is also attached to its character when
                    // RoleCode matches a known character item, and skipped there otherwise.
                    this.Client.SkinsDB.Add(skin.Code, skin);

                    MomoPlayerCharacterItem mci = MomoPlayerCharacterItem.FindCharacterItemByCode(skin.OriginalCode);
                    if (mci != null)
                    {
                        mci.AddSkin(skin);
                    }
                }

                // Tasks come from a locally loaded config value rather than the server reply.
                // Empty or missing text skips task parsing.
                String res0 = ResourceLoader.LoadConfigValue("MomoTask");

                if (!String.IsNullOrEmpty(res0))
                {
                    //解析任务数据
                    SimpleJSON.JSONNode d0 = SimpleJSON.JSONNode.Parse(res0);
                    // The text must parse as a JSON array; each element's fields are copied into a
                    // MomoTask handed to UpdateTotalDatas.
                    SimpleJSON.JSONArray TaskArray = d0.AsArray;

                    for (int i = 0; i < TaskArray.Count; i++)
                    {
                        MomoTask task = new MomoTask();
                        task.id = (string)TaskArray[i]["id"];
                        task.name = (string)TaskArray[i]["name"];
                        task.hard = (string)TaskArray[i]["hard"];
                        task.reward = (string)TaskArray[i]["rewID"];
                        task.des = (string)TaskArray[i]["Des"];
                        MomoTask.UpdateTotalDatas(task);
                    }
                }


                // Achievements follow the same local-config pattern: the text is parsed as an
                // array and each entry is passed to UpdateTotalDatas.
                String res1 = ResourceLoader.LoadConfigValue("MomoAchievement");

                if (!String.IsNullOrEmpty(res1))
                {
                    //解析成就数据
                    SimpleJSON.JSONNode d1 = SimpleJSON.JSONNode.Parse(res1);
                    SimpleJSON.JSONArray achieveArray = d1.AsArray;

                    for (int i = 0; i < achieveArray.Count; i++)
                    {
                        MomoAchieve moa = new MomoAchieve();
                        moa.id = (string)achieveArray[i]["id"];
                        moa.rely = (string)achieveArray[i]["rely"];
                        moa.berely =(string)achieveArray[i]["berely"];
                        moa.name = (string)achieveArray[i]["aName"];
                        moa.icon = (string)achieveArray[i]["icon"];
                        moa.reward = (string)achieveArray[i]["rewID"];
                        moa.des = (string)achieveArray[i]["Des"];
                        moa.atype = achieveArray[i]["aType"].AsInt;
                        moa.dp = achieveArray[i]["dp"].AsInt;
                        MomoAchieve.UpdateTotalDatas(moa);
                    }
                }

                // Gift packages from local config become shop items with only id, icon, name,
                // content as description, vip and diamond price set.
                String res2 = ResourceLoader.LoadConfigValue("MomoShopGiftPackage");

                if (!String.IsNullOrEmpty(res2))
                {
                    SimpleJSON.JSONNode shopgifts = SimpleJSON.JSONNode.Parse(res2);
                    SimpleJSON.JSONArray shopgisftsArray = shopgifts.AsArray;

                    for (int i = 0; i < shopgisftsArray.Count; i++)
                    {
                        MomoShopItem mi = new MomoShopItem();

                        mi.id = (string)shopgisftsArray[i]["id"];
                        mi.icon = (string)shopgisftsArray[i]["icon"];
                        mi.name = (string)shopgisftsArray[i]["name"];
                        mi.description = (string)shopgisftsArray[i]["content"];
                        mi.vip =shopgisftsArray[i]["vip"].AsInt;
                        mi.diamond = shopgisftsArray[i]["diamond"].AsInt;

                        mi.category = 13;//礼包

                        MomoShopItem.AddOneItem(mi);
                    }
                }
            }


            // General entries are written by indexer, so a repeated key keeps the value of its
            // last occurrence.
            for (int i = 0; i < RawGenerals.Count; i++)
            {
                SimpleJSON.JSONNode node = RawGenerals[i];
                String key = (String)node["key"];
                String value = (String)node["value"];
                this.Client.GlobalConfig[key] = value;
            }

            result.ServerResponse = MomoServerResponseType.Successful;

        }
    }
}
