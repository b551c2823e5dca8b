// Stand-in for RageRun's game server: the HTTP API the request formatters call. State is kept in memory; every
// answer is computed from the request. Replies are {"status":200,"error":"","data":...}; another status is an error.
// Orders are never paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RageRun.Server
{
	public class Account { public string UserId, Username, Password, Token, OtherId = ""; public Role Role; }

	public class Role
	{
		public string Id, UserId, Name, InviteCode, UsedInviteCode = "";
		public int Gold = 1000, Diamond = 10, SkillPoints = 5, Physical = 20, Level = 1, Exp, Score, Rank, FirstPay;
		public int PhysicalBought, DailyPhysicalGot, Invited, Horn;
		public List<int> Goods = new List<int> { 101 }, Selected = new List<int> { 101 };
		public List<string> Maps = new List<string>(RageRunApi.FreeMaps);
		public List<string> Skins = new List<string>();
		public string Skin = "", Effect = "";
		public Dictionary<int, int> Skills = new Dictionary<int, int>(), Stars = new Dictionary<int, int> { { 101, 1 } }, Fragments = new Dictionary<int, int>();
		/// <summary>The shop's props the role holds, by id, with their count.</summary>
		public Dictionary<string, int> Props = new Dictionary<string, int>();
		/// <summary>When each of the role's props expires, by id, in Unix seconds.</summary>
		public Dictionary<string, long> Expires = new Dictionary<string, long>();
		public List<Mail> Mails = new List<Mail>();
		public List<string> Friends = new List<string>(), Black = new List<string>(), Applies = new List<string>(), Gifts = new List<string>();
		public List<int> CheckinDays = new List<int>();
		public string LastCheckin = "", PhysicalDay = "";
		public Dictionary<string, int> TaskStatus = new Dictionary<string, int>(), AchieveStatus = new Dictionary<string, int>();
	}

	public class Mail { public int Id, Status; public string Title, Content, Attachments, Cate = "1", From = "GM"; public long Created; }

	public class Order { public string No, RoleId, PayCode; public int Num, Status; }

	/// <summary>A player's finish in a race's record (/v1/role/end, in finishing order), with his result once paid.</summary>
	public class Finish { public string RoleId, Time; public int Rank; public JObj Result; }

	/// <summary>A good of the shop: characters (category 1), effects (2), items (3), maps (4), sold for coins (pay type 1)
	/// or diamonds (0). A character has its special skill ("01".."10"), the skill's description format (its star's skill
	/// values as arguments) and the buff of its top star.</summary>
	public class Good { public int Id, Category, Gold, Diamond, PayType = 1, Buff; public string Name, Code, Skill = "", SkillFormat = "", BuffValue = ""; }

	public class RageRunApi
	{
		readonly GameServer server;
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public readonly Dictionary<string, Role> Roles = new Dictionary<string, Role>();
		public readonly Dictionary<string, Order> Orders = new Dictionary<string, Order>();
		/// <summary>The race records by room id: the Photon server reports each finish there.</summary>
		public readonly Dictionary<string, List<Finish>> Races = new Dictionary<string, List<Finish>>();
		public readonly List<string> Events = new List<string>(), GmMails = new List<string>(), PushTokens = new List<string>(), Pushes = new List<string>();
		/// <summary>The system table the game ships (MomoSystemData: key=value lines).</summary>
		public readonly Dictionary<string, string> Systems = SystemTable();
		public readonly List<Good> Goods = new List<Good>
		{
			new Good { Id = 101, Category = 1, Name = "WhiteMan", Code = "WhiteMan", Skill = "03", SkillFormat = "Speeds up for {0} s", Buff = 1, BuffValue = "1,2" },
			new Good { Id = 102, Category = 1, Name = "Wangnimei", Code = "Wangnimei", Gold = 3000, Diamond = 8, PayType = 0, Skill = "06", SkillFormat = "Shrugs off props for {1} s", Buff = 3, BuffValue = "2" },
			new Good { Id = 103, Category = 1, Name = "Honey", Code = "Honey", Gold = 800, Diamond = 8, Skill = "10", SkillFormat = "Blocks a prop within {0} s and keeps it", Buff = 1, BuffValue = "1,3" },
			new Good { Id = 201, Category = 2, Name = "Flame", Code = "e01", Gold = 500, Diamond = 5 },
			new Good { Id = 301, Category = 3, Name = "Shield", Code = "p01", Gold = 200, Diamond = 2 },
		};
		/// <summary>The game's own map table (src/Resources/_Config/MomoMapData): UC 0 free, 1 sold for UCData gold, 2 for diamonds.</summary>
		static readonly System.Text.Json.JsonElement[] MapTable = System.Text.Json.JsonDocument.Parse(Shipped("MomoMapData.txt")).RootElement.EnumerateArray().ToArray();
		public static readonly string[] FreeMaps = MapTable.Where(m => m.GetProperty("UC").GetInt32() == 0).Select(m => m.GetProperty("ID").GetString()).ToArray();
		/// <summary>Skins by code, with the code of their character.</summary>
		public readonly Dictionary<string, string> Skins = new Dictionary<string, string> { { "k01", "WhiteMan" }, { "k03", "Honey" } };
		/// <summary>The props (category 1: effect time, then the chance of each rank) and traps (their values) of the race,
		/// by PropsType value, as the first commit's built-in rows in PropsSetting give them.</summary>
		public static readonly string[] PropsTable = { "2|15,10,4,0,0,0,0", "2|4,5,6,8,8,8,8", "3|15,10,4,0,0,0,0", "5|3,3,6,10,10,10,10", "2.5|2,4,7,8,8,8,8", "6|1,4,4,0,0,0,0",
			"10|5,6,6,7,7,7,7", "2|5,6,7,8,8,8,8", "7.5|5,6,6,7,7,7,7", "6|8,6,5,2,2,2,2", "12|5,5,6,8,8,8,8", "3|1,4,7,0,0,0,0", "4|2,4,4,8,8,8,8", "4.5|6,6,7,7,7,7,7", "1.5|5,6,7,8,8,8,8",
			"3.3|1,3,5,7,7,7,7", "6.5|0,0,1,8,8,8,8", "10|15,10,5,0,0,0,0", "0|2,2,3,4,4,4,4", "1.5", "1", "1", "3,1.5", "3,1,25,20", "0", "4,0.7", "1,0.5", "20", "15", "2", "1.5", "10",
			"1", "5", "1", "2", "1", "1", "1", "1", "2", "2", "5|5,5,5,5,5,5,5", "5|5,5,5,5,5,5,5", "3|5,5,5,5,5,5,5", "3", "1.5", "1", "1", "1", "1" };
		public const int MaxStar = 3;
		/// <summary>The shop's props: id, category (5 rename card, 6 horn, 2/3 experience and gold cards (the goods 201 and 301), 8 stamina, 7 gold
		/// for diamonds, 10 room props, 11 enter-room effects), pay type (0 diamonds, 1 coins), price, count, effect, name, icon.</summary>
		public static readonly string[] ShopTable = { "501|5|0|5|1|0|Rename card|rename", "601|6|0|2|1|5|Horn|horn", "201|2|1|500|1|1.5|Flame|e01", "301|3|1|200|1|1.5|Shield|p01",
			"801|8|0|2|1|10|Stamina|physical", "701|7|0|10|1|1000|Bag of gold|coin", "1001|10|1|50|1|1|Flower|flower", "1002|10|0|1|1|1|Egg|egg", "1101|11|0|10|1|7|Rainbow entrance|RoomEffect02" };
		public static readonly string[] SkillNames = { "Jump", "Speed", "SpeedReducingProps", "StunningProps", "GroupProps", "BuffProps" };
		/// <summary>The tasks (1 a race finished, 2 a prop used in a single race, 3 a race finished with a friend) and the
		/// achievements (1 the first race, 2 a friend invited) the game ships (MomoTask, MomoAchievement), with their rewards.</summary>
		public static readonly Dictionary<string, string> Tasks = ShippedRewards("MomoTask.txt"), Achievements = ShippedRewards("MomoAchievement.txt");
		public const int SkinGold = 400, PhysicalDiamond = 2, PhysicalPerBuy = 10, StarGold = 500, SkillPointCost = 1, RenameDiamond = 5;
		public const string GiftCode = "RAGERUN2026";
		/// <summary>The shop's gift packages the game ships (MomoShopGiftPackage), by id, with their price in diamonds.</summary>
		public static readonly Dictionary<string, int> GiftPackages = System.Text.Json.JsonDocument.Parse(Shipped("MomoShopGiftPackage.txt")).RootElement.EnumerateArray().ToDictionary(g => g.GetProperty("id").GetString(), g => g.GetProperty("diamond").GetInt32());
		public readonly Dictionary<string, string> Notices = new Dictionary<string, string> { { "Welcome", "RageRun notice" } };
		int nextId = 1000;

		public RageRunApi(GameServer server)
		{
			this.server = server;
			Func<System.Text.Json.JsonElement, string, int> n = (m, key) => m.GetProperty(key).GetInt32();
			Goods.AddRange(MapTable.Where(m => n(m, "UC") == 1 || n(m, "UC") == 2).Select((m, i) => new Good { Id = 401 + i, Category = 4, Name = m.GetProperty("DN").GetString(), Code = m.GetProperty("ID").GetString(),
				PayType = 2 - n(m, "UC"), Gold = n(m, "UC") == 1 ? n(m, "UCData") : 0, Diamond = n(m, "UC") == 2 ? n(m, "UCData") : 0 }));
			var r = server.Routes;
			// the lowest client version the server takes: the setting RAGERUN_VERSION, by default the game's own (TitleScreenVC's)
			string version = Environment.GetEnvironmentVariable("RAGERUN_VERSION") ?? "1.1.10.1";
			r["/v1/index/version"] = q => Ok(new JObj("ip", Base, "version", version, "goods", "1", "skill_levels", "1", "resversion", server.Bundles.Version, "resserver", server.Bundles.Url, "pp", Base, "notice", 1, "nu", Base + "/notice", "and_code", "guest;zc"));
			r["/v1/index/servers"] = q => Ok(new[] { new JObj("id", 1, "name", "Local", "host", Base, "begin_time", 0, "repair_begin_time", 0, "repair_end_time", 0, "platform", "android", "im", Host, "game", Host, "status", 0, "recommend", 2) });
			r["/v1/passport/quickstart"] = QuickStart;
			r["/v1/passport/login"] = Login;
			r["/v2/passport/register"] = Register;
			r["/v2/passport/invite_code"] = q => Roles.Values.Any(x => x.InviteCode == q["invite_code"]) ? Ok(new JObj()) : Fail(404, "no such invitation code");
			r["/v2/passport/bind_token"] = q => WithRole(q, role => { PushTokens.Add(q["device_token"]); return Ok(new JObj()); });
			r["/v1/goods/all"] = q => Ok(Goods.Select(GoodJson).ToList(), new JObj("stars", StarsJson()));
			r["/addr"] = q => Ok(Host);
			r["/v1/skilllevel/all"] = q => Ok(SkillNames.SelectMany((n, s) => Enumerable.Range(1, 5).Select(l => SkillJson(s + 1, l))).ToList());
			r["/v2/config"] = q => Ok(new JObj("prop", PropsTable.Select(p => p.Split('|')).Select((p, i) => p.Length < 2 ? null : new JObj("prop_id", i, "category", 1, "duration", p[0], "chance", p[1], "team_duration", p[0], "team_chance", p[1])).Where(p => p != null)
				.Concat(ShopTable.Select(p => p.Split('|')).Select(p => new JObj("prop_id", p[0], "category", Int(p[1]), "for_sale", 1, "pay_type", Int(p[2]), "gold_num", p[2] == "1" ? Int(p[3]) : 0, "diamond", p[2] == "0" ? Int(p[3]) : 0, "num", Int(p[4]), "effect", p[5], "status", 1, "vip", 0, "sort_no", p[0], "name", p[6], "icon", p[7], "description", p[6]))).ToList(),
				"trap", PropsTable.Select((p, i) => p.Contains('|') ? null : new JObj("trap_id", i, "value", p)).Where(p => p != null).ToList(), "pay", new[] { new JObj("id", "pay1", "rmb", 6, "diamond", 60, "icon", "d1") },
				"skin", Skins.Select(k => new JObj("Code", k.Key, "Name", k.Key, "RoleCode", k.Value, "LifeTime", 0, "Gold", SkinGold, "Diamond", 0, "Icon", k.Key, "sortno", 1)).ToList(), "general", new object[0]));
			r["/v2/role/exist"] = q => WithAccount(q, a => Ok(new JObj("token", a.Token, "exist", a.Role == null ? 0 : 1)));
			r["/v2/role/new"] = CreateRole;
			r["/v1/role/info"] = q => WithRole(q, role => Ok(RoleJson(role, true)));
			r["/v2/role/show"] = q => Find(q["id"], role => Ok(RoleJson(role, false)));
			// shop
			r["/v1/role/buy"] = q => WithRole(q, role => Buy(role, q["goods_id"], q["pay_type"], new[] { 1 }));
			r["/v1/role/buy_item"] = q => WithRole(q, role => ShopProp(q["goods_id"]) == null ? Buy(role, q["goods_id"], q["pay_type"], new[] { 2, 3 }) : BuyProp(role, ShopProp(q["goods_id"]), Math.Max(1, Int(q["num"]))));
			r["/v2/role/buy_prop"] = q => WithRole(q, role => { var p = ShopProp(q["prop_id"]); return p == null || p[1] != "10" ? Fail(404, "no such room prop") : PayProp(role, p, 1, () => Ok(Money(role))); });
			r["/v2/role/buy_map"] = q => WithRole(q, role => Buy(role, Goods.Where(g => g.Code == q["id"]).Select(g => g.Id.ToString()).FirstOrDefault(), Goods.Any(g => g.Code == q["id"] && g.PayType == 0) ? "1" : "0", new[] { 4 }));
			r["/v2/role/buy_skin"] = q => WithRole(q, role => !Skins.ContainsKey(q["code"]) ? Fail(404, "no such skin") : role.Skins.Contains(q["code"]) ? Fail(409, "already owned") : Pay(role, SkinGold * Math.Max(1, Int(q["num"])), 0, () => { role.Skins.Add(q["code"]); var m = Money(role); m.Add("skin", new JObj("code", q["code"], "time", 0)); m.Add("code", Skins[q["code"]]); return Ok(m); }));
			r["/v2/give/gift"] = q => WithRole(q, role => Find(q["id"], friend => !role.Friends.Contains(friend.Id) ? Fail(403, "not a friend") : !GiftPackages.ContainsKey(q["gift_id"]) ? Fail(404, "no such gift package") : Pay(role, 0, GiftPackages[q["gift_id"]], () => { friend.Gifts.Add(q["gift_id"]); return Ok(Money(role)); })));
			r["/v2/role/buy_physical"] = q => WithRole(q, role => Pay(role, 0, PhysicalDiamond, () => { role.Physical += PhysicalPerBuy; role.PhysicalBought++; return Ok(Money(role)); }));
			r["/v2/index/physical"] = q => WithRole(q, role => { if (role.PhysicalDay != Today) { role.PhysicalDay = Today; role.DailyPhysicalGot = 0; } return SystemInts("FreeHPGetTime").Count(h => DateTime.Now.Hour >= h) <= role.DailyPhysicalGot ? Fail(409, "no free stamina to take now") : Done(() => { int add = SystemInts("FreeHPGetNumber")[0]; role.DailyPhysicalGot++; role.Physical += add; var m = Money(role); m.Add("count", role.DailyPhysicalGot); m.Add("add_physical", add); return Ok(m); }); });
			r["/v1/role/upgradeskill"] = UpgradeSkill;
			r["/v2/role/strengthen"] = q => WithRole(q, role => Owned(role, Int(q["goods_id"]), () => Pay(role, StarGold, 0, () => { role.Stars[Int(q["goods_id"])] = Star(role, Int(q["goods_id"])) + 1; var m = Money(role); m.Add("goods_id", Int(q["goods_id"])); m.Add("star", role.Stars[Int(q["goods_id"])]); return Ok(m); })));
			r["/v1/role/personalize"] = q => WithRole(q, role => Owned(role, Int(q["goods_id"]), () => { var g = Good(Int(q["goods_id"])); role.Selected.RemoveAll(id => Good(id) != null && Good(id).Category == g.Category); role.Selected.Add(g.Id); return Ok(new JObj("id", g.Id)); }));
			r["/v2/role/skin"] = q => WithRole(q, role => !role.Skins.Contains(q["code"]) ? Fail(404, "skin not owned") : Done(() => { role.Skin = q["code"]; return Ok(new JObj("code", role.Skin)); }));
			r["/v2/role/cancel_skin"] = q => WithRole(q, role => { role.Skin = ""; return Ok(new JObj()); });
			r["/v2/role/effect"] = q => WithRole(q, role => { var p = ShopProp(q["prop_id"]); return p == null || p[1] != "11" || !role.Props.ContainsKey(p[0]) ? Fail(404, "effect not owned") : Done(() => { role.Effect = p[0]; return Ok(role.Effect); }); });
			r["/v2/role/cancel_effect"] = q => WithRole(q, role => { role.Effect = ""; return Ok(new JObj()); });
			r["/v1/role/editname"] = q => WithRole(q, role => NameTaken(q["name"]) ? Fail(409, "name taken") : Pay(role, 0, RenameDiamond, () => { role.Name = q["name"]; var m = Money(role); m.Add("id", role.Id); m.Add("name", role.Name); return Ok(m); }));
			r["/v1/role/fragments"] = q => WithRole(q, role => Ok(role.Fragments.Select(f => new JObj("goods_id", f.Key, "num", f.Value, "code", "f" + f.Key, "name", "fragment")).ToList()));
			r["/v1/order/new"] = NewOrder;
			r["/v1/order/query"] = q => WithRole(q, role => { Order o; if (!Orders.TryGetValue(q["order_no"], out o) || o.RoleId != role.Id) return Fail(404, "no such order"); var m = Money(role); m.Add("order_status", o.Status); return Ok(m, new JObj("failed_reason", "")); });
			// social
			r["/v2/friend/lists"] = q => WithRole(q, role => Ok(role.Friends.Select(id => FriendJson(Roles[id])).ToList()));
			r["/v2/black/list"] = q => WithRole(q, role => Ok(role.Black.Select(id => FriendJson(Roles[id])).ToList()));
			r["/v2/friend/apply"] = q => WithRole(q, role => { var target = Roles.Values.FirstOrDefault(x => x.Name == q["name"]); if (target == null) return Fail(404, "no such player"); if (target.Id == role.Id || role.Friends.Contains(target.Id)) return Fail(409, "already friends"); if (target.Black.Contains(role.Id)) return Fail(403, "refused"); if (!target.Applies.Contains(role.Id)) target.Applies.Add(role.Id); return Ok(new JObj()); });
			r["/v2/friend/op"] = q => WithRole(q, role => { string id = q["friend_id"]; if (!role.Applies.Remove(id)) return Fail(404, "no such application"); int op = Int(q["op"]); if (op == 1) { role.Friends.Add(id); Roles[id].Friends.Add(role.Id); } var j = FriendJson(Roles[id]); j.Add("op", op); j.Add("friend_id", id); return Ok(j); });
			r["/v2/friend/del"] = q => WithRole(q, role => !role.Friends.Remove(q["friend_id"]) ? Fail(404, "not a friend") : Done(() => { Roles[q["friend_id"]].Friends.Remove(role.Id); return Ok(Int(q["friend_id"])); }));
			r["/v2/black/add"] = q => WithRole(q, role => Find(q["id"], other => { role.Friends.Remove(other.Id); other.Friends.Remove(role.Id); if (!role.Black.Contains(other.Id)) role.Black.Add(other.Id); return Ok(Int(other.Id)); }));
			r["/v2/black/remove"] = q => WithRole(q, role => !role.Black.Remove(q["id"]) ? Fail(404, "not in the black list") : Ok(Int(q["id"])));
			r["/v2/role/push"] = q => WithRole(q, role => Find(q["user_id"], friend => { Pushes.Add(role.Id + ">" + friend.Id); return Ok(new JObj("user_id", friend.Id)); }));
			r["/v2/role/code"] = UseInviteCode;
			r["/v2/role/codeinfo"] = q => WithRole(q, role => { var inviter = Roles.Values.FirstOrDefault(x => x.InviteCode == role.UsedInviteCode); return Ok(new JObj("invition_code", role.InviteCode, "invition_name", inviter == null ? "" : inviter.Name, "invition_status", role.UsedInviteCode == "" ? 0 : 1, "invition_num", role.Invited, "reward", "gold,100", "gold_num", role.Gold, "diamond", role.Diamond)); });
			// mail
			r["/v2/email/lists"] = q => WithRole(q, role => Ok(role.Mails.Select(MailJson).ToList()));
			r["/v2/email/read"] = q => WithRole(q, role => WithMail(role, q["id"], m => { if (m.Status == 0) m.Status = 1; return Ok(MailJson(m)); }));
			r["/v2/email/delete"] = q => WithRole(q, role => WithMail(role, q["id"], m => { role.Mails.Remove(m); return Ok(new JObj("id", m.Id)); }));
			r["/v2/email/receive"] = q => WithRole(q, role => WithMail(role, q["id"], m => m.Status == 2 || string.IsNullOrEmpty(m.Attachments) ? Fail(409, "nothing to receive") : Ok(Receive(role, new[] { m }))));
			r["/v2/email/receive_all"] = q => WithRole(q, role => { var ms = role.Mails.Where(m => m.Status != 2 && !string.IsNullOrEmpty(m.Attachments)).ToList(); return ms.Count == 0 ? Fail(409, "nothing to receive") : Ok(Receive(role, ms)); });
			r["/v2/email/gm"] = q => WithRole(q, role => { if (q["content"].Trim() == "") return Fail(400, "empty mail"); GmMails.Add(q["type"] + ":" + q["content"]); return Ok(new JObj()); });
			// gifts, sign-in, tasks, achievements
			r["/v2/gift/peck"] = q => WithRole(q, role => Ok(new[] { new JObj("id", "1", "code", GiftCode, "name", "Welcome", "category", 1, "channel", "", "qualify", 1, "recieved", role.Gifts.Contains(GiftCode) ? 1 : 0, "reward", "gold,100", "description", "", "grade", 1, "time_limit", 0, "begin_time", 0, "end_time", 0, "show_time_type", 0, "show_time_begin", 0, "show_time_end", 0) }, new JObj("status", 200)));
			r["/v2/gift/recieve"] = q => WithRole(q, role => Gift(role, q["code"], 100, 0));
			r["/v2/gift/get"] = q => WithRole(q, role => Gift(role, q["code"], 100, 0));
			r["/v2/role/first_pay"] = q => WithRole(q, role => role.FirstPay != 1 ? Fail(409, "no first-pay gift") : Done(() => { role.FirstPay = 2; return Ok(Award(role, 0, 50, 0)); }));
			r["/v2/index/share"] = q => WithRole(q, role => role.Gifts.Contains("share") ? Fail(409, "already shared today") : Done(() => { role.Gifts.Add("share"); return Ok(Award(role, 50, 0, 0)); }));
			r["/v2/operate/checkin_list"] = q => WithRole(q, role => Ok(new JObj(), new JObj("checkin", Enumerable.Range(1, 7).Select(d => new JObj("day", d, "status", role.CheckinDays.Contains(d) ? 0 : d == role.CheckinDays.Count + 1 && role.LastCheckin != DateTime.Today.ToString("yyyyMMdd") ? 1 : 2, "reward", "gold," + (d * 100))).ToList())));
			r["/v2/operate/checkin"] = q => WithRole(q, role => role.LastCheckin == DateTime.Today.ToString("yyyyMMdd") ? Fail(409, "already signed in today") : Done(() => { role.LastCheckin = DateTime.Today.ToString("yyyyMMdd"); int day = role.CheckinDays.Count + 1; role.CheckinDays.Add(day); var a = Award(role, day * 100, 0, 0); return Ok(new JObj("info", Money(role), "added", a)); }));
			r["/v2/task/list"] = q => WithRole(q, role => Ok(new JObj("score", TaskScore(role), "peck", new JObj(SystemInts("TaskScroeGift").SelectMany((s, i) => new object[] { (i + 1).ToString(), role.Gifts.Contains("peck" + (i + 1)) ? 2 : TaskScore(role) >= s ? 1 : 0 }).ToArray()), "list", Tasks.Keys.Select(t => new JObj("task_id", t, "status", Status(role.TaskStatus, t), "progress", Status(role.TaskStatus, t) > 0 ? 1 : 0, "total", 1)).ToList())));
			r["/v2/task/peck"] = q => WithRole(q, role => { int id = Int(q["peck_id"]); if (id <= 0 || id > SystemInts("TaskScroeGift").Length) return Fail(404, "no such gift package"); if (role.Gifts.Contains("peck" + id)) return Fail(409, "gift package already received"); if (TaskScore(role) < SystemInts("TaskScroeGift")[id - 1]) return Fail(409, "not enough task score"); role.Gifts.Add("peck" + id); return Ok(Reward(role, Systems["TaskScroeGiftReward"].Split(';')[id - 1])); });
			r["/v2/task/award"] = q => WithRole(q, role => Claim(role, role.TaskStatus, q["id"] != "" ? q["id"] : q["task_id"], Tasks));
			r["/v2/achieve/list"] = q => WithRole(q, role => Ok(Achievements.Keys.Select(t => new JObj("id", t, "status", Status(role.AchieveStatus, t), "progress", Status(role.AchieveStatus, t) > 0 ? 1 : 0, "total", 1)).ToList()));
			r["/v2/achieve/award"] = q => WithRole(q, role => Claim(role, role.AchieveStatus, q["id"], Achievements));
			// game
			r["/v1/role/begin"] = q => WithRole(q, role => role.Physical <= 0 ? Fail(402, "not enough physical power") : Done(() => { role.Physical--; Events.Add("begin:" + q["room_id"]); return Ok(Money(role)); }));
			r["/v1/role/end"] = q => WithRole(q, role => { Events.Add("end:" + q["room_id"]); List<Finish> race; if (!Races.TryGetValue(q["room_id"], out race)) Races[q["room_id"]] = race = new List<Finish>(); if (race.Any(f => f.RoleId == role.Id)) return Ok(new JObj());
				foreach (var f in race.Where(f => role.Friends.Contains(f.RoleId))) { Complete(role.TaskStatus, "3"); Complete(Roles[f.RoleId].TaskStatus, "3"); }
				race.Add(new Finish { RoleId = role.Id, Time = q["consuming_time"] }); return Ok(new JObj()); });
			r["/v2/role/result"] = GameResult;
			r["/v1/role/single_result"] = q => WithRole(q, role => { int rank = Math.Max(1, Int(q["rank"])); int gold = Math.Max(0, 5 - rank) * 50, sp = rank == 1 ? 1 : 0; var d = new JObj("role_id", role.Id, "old_gold_num", role.Gold, "add_gold_num", gold, "old_skill_points", role.SkillPoints, "add_skill_points", sp); role.Gold += gold; role.SkillPoints += sp; d.Add("gold_num", role.Gold); d.Add("skill_points", role.SkillPoints); CompleteTask(role); if (Int(q["global_item_num"]) + Int(q["single_item_num"]) + Int(q["protect_item_num"]) > 0) Complete(role.TaskStatus, "2"); return Ok(d); });
			r["/v1/role/roles"] = q => WithRole(q, role => { var data = new JObj(); foreach (var id in q["ids"].Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)) { Role other; if (!Roles.TryGetValue(id, out other)) continue; var c = Good(other.Selected.FirstOrDefault(g => Good(g) != null && Good(g).Category == 1)); if (c == null) continue; int star = Star(other, c.Id);
				data.Add(id, new JObj("dress", new JObj("code", c.Code, "stunt", c.Skill, "star_data", StarJson(c, star), "buff", star < MaxStar ? new JObj() : new JObj("buff_id", c.Buff, "buff_value", c.BuffValue)))); } return Ok(data, new JObj("physical", role.Physical)); });
			r["/v2/operate/event"] = q => { Events.Add(q["name"] + ":" + q["value"]); return Ok(new JObj()); };
			r["/v1/index/rank"] = q => q.Params.ContainsKey("page") ? WithRole(q, role => WorldRank(role, Int(q["page"]))) : Ok(Notices.Select(n => new JObj("name", n.Key, "begin_time", 0, "end_time", 0, "desc", n.Value)).ToList());
			// The notice page the game's web view opens (a: release builds, d: debug builds).
			r["/notice/a/notice.html"] = r["/notice/d/notice.html"] = q => "<html><body>" + string.Concat(Notices.Select(n => "<h2>" + n.Key + "</h2><p>" + n.Value + "</p>")) + "</body></html>";
			// The stamina formatter's address has a doubled slash; a web server takes it as the single one.
			r["//v2/role/buy_physical"] = r["/v2/role/buy_physical"];
			// Test builds of the client ask for the boot paths under /test.
			foreach (var path in r.Keys.ToList()) r["/test" + path] = r[path];
		}

		string Base { get { return server.BaseUrl.TrimEnd('/'); } }
		string Host { get { return "127.0.0.1:" + server.Port; } }

		#region helpers
		static int Int(string s) { int i; return int.TryParse(s, out i) ? i : 0; }
		static string Ok(object data, JObj top = null)
		{
			var o = new JObj("status", 200, "error", "", "data", data);
			if (top != null) foreach (var p in top) if (p.Key != "status") o.Add(p.Key, p.Value);
			return o.ToString();
		}
		static string Fail(int status, string error) { return new JObj("status", status, "error", error).ToString(); }
		static string Done(Func<string> f) { return f(); }
		string NewId() { return (++nextId).ToString(); }
		Good Good(int id) { return Goods.FirstOrDefault(g => g.Id == id); }
		int Star(Role role, int id) { int s; return role.Stars.TryGetValue(id, out s) ? s : 0; }
		/// <summary>The roles by their ladder score, the best first.</summary>
		List<Role> Ladder() { return Roles.Values.OrderByDescending(x => x.Score).ThenBy(x => x.Id).ToList(); }
		/// <summary>The ladder's tier of a role (on the ladder given, or sorted now): 9 for the first ten, one lower per ten places down to 1; 0 (unranked) with no score yet.</summary>
		int Title(Role r, List<Role> ladder = null) { return r.Score == 0 ? 0 : Math.Max(1, 9 - (ladder ?? Ladder()).IndexOf(r) / 10); }
		/// <summary>The total experience at which a level begins: 0 for level 1, then 10 more per level than the step before (10, 30, 60, 100, 150...).</summary>
		static int GradeExp(int level) { return 5 * level * (level - 1); }
		static int TaskScore(Role role) { return role.TaskStatus.Values.Count(s => s == 2) * 10; }
		static int Status(Dictionary<string, int> d, string id) { int s; return d.TryGetValue(id, out s) ? s : 0; }
		bool NameTaken(string name) { return Roles.Values.Any(x => x.Name == name); }
		static string Today { get { return DateTime.Today.ToString("yyyyMMdd"); } }
		int[] SystemInts(string key) { return Systems[key].Split(',').Select(Int).ToArray(); }

		/// <summary>A data file the game ships, embedded in this program.</summary>
		static string Shipped(string name) { using (var reader = new System.IO.StreamReader(typeof(RageRunApi).Assembly.GetManifestResourceStream(name))) return reader.ReadToEnd(); }
		static Dictionary<string, string> ShippedRewards(string name) { return System.Text.Json.JsonDocument.Parse(Shipped(name)).RootElement.EnumerateArray().ToDictionary(t => t.GetProperty("id").GetString(), t => t.GetProperty("rewID").GetString()); }

		/// <summary>A row of the shop's props table, split: id, category, pay type, price, count, effect, name, icon.</summary>
		static string[] ShopProp(string id) { return ShopTable.Select(p => p.Split('|')).FirstOrDefault(p => p[0] == id); }

		static string PayProp(Role role, string[] p, int num, Func<string> then) { int price = Int(p[3]) * num; return Pay(role, p[2] == "1" ? price : 0, p[2] == "0" ? price : 0, then); }

		static Dictionary<string, string> SystemTable()
		{
			return Shipped("MomoSystemData.txt").Split('\n').Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#") && l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
		}

		Account AccountOf(Request q) { return Accounts.Values.FirstOrDefault(a => a.Token != null && a.Token == q["access_token"]); }
		string WithAccount(Request q, Func<Account, string> f) { var a = AccountOf(q); return a == null ? Fail(401, "not logged in") : f(a); }
		string WithRole(Request q, Func<Role, string> f) { return WithAccount(q, a => a.Role == null ? Fail(404, "no role") : f(a.Role)); }
		string Find(string roleId, Func<Role, string> f) { Role r; return Roles.TryGetValue(roleId ?? "", out r) ? f(r) : Fail(404, "no such player"); }
		string WithMail(Role role, string id, Func<Mail, string> f) { var m = role.Mails.FirstOrDefault(x => x.Id.ToString() == id); return m == null ? Fail(404, "no such mail") : f(m); }
		string Owned(Role role, int id, Func<string> f) { return role.Goods.Contains(id) ? f() : Fail(404, "not owned"); }

		/// <summary>Takes gold and diamonds from the role if it has enough, then runs the purchase.</summary>
		static string Pay(Role role, int gold, int diamond, Func<string> then)
		{
			if (role.Gold < gold || role.Diamond < diamond) return Fail(402, "not enough money");
			role.Gold -= gold;
			role.Diamond -= diamond;
			return then();
		}

		static JObj Money(Role role) { return new JObj("gold_num", role.Gold, "diamond", role.Diamond, "skill_points", role.SkillPoints, "physical", role.Physical, "horn", role.Horn); }

		static JObj Award(Role role, int gold, int diamond, int physical)
		{
			role.Gold += gold; role.Diamond += diamond; role.Physical += physical;
			var m = Money(role);
			m.Add("add_gold", gold); m.Add("add_diamond", diamond); m.Add("add_physical", physical);
			return m;
		}

		JObj GoodJson(Good g) { return new JObj("id", g.Id, "category", g.Category, "name", g.Name, "code", g.Code, "stunt", g.Skill, "stunt_name", g.Skill, "stunt_des", g.SkillFormat, "buff_id", g.Buff, "buff_value", g.BuffValue, "image", g.Code, "for_sale", 1, "gold_num", g.Gold, "diamond", g.Diamond, "pay_type", g.PayType, "sort", g.Id); }
		static JObj StarJson(Good g, int s) { return new JObj("goods_id", g.Id, "star", s, "stunt_cd", 5 - s, "stunt_value", string.Join(",", Enumerable.Repeat(s + 1, 3)), "gold_num", StarGold, "diamond", 0, "fragments", 10 * s); }
		List<JObj> StarsJson() { return Goods.Where(g => g.Category == 1).SelectMany(g => Enumerable.Range(0, MaxStar + 1).Select(s => StarJson(g, s))).ToList(); }
		static JObj SkillJson(int skill, int level) { return new JObj("id", skill * 100 + level, "skill_id", skill, "name", SkillNames[skill - 1], "level", level, "last_level", level == 1 ? 0 : skill * 100 + level - 1, "next_level", level == 5 ? 0 : skill * 100 + level + 1, "skill_points", SkillPointCost * level, "gold_num", 100 * level, "power", level); }
		static JObj MailJson(Mail m) { return new JObj("id", m.Id, "title", m.Title, "content", m.Content, "cate", m.Cate, "attachments", m.Attachments ?? "", "created_at", m.Created.ToString(), "send_role_name", m.From, "send_server_id", "1", "status", m.Status.ToString()); }
		JObj FriendJson(Role r) { return new JObj("id", r.Id, "name", r.Name, "grade", r.Level, "exp", r.Exp, "online", server.Chat.StatusOf(r.Id), "select_items", new JObj("dress", new JObj("icon", "WhiteMan"))); }

		JObj RoleJson(Role role, bool withMaps)
		{
			var j = new JObj("id", role.Id, "user_id", role.UserId, "name", role.Name, "level", role.Level, "exp", role.Exp, "grade_exp", GradeExp(role.Level), "next_grade_exp", GradeExp(role.Level + 1),
				"gold_num", role.Gold, "diamond", role.Diamond, "skill_points", role.SkillPoints, "physical", role.Physical, "vip", 0, "rank", role.Rank, "score", role.Score, "title", Title(role),
				"first_pay", role.FirstPay, "invite_code", role.InviteCode, "horn", role.Horn, "physical_pay_type", 0, "physical_price", PhysicalDiamond, "goods", role.Goods, "selected", role.Selected,
				"skills", role.Skills.Select(s => SkillJson(s.Key, s.Value)).ToList(), "props", role.Props.Select(p => new JObj("prop_id", p.Key, "time", role.Expires[p.Key])).ToList(), "effect", role.Effect,
				"stars", role.Goods.Where(id => Good(id) != null && Good(id).Category == 1).Select(id => new JObj("goods_id", id, "star", Star(role, id))).ToList());
			if (withMaps) j.Add("map", role.Maps.Select(m => new JObj("id", m, "type", "1")).ToList());
			return j;
		}
		#endregion

		#region account
		Account NewAccount(string username, string password)
		{
			var a = new Account { UserId = NewId(), Username = username, Password = password, Token = Guid.NewGuid().ToString("N") };
			Accounts[a.UserId] = a;
			return a;
		}

		/// <summary>A guest account with its role of the given name, ready to prepare.</summary>
		string QuickStart(Request q)
		{
			string name = q["name"].Trim();
			if (name == "") return Fail(400, "name is required");
			if (NameTaken(name)) return Fail(409, "name taken");
			var a = NewAccount("guest" + (nextId + 1), Guid.NewGuid().ToString("N").Substring(0, 8));
			NewRole(a, name);
			return new JObj("status", 200, "error", "", "username", a.Username, "user_id", a.UserId, "token", a.Token).ToString();
		}

		string Register(Request q)
		{
			string username = q["uid"], password = q["authkey"];
			if (username == "" || password == "") return Fail(400, "username and password are required");
			// A returning player (an SDK registers on every login) is logged in when its key matches.
			var acc = Accounts.Values.FirstOrDefault(a => a.Username == username);
			if (acc != null && acc.Password != password) return Fail(409, "username taken");
			if (acc != null) acc.Token = Guid.NewGuid().ToString("N");
			else { acc = NewAccount(username, password); acc.OtherId = username; }
			return Ok(new JObj("token", acc.Token, "user_id", acc.UserId, "other_id", acc.OtherId));
		}

		string Login(Request q)
		{
			Account a;
			// The third-party form (Login3P) carries the SDK's user id and the product code: find or create its account.
			if (q.Params.ContainsKey("product_code"))
			{
				if (q["userid"] == "") return Fail(400, "third-party user id is required");
				a = Accounts.Values.FirstOrDefault(x => x.OtherId == q["userid"]);
				if (a == null) { a = NewAccount(q["username"] != "" ? q["username"] : "u" + q["userid"], Guid.NewGuid().ToString("N")); a.OtherId = q["userid"]; }
			}
			else
			{
				// Type 4 refreshes the session of the token's account.
				a = q["type"] == "4" ? AccountOf(q) : Accounts.Values.FirstOrDefault(x => x.Username == q["username"]);
				if (a == null || (q["type"] != "4" && a.Password != q["password"])) return Fail(401, "wrong username or password");
			}
			a.Token = Guid.NewGuid().ToString("N");
			return new JObj("status", 200, "error", "", "username", a.Username, "user_id", a.UserId, "token", a.Token, "360_id", a.OtherId).ToString();
		}

		string CreateRole(Request q)
		{
			return WithAccount(q, a =>
			{
				string name = q["name"].Trim();
				if (a.Role != null) return Fail(409, "role exists");
				if (name == "") return Fail(400, "name is required");
				if (NameTaken(name)) return Fail(409, "name taken");
				var role = NewRole(a, name);
				// the client parses this answer before it loads the goods: its sign-in's GetUser then reads the goods and the selected ones
				var info = RoleJson(role, false);
				info.RemoveAll(p => p.Key == "goods" || p.Key == "selected");
				return Ok(new JObj("token", a.Token, "info", info, "map", role.Maps.Select(m => new JObj("id", m, "type", "1")).ToList()));
			});
		}

		Role NewRole(Account a, string name)
		{
			var role = new Role { Id = NewId(), UserId = a.UserId, Name = name };
			role.InviteCode = "I" + role.Id;
			role.Mails.Add(new Mail { Id = Int(NewId()), Title = "Welcome", Content = "Welcome to RageRun", Attachments = "gold,100", Created = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
			a.Role = role;
			Roles[role.Id] = role;
			return role;
		}
		#endregion

		#region game jobs
		string Buy(Role role, string goodsId, string payType, int[] categories)
		{
			var g = Good(Int(goodsId));
			if (g == null || !categories.Contains(g.Category)) return Fail(404, "no such goods");
			if (g.Category == 4 ? role.Maps.Contains(g.Code) : (g.Category != 3 && role.Goods.Contains(g.Id))) return Fail(409, "already owned");
			bool byDiamond = payType == "1";
			return Pay(role, byDiamond ? 0 : g.Gold, byDiamond ? g.Diamond : 0, () =>
			{
				if (g.Category == 4) { role.Maps.Add(g.Code); return Ok(new JObj("map", g.Code, "gold_num", role.Gold, "diamond", role.Diamond)); }
				if (!role.Goods.Contains(g.Id)) role.Goods.Add(g.Id);
				return Ok(new JObj("items", new JObj("id", g.Id), "info", Money(role)));
			});
		}

		/// <summary>Sells props of the shop's table at their own pay type: horns, gold and stamina add their effect per one
		/// to the role, other props are kept by count, their expiry put off by their effect in days per one from the later of now and
		/// the old expiry (a good of the same id is owned too).</summary>
		string BuyProp(Role role, string[] p, int num)
		{
			return PayProp(role, p, num, () =>
			{
				int n = (int)(double.Parse(p[5], System.Globalization.CultureInfo.InvariantCulture) * num), had;
				if (p[1] == "6") role.Horn += n;
				else if (p[1] == "7") role.Gold += n;
				else if (p[1] == "8") role.Physical += n;
				else { role.Props.TryGetValue(p[0], out had); role.Props[p[0]] = had + num; role.Expires.TryGetValue(p[0], out long expires); role.Expires[p[0]] = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), expires) + n * 86400L; }
				if (Good(Int(p[0])) != null && !role.Goods.Contains(Int(p[0]))) role.Goods.Add(Int(p[0]));
				long time; role.Expires.TryGetValue(p[0], out time);
				return Ok(new JObj("items", new JObj("id", Int(p[0]), "time", time), "info", Money(role)));
			});
		}

		string UpgradeSkill(Request q)
		{
			return WithRole(q, role =>
			{
				int skill = Int(q["skill_id"]);
				if (skill < 1 || skill > SkillNames.Length) return Fail(404, "no such skill");
				int level; role.Skills.TryGetValue(skill, out level);
				if (level >= 5) return Fail(409, "top level");
				int cost = SkillPointCost * (level + 1);
				if (role.SkillPoints < cost) return Fail(402, "not enough skill points");
				role.SkillPoints -= cost;
				role.Skills[skill] = level + 1;
				return Ok(new JObj("skill_level", SkillJson(skill, level + 1), "role_info", Money(role)));
			});
		}

		string NewOrder(Request q)
		{
			return WithRole(q, role =>
			{
				string code = q["pay_code"] != "" ? q["pay_code"] : q["id"];
				if (code == "") return Fail(400, "pay code is required");
				var o = new Order { No = "O" + NewId(), RoleId = role.Id, PayCode = code, Num = Math.Max(1, Int(q["buy_num"] != "" ? q["buy_num"] : q["num"])), Status = 0 };
				Orders[o.No] = o;
				return Ok(new JObj("order_no", o.No), new JObj("order_no", o.No));
			});
		}

		string UseInviteCode(Request q)
		{
			return WithRole(q, role =>
			{
				var inviter = Roles.Values.FirstOrDefault(x => x.InviteCode == q["code"]);
				if (inviter == null || inviter == role) return Fail(404, "no such invite code");
				if (role.UsedInviteCode != "") return Fail(409, "invite code already used");
				role.UsedInviteCode = q["code"];
				inviter.Invited++;
				Complete(inviter.AchieveStatus, "2");
				return Ok(Award(role, 100, 0, 0), new JObj("name", inviter.Name));
			});
		}

		JObj Receive(Role role, IList<Mail> mails)
		{
			foreach (var m in mails) m.Status = 2;
			return Reward(role, string.Join(";", mails.Select(m => m.Attachments)));
		}

		/// <summary>Gives a reward written as the game's tables write it: "gold,100;diamond,10".</summary>
		static JObj Reward(Role role, string rewards)
		{
			int gold = 0, diamond = 0;
			foreach (var part in rewards.Split(';'))
			{
				var kv = part.Split(',');
				if (kv.Length < 2) continue;
				if (kv[0] == "gold") gold += Int(kv[1]);
				if (kv[0] == "diamond") diamond += Int(kv[1]);
			}
			return Award(role, gold, diamond, 0);
		}

		string Gift(Role role, string code, int gold, int diamond)
		{
			if (code != GiftCode) return Fail(404, "no such gift code");
			if (role.Gifts.Contains(code)) return Fail(409, "gift already received");
			role.Gifts.Add(code);
			return Ok(Award(role, gold, diamond, 0));
		}

		/// <summary>Gives the reward of a completed task or achievement (status 1), once (status 2), as its table row names it.</summary>
		string Claim(Role role, Dictionary<string, int> statuses, string id, Dictionary<string, string> rewards)
		{
			if (id == "") id = statuses.Where(s => s.Value == 1).Select(s => s.Key).FirstOrDefault() ?? "";
			int s = Status(statuses, id);
			if (s == 0) return Fail(409, "not completed");
			if (s == 2) return Fail(409, "reward already received");
			statuses[id] = 2;
			return Ok(Reward(role, rewards[id]));
		}

		/// <summary>A race finished: task 1 and the first race's achievement.</summary>
		static void CompleteTask(Role role)
		{
			Complete(role.TaskStatus, "1");
			Complete(role.AchieveStatus, "1");
		}

		static void Complete(Dictionary<string, int> statuses, string id) { if (Status(statuses, id) == 0) statuses[id] = 1; }

		/// <summary>Ranks the race record of the room, one entry per player in finishing order, and pays each once by his
		/// rank; with AI players (not on this server) the caller's rank among them is the request's.</summary>
		string GameResult(Request q)
		{
			return WithRole(q, role =>
			{
				List<Finish> race;
				if (!Races.TryGetValue(q["room_id"], out race) || !race.Any(f => f.RoleId == role.Id)) return Fail(404, "no finish in this race");
				var data = new JObj();
				for (int i = 0; i < race.Count; i++)
				{
					var f = race[i];
					if (f.Result == null) f.Result = RaceResult(Roles[f.RoleId], f.Rank = f.RoleId == role.Id && q["rank"] != "" ? Int(q["rank"]) : i + 1, f.Time);
					data.Add(f.Rank.ToString(), f.Result);
				}
				return Ok(data, new JObj("tasks", new object[0]));
			});
		}

		static JObj RaceResult(Role role, int rank, string time)
		{
			int gold = Math.Max(0, 5 - rank) * 100, exp = Math.Max(0, 5 - rank) * 10, before = role.Level;
			var r = new JObj("role_id", role.Id, "role_name", role.Name, "old_gold_num", role.Gold, "add_gold_num", gold, "old_exp", role.Exp, "add_exp", exp);
			role.Gold += gold; role.Exp += exp; role.Score += gold;
			while (role.Exp >= GradeExp(role.Level + 1)) role.Level++;
			r.Add("gold_num", role.Gold); r.Add("exp", role.Exp); r.Add("grade", role.Level); r.Add("add_grade", role.Level - before); r.Add("status", 1); r.Add("time", time);
			r.Add("pre_grade_total_exp", GradeExp(before)); r.Add("grade_total_exp", GradeExp(role.Level)); r.Add("next_grade_total_exp", GradeExp(role.Level + 1));
			CompleteTask(role);
			return r;
		}

		string WorldRank(Role role, int page)
		{
			var ordered = Ladder();
			const int size = 10;
			var list = ordered.Skip(Math.Max(0, page - 1) * size).Take(size).Select(x => new JObj("role_id", x.Id, "user_id", x.UserId, "name", x.Name, "score", x.Score, "rank", ordered.IndexOf(x) + 1, "title", Title(x, ordered), "grade", x.Level)).ToList();
			return Ok(list, new JObj("total_page", (ordered.Count + size - 1) / size, "self", new JObj("rank", ordered.IndexOf(role) + 1, "title", Title(role, ordered))));
		}
		#endregion
	}
}
