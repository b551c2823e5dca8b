/*
 * Request formatters for check-in, game start and result, tasks, world rank and skill upgrades.
 * Each one passes an HTTP method and a URL template with a {0} placeholder to
 * RageRunRequestFormatter together with the channel. GetKeyValuePairs combines the shared
 * Build*ValuePair helpers with request-specific values, which it reads by position from
 * request.Parameters. SetExpectedResult parses the server JSON and either returns an object
 * through result.ResultObject or writes straight into MomoClient.CurrentPlayer or the current
 * user's PlayerInfo. Every formatter marks the response Successful once parsing finishes, except
 * the skill upgrade formatter, which can report InternalError.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Client.RageRun;


namespace LorvaTo.Client.RageRun
{
    /// <summary>
    /// RequestFormatter for getting the check-in list.
    /// </summary>
    public class RageRunSginResultRequestFormatter : RageRunRequestFormatter
    {
        #region Constructors
        /// <summary>
        /// Fetches the check-in list with a GET request.
        /// </summary>
        public RageRunSginResultRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v2/operate/checkin_list", channel)
        {

        }
        #endregion


        #region Overrides
        /// <summary>
        /// Sends only the common token, signature, server, timestamp, device and client pairs, and
        /// does not read request.Parameters.
        /// </summary>
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(), 
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair(),
				BuildClientIdValuePair()
            };
        }

        /// <summary>
        /// Each entry's "reward" string is split on commas into an icon and a count, so "gold,200"
        /// gives icon "gold" and num 200. A reward with no comma throws IndexOutOfRangeException at
        /// arry[1], and a count that is not numeric makes int.Parse throw.
        /// </summary>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONArray data = json["checkin"].AsArray;
            // The array is sized to the number of entries but filled by day, so days must run from
            // 1 to Count. With 7 entries, day 3 goes to index 2, and day 0 or day 8 throws.
            MomoClient.CurrentPlayer.SignList = new MomoSign[data.Count];
            for (int i = 0; i < data.Count; i++)
            {
                MomoSign sigleItem = new MomoSign();
                sigleItem.day = data[i]["day"].AsInt;
                sigleItem.statu = data[i]["status"].AsInt;
                string str = (String)data[i]["reward"];
                string[] arry = str.Split(',');
                sigleItem.icon = arry[0];
                sigleItem.num = int.Parse(arry[1]);
                MomoClient.CurrentPlayer.SignList[sigleItem.day-1] = sigleItem;
            }
            result.ServerResponse = MomoServerResponseType.Successful;
   
        }
        #endregion
    }

    /// <summary>
    /// Performs today's check-in with a POST and returns the reward it grants.
    /// </summary>
    public class RageRunDaySginResultRequestFormatter : RageRunRequestFormatter
    {
        #region Constructors
        public RageRunDaySginResultRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/operate/checkin", channel)
        {

        }
        #endregion


        #region Overrides
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(), 
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair(),
				BuildClientIdValuePair()
            };
        }

        /// <summary>
        /// Reads money from data.info into the current user's PlayerInfo, and reads the award from
        /// the separate data.added node into ResultObject.
        /// </summary>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONNode dataJson = json["data"];
            RageRunRequestFormatter.ParsePlayerMoney(dataJson["info"], this.Client.CurrentUser.PlayerInfo);
            MomoPlayerAwardInfo info = RageRunRequestFormatter.ParsePlayerAward(dataJson["added"]);
            result.ResultObject = info;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
        #endregion
    }

    /// <summary>
    /// RequestFormatter for receiving single game result.
    /// </summary>
    public class RageRunSingleGameResultRequestFormatter : RageRunRequestFormatter
    {
        #region Constructors
        /// <summary>
        /// Reports a finished single game with a GET carrying six positional parameters.
        /// </summary>
        public RageRunSingleGameResultRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v1/role/single_result", channel)
        {

        }
        #endregion


        #region Overrides
        /// <summary>
        /// Parameters[0] to [5] are the room id, rank, difficulty, and the global, single and
        /// protect item counts. Parameters[2] must be a boxed int, because unboxing any other type
        /// with (int) throws InvalidCastException.
        /// </summary>
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(), 
				BuildClientIdValuePair(),
				BuildDeviceInfoValuePair(),
				BuildTimestampValuePair(),

                new KeyValuePair<string, string>("room_id", request.Parameters[0].ToString()),
                new KeyValuePair<string, string>("rank", request.Parameters[1].ToString()),
                new KeyValuePair<string, string>("difficult", DifficultyToString((GameDifficulty)(int)request.Parameters[2])),
                new KeyValuePair<string, string>("global_item_num", request.Parameters[3].ToString()),
                new KeyValuePair<string, string>("single_item_num", request.Parameters[4].ToString()),
                new KeyValuePair<string, string>("protect_item_num", request.Parameters[5].ToString())
            };
        }

        /// <summary>
        /// Builds a MomoPlayerGameResult from role_id plus the before, added and after values for
        /// both coins and skill points.
        /// </summary>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONNode data = json["data"];
            MomoPlayerGameResult gameResult = new MomoPlayerGameResult((String)data["role_id"]);
            gameResult.CoinsBeforeGame = data["old_gold_num"].AsInt;
            gameResult.CoinsAdded = data["add_gold_num"].AsInt;
            gameResult.CoinsAfterGame = data["gold_num"].AsInt;
            gameResult.SkillPointsBeforeGame = data["old_skill_points"].AsInt;
            gameResult.SkillPointsAdded = data["add_skill_points"].AsInt;
            gameResult.SkillPointsAfterGame = data["skill_points"].AsInt;
            result.ResultObject = gameResult;
            result.ServerResponse = MomoServerResponseType.Successful;
        }

        /// <summary>
        /// Maps difficulty to the server code: JuSoSo is 2, Hard is 3, Hell is 4, and every other
        /// value, including the default, is 1.
        /// </summary>
        private string DifficultyToString(GameDifficulty difficulty)
        {
            int value = 1;

            switch (difficulty)
            {
                case GameDifficulty.JuSoSo:
                    value = 2;
                    break;
                case GameDifficulty.Hard:
                    value = 3;
                    break;
                case GameDifficulty.Hell:
                    value = 4;
                    break;
            }

            return value.ToString();
        }
        #endregion
    }

    /// <summary>
    /// RequestFormatter for starting game.
    /// </summary>
    public class RageRunStartGameRequestFormatter : RageRunRequestFormatter
    {
        #region Constructors
        /// <summary>
        /// Announces the start of a game with a POST.
        /// </summary>
        public RageRunStartGameRequestFormatter(RageRunRequestChannel channel)
           : base(MomoHttpRequestType.Post, "{0}/v1/role/begin", channel)
        {

        }
        #endregion


        #region Overrides
        /// <summary>
        /// Parameters[1] must be an object[] holding the map id and a time value. If it is any
        /// other type, the as cast yields null and tuple[0] throws. The time is divided by 1000 and
        /// formatted to three decimals with the invariant culture, so 12345 is sent as "12.345"
        /// with a dot whatever the device locale.
        /// </summary>
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            string roomId = request.Parameters[0].ToString();
            object[] tuple = request.Parameters[1] as object[];
            return new KeyValuePair<string, string>[] {
                BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildClientIdValuePair(),
				BuildDeviceInfoValuePair(),
				BuildTimestampValuePair(),
                new KeyValuePair<string, string>("room_id", roomId),
                new KeyValuePair<string, string>("map_id", tuple[0].ToString()),
                new KeyValuePair<string, string>("rtime", (Convert.ToDouble(tuple[1]) / 1000.0).ToString("F3", System.Globalization.CultureInfo.InvariantCulture))
            };
        }

        /// <summary>
        /// Nothing in the body is read, and any reply that reaches this method counts as success.
        /// </summary>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            result.ServerResponse = MomoServerResponseType.Successful;
        }
        #endregion
    }

    /// <summary>
    /// Fetches the task list, the task score and the score gift statuses.
    /// </summary>
    public class RageRunTaskResultRequestFormatter : RageRunRequestFormatter
    {

        #region Constructors
        public RageRunTaskResultRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v2/task/list", channel)
        {

        }
        #endregion


        #region Overrides
        /// <summary>
        /// Sends five common pairs, without the client id pair the other formatters include.
        /// </summary>
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(), 
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair(),

            };

        }

        /// <summary>
        /// Updates only tasks that MomoTask.GetTaskByID recognises and silently skips unknown ids.
        /// The "peck" object is then read by string keys starting at "1".
        /// </summary>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONNode data = json["data"];
            MomoClient.CurrentPlayer.taskScore = data["score"].AsInt;
            SimpleJSON.JSONNode peck = data["peck"];
            SimpleJSON.JSONArray tasks = data["list"].AsArray;
            // Runs before any UpdateTask call for this response.
            MomoClient.CurrentPlayer.CleanTask();
            for (int i = 0; i < tasks.Count; i++)
            {
                string id =(String)tasks[i]["task_id"];
                MomoTask Task = MomoTask.GetTaskByID(id);
                if (Task == null)
                    continue;
                Task.statu = tasks[i]["status"].AsInt;
                Task.progress = tasks[i]["progress"].AsInt;
                Task.progressTotal = tasks[i]["total"].AsInt;
                MomoClient.CurrentPlayer.UpdateTask(Task);
            }
            // The status array is sized to the number of peck entries and filled from keys "1"
            // through "n". With 3 entries, index 0 comes from "1" and index 2 from "3", so the
            // keys need to be contiguous from 1.
            MomoClient.CurrentPlayer.scroeGiftStatue = new int[peck.Count];
            for (int i = 0; i < peck.Count; i++)
            {
                MomoClient.CurrentPlayer.scroeGiftStatue[i] = peck[(i+1).ToString()].AsInt;
            }
            result.ServerResponse = MomoServerResponseType.Successful;
        
        }
        #endregion
    }

    /// <summary>
    /// Claims a score gift package by peck_id, which is taken from Parameters[0].
    /// </summary>
    public class RageRunTaskGiftPackageResultRequestFormatter : RageRunRequestFormatter
    {

        #region Constructors
        public RageRunTaskGiftPackageResultRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v2/task/peck", channel)
        {

        }
        #endregion


        #region Overrides
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(), 
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair(),
				new KeyValuePair<String, String>("peck_id", request.Parameters[0].ToString()),
            };

        }

        /// <summary>
        /// Parses money and award from the same data node, unlike the daily check-in, which reads
        /// them from the info and added sub-nodes.
        /// </summary>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONNode data = json["data"];
            RageRunRequestFormatter.ParsePlayerMoney(data, this.Client.CurrentUser.PlayerInfo);
            MomoPlayerAwardInfo info = RageRunRequestFormatter.ParsePlayerAward(data);
			result.ResultObject = info;
			result.ServerResponse = MomoServerResponseType.Successful;
        }
        #endregion
    }

    /// <summary>
    /// Claims a single task's reward by task_id, which is taken from Parameters[0].
    /// </summary>
    public class RageRunTaskRewardResultRequestFormatter : RageRunRequestFormatter
    {

        #region Constructors
        public RageRunTaskRewardResultRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Get, "{0}/v2/task/award", channel)
        {

        }
        #endregion


        #region Overrides
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(), 
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair(),
				new KeyValuePair<String, String>("task_id", request.Parameters[0].ToString()),
            };
        }
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONNode data = json["data"];
            RageRunRequestFormatter.ParsePlayerMoney(data, this.Client.CurrentUser.PlayerInfo);
            MomoPlayerAwardInfo info = RageRunRequestFormatter.ParsePlayerAward(data);
            result.ResultObject = info;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
        #endregion
    }
    /// <summary>
    /// RequestFormatter for getting world rank.
    /// </summary>
    public class RageRunWorldRankFormatter : RageRunRequestFormatter
    {


        #region Constructors
        /// <summary>
        /// Fetches one page of the world ranking.
        /// </summary>
        public RageRunWorldRankFormatter(RageRunRequestChannel channel)
             : base(MomoHttpRequestType.Get, "{0}/v1/index/rank", channel, false)
        {

        }
        #endregion


        #region Overrides
        /// <summary>
        /// The page number comes from Parameters[0].
        /// </summary>
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildTimestampValuePair(),
				BuildClientIdValuePair(),
				BuildDeviceInfoValuePair(),
                BuildServerIdValuePair(),
                new KeyValuePair<string, string>("page", request.Parameters[0].ToString())
            };
        }

        /// <summary>
        /// Creates MomoWorldRank with 0 and total_page. The Self entry takes its name and id from
        /// the current user, and its rank and title from json["self"]. Players are appended in
        /// server order.
        /// </summary>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
        
            SimpleJSON.JSONArray array = json["data"].AsArray;
            int totalPage = json["total_page"].AsInt;
            MomoWorldRank rank = new MomoWorldRank(0, totalPage);
            MomoWorldRankPlayer self = new MomoWorldRankPlayer();

            self.Name         = MomoClient.Instance.CurrentUser.PlayerName;
            self.RoleId       = MomoClient.Instance.CurrentUser.Id;
            self.Rank         = json["self"]["rank"].AsInt;
            self.Title        = json["self"]["title"].AsInt;
            rank.Self         = self;

            // An empty or missing list is only logged, and the result is still Successful with
            // just Self filled in.
            if (array == null || array.Count == 0)
            {
                Debug.LogError("Received empty worldlist db from sever!");
            }
            else
            {
                for (int i = 0; i < array.Count; ++i)
                {
                    string roleId = (String)array[i]["role_id"];
                    int score = array[i]["score"].AsInt;
                    int r = array[i]["rank"].AsInt;
                    int title = array[i]["title"].AsInt;
                    int grade = array[i]["grade"].AsInt;
                    string name = (String)array[i]["name"];
                    string userId = (String)array[i]["user_id"];
                    MomoWorldRankPlayer player = new MomoWorldRankPlayer();
                    player.RoleId = roleId;
                    player.Score = score;
                    player.UserId = userId;
                    player.Rank = r;
                    player.Title = title;
                    player.Name = name;
                    player.Level = grade;
                    rank.Players.Add(player);
                }
				rank.TotalPages = totalPage;
            }

            result.ResultObject = rank;
            result.ServerResponse = MomoServerResponseType.Successful;
        }
        #endregion
    }

    /// <summary>
    /// RequestFormatter for upgrade skill level.
    /// </summary>
    public class RageRunupGradeskillFormatter : RageRunRequestFormatter
    {

        #region Constructors
        /// <summary>
        /// Upgrades a skill with a POST.
        /// </summary>
        public RageRunupGradeskillFormatter(RageRunRequestChannel channel)
             : base(MomoHttpRequestType.Post, "{0}/v1/role/upgradeskill", channel, false)
        {

        }
        #endregion


        #region Overrides
        /// <summary>
        /// pay_type is "0" when Parameters[0] is 0 and "1" for any other value, so 2 also sends
        /// "1". Parameters[0] must be a boxed int.
        /// </summary>
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            return new KeyValuePair<string, string>[]
            {
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildTimestampValuePair(),
				BuildClientIdValuePair(),
				BuildDeviceInfoValuePair(),
                BuildServerIdValuePair(),
				new KeyValuePair<String, String>("pay_type",((int)request.Parameters[0]==0?(0).ToString():(1).ToString())),
                new KeyValuePair<string, string>("skill_id", request.Parameters[1].ToString())
            };
        }

        /// <summary>
        /// Both skill_level and role_info must be present. If either is missing, the response
        /// becomes InternalError and no ResultObject is set. Otherwise the level is returned and
        /// the player's money is updated.
        /// </summary>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            SimpleJSON.JSONNode dataJson = json["data"];
            SimpleJSON.JSONNode skillLevel = dataJson["skill_level"];
            SimpleJSON.JSONNode roleInfo = dataJson["role_info"];
            if (skillLevel == null || roleInfo == null)
            {
                result.ServerResponse = MomoServerResponseType.InternalError;
            }
            else
            {
                MomoPlayerSkillLevel level = RageRunRequestFormatter.ParseSkillLevel(skillLevel);
                RageRunRequestFormatter.ParsePlayerMoney(roleInfo, MomoClient.Instance.CurrentUser.PlayerInfo);
                result.ResultObject = level;
                result.ServerResponse = MomoServerResponseType.Successful;
            }
        }
        #endregion
    }
}
