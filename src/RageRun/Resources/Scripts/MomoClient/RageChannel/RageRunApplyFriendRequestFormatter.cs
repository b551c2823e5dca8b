using LorvaTo.Ragerun;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace LorvaTo.Client.RageRun
{
	/// <summary>
	/// RageRun request formatter for "applyFriend" server API request.
	/// </summary>
	public class RageRunApplyFriendRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunApplyFriendRequestFormatter"/> class.
		/// </summary>
		/// <param name="channel">Request channel.</param>
		public RageRunApplyFriendRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Post, "{0}/v2/friend/apply", channel, false)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
			pairs.Add(BuildAccessTokenValuePair());
			pairs.Add(BuildTimestampValuePair());
			pairs.Add(BuildDeviceInfoValuePair());
			pairs.Add(BuildClientIdValuePair());
			pairs.Add(BuildSignatureValuePair());
			pairs.Add(BuildServerIdValuePair());
			// Parameters needs at least two entries: the name at index 0 and the avatar at index
			// 1. ToString is called on each, so a null entry throws.
			pairs.Add(new KeyValuePair<string, string>("name", request.Parameters[0].ToString()));
			pairs.Add(new KeyValuePair<string, string>("from_avatar", request.Parameters[1].ToString()));

			return pairs.ToArray();
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// ServerResponse is changed only on status 200. Any other status keeps whatever value
			// it already had.
			int status = json["status"].AsInt;
			if (status == 200)
			{
				result.ServerResponse = MomoServerResponseType.Successful;
			}
			// ResultObject always receives the error node, on success as well as on failure.
			result.ResultObject = json["error"];
		}
	}

	/// <summary>
	/// RageRun formatter for "agreeApplyFriendRequest" request.
	/// </summary>
	public class RageRunAgreeApplyFriendRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunAgreeApplyFriendRequestFormatter"/> class.
		/// </summary>
		/// <param name="channel">Request channel.</param>
		public RageRunAgreeApplyFriendRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Post, "{0}/v2/friend/op", channel, false)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
			pairs.Add(BuildAccessTokenValuePair());
			pairs.Add(BuildTimestampValuePair());
			pairs.Add(BuildDeviceInfoValuePair());
			pairs.Add(BuildClientIdValuePair());
			pairs.Add(BuildSignatureValuePair());
			pairs.Add(BuildServerIdValuePair());
			// Parameters[0] is the friend id and Parameters[1] the operation code. Both are sent
			// as their ToString text.
			pairs.Add(new KeyValuePair<string, string>("friend_id", request.Parameters[0].ToString()));
			pairs.Add(new KeyValuePair <string, string>("op", request.Parameters[1].ToString()));

			return pairs.ToArray();
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			SimpleJSON.JSONNode jsonData = json["data"];
			// A missing op keeps the default of 0, which takes the refuse branch.
			int op = 0;
			if (jsonData["op"] != null)
			{
				op = jsonData["op"].AsInt;
			}

			//On accpet this request
			if (op == 1)
			{
				// On accept, the new friend is built from friend_id, name and the dress icon
				// nested under select_items. The nested node must exist in an accept response.
				string playerId = (string)jsonData["friend_id"];
				string name = (string)jsonData["name"];
				string chartar = (string)jsonData["select_items"]["dress"]["icon"];

				MomoCommunication.Communication com = new MomoCommunication.Communication(playerId, name, chartar, false);
				result.ResultObject = com;
			}
			//On Refuse this request
			else
			{
				result.ResultObject = null;
			}

			// Both accept and refuse are reported as Successful. A null ResultObject is what marks
			// a refusal.
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// RageRun formatter for "callBackFriendRequest" request.
	/// </summary>
	public class RageRunCallBackFriendRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunCallBackFriendRequestFormatter"/> class.
		/// </summary>
		/// <param name="channel">Request channel.</param>
		public RageRunCallBackFriendRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/role/push", channel, false)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
            // The platform value is fixed to "android" whatever device the client runs on.
            string platform = "android";
			List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
			pairs.Add(BuildAccessTokenValuePair());
			pairs.Add(BuildTimestampValuePair());
			pairs.Add(BuildDeviceInfoValuePair());
			pairs.Add(BuildClientIdValuePair());
			pairs.Add(BuildSignatureValuePair());
			pairs.Add(BuildServerIdValuePair());
			// Parameters[0] supplies the user id, and the reply body is not read.
			pairs.Add(new KeyValuePair<string, string>("user_id", request.Parameters[0].ToString()));
			pairs.Add(new KeyValuePair<string, string>("platform", platform));

			return pairs.ToArray();
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// Any reply that reaches this method counts as success, and its content is ignored.
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// RageRun formatter for getAchieve request.
	/// </summary>
	public class RageRunGetAchieveRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetAchieveRequestFormatter"/> class.
		/// <param name="channel">request Channel.</param>
		/// </summary>
		public RageRunGetAchieveRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/achieve/list", channel, false)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildDeviceInfoValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair()
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// Each entry in the data array must carry an id, status, progress and total.
			SimpleJSON.JSONArray achieveArray = json["data"].AsArray;

			for (int i = 0; i < achieveArray.Count; i++)
			{
				string id = (string)achieveArray[i]["id"];

				// Achievements the client does not know locally are skipped. Each known one is
				// updated and its totals are refreshed one at a time.
				MomoAchieve achieve = MomoAchieve.GetAchieveById(id);
				if (achieve == null)
				{
					continue;
				}
				achieve.statu = achieveArray[i]["status"].AsInt;
				achieve.progress = achieveArray[i]["progress"].AsInt;
				achieve.progressTotal = achieveArray[i]["total"].AsInt;
				MomoAchieve.UpdateTotalDatas(achieve);
			}
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage run request formatter for getAchief reward server API.
	/// </summary>
	public class RageRunGetAchieveRewardRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetAchieveRewardRequestFormatter"/> class.
		/// </summary>
		public RageRunGetAchieveRewardRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Post, "{0}/v2/achieve/award", channel, false)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest that could
		/// be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildDeviceInfoValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair(),
				new KeyValuePair<string, string>("id", request.Parameters[0].ToString())
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// Money is applied to the current user in place before the award summary is returned
			// to the caller.
			SimpleJSON.JSONNode data = json["data"];

			// Set awards
			ParsePlayerMoney(data, Client.CurrentUser.PlayerInfo);
			MomoPlayerAwardInfo awards = ParsePlayerAward(data);
			result.ResultObject = awards;

			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage run request formatter for getChips server API.
	/// </summary>
	public class RageRunGetChipsRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetChipsRequestFormatter"/> class.
		/// </summary>
		public RageRunGetChipsRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Post, "{0}/v1/role/fragments", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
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
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// Every element of the data array is handed to ParseChipItem, which fills the list
			// cleared just below.
			SimpleJSON.JSONArray chipsArray = json["data"].AsArray;
			// Chips are cleared before parsing, so the response fully replaces the local set. An
			// empty array leaves the player with no chips.
			Client.CurrentUser.PlayerInfo.Chips.Clear();
			for (int i = 0; i < chipsArray.Count; i++)
			{
				ParseChipItem(chipsArray[i]);
			}
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage run request formatter for get daily hp server API.
	/// </summary>
	public class RageRunGetDailyHPRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetDailyHPRequestFormatter"/> class.
		/// </summary>
		public RageRunGetDailyHPRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/index/physical", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildDeviceInfoValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair()
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			SimpleJSON.JSONNode data = json["data"];

			// Set awards
			ParsePlayerMoney(data, Client.CurrentUser.PlayerInfo);

			//Set current free hp point
			if (json["data"]["count"] != null)
			{
				MomoClient.CurrentPlayer.currentFreeHPCount = json["data"]["count"].AsInt;
			}

			MomoPlayerAwardInfo awards = ParsePlayerAward(data);
			result.ResultObject = awards;

			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage run request formatter for getGameResult server API.
	/// </summary>
	public class RageRunGetGameResultRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetGameResultRequestFormatter"/> class.
		/// </summary>
		public RageRunGetGameResultRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/role/result", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			string roomId = request.Parameters[0].ToString();
			// Parameters[0] is always the room id. With fewer than three parameters, only room_id
			// is sent, and a value at index 1 is ignored.
			if (request.Parameters.Length < 3)
			{
				return new KeyValuePair<string, string>[]
				{
					BuildAccessTokenValuePair(),
					BuildSignatureValuePair(),
					BuildDeviceInfoValuePair(),
					BuildServerIdValuePair(),
					BuildClientIdValuePair(),
					BuildTimestampValuePair(),
					new KeyValuePair<string, string>("room_id", roomId)
				};
			}

			// With three or more parameters, rank comes from index 1 and num from index 2, and any
			// extra entries are ignored.
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildDeviceInfoValuePair(),
				BuildServerIdValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair(),
				new KeyValuePair<string, string>("room_id", roomId),
				new KeyValuePair<string, string>("rank", request.Parameters[1].ToString()),
				new KeyValuePair<string, string>("num", request.Parameters[2].ToString()),
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			SimpleJSON.JSONNode data = json["data"];

			List<MomoPlayerGameResult> gameResultList = new List<MomoPlayerGameResult>();
			MomoPlayerGameResult clientResult = null;

            // The data object is keyed by rank as a string, such as "1" or "2", from FirstRank up
            // to GetMaxPlayers inclusive. Missing ranks are skipped, so the list is ordered by
            // rank and can be shorter than the player count.
            for (int index = GameSettings.FirstRank; index <= GameSettings.GetMaxPlayers(); index++)
			{
				SimpleJSON.JSONNode resultNode = data[index.ToString()];
				if (resultNode == null)
				{
					continue;
				}

				MomoPlayerGameResult gameResult = new MomoPlayerGameResult((string)resultNode["role_id"]);
				gameResult.Name = (string)resultNode["role_name"];

				if (resultNode["old_gold_num"] != null)
				{
					gameResult.CoinsBeforeGame = resultNode["old_gold_num"].AsInt;
				}

				if (resultNode["add_gold_num"] != null)
				{
					gameResult.CoinsAdded = resultNode["add_gold_num"].AsInt;
				}

				if (resultNode["gold_num"] != null)
				{
					gameResult.CoinsAfterGame = resultNode["gold_num"].AsInt;
				}

				// Every entry, not only the local player's, gets the current player's level as its
				// before-game level.
				gameResult.LevelBeforeGame = MomoClient.CurrentPlayer.Level;

				if (resultNode["add_grade"] != null)
				{
					gameResult.LevelAdded = resultNode["add_grade"].AsInt;
				}

				if (resultNode["grade"] != null)
				{
					gameResult.LevelAfterGame = resultNode["grade"].AsInt;
				}

				if (resultNode["old_exp"] != null)
				{
					gameResult.ExperienceBeforeGame = resultNode["old_exp"].AsInt;
				}

				if (resultNode["add_exp"] != null)
				{
					gameResult.ExperienceAdded = resultNode["add_exp"].AsInt;
				}

				if (resultNode["exp"] != null)
				{
					gameResult.ExperienceAfterGame = resultNode["exp"].AsInt;
				}

				if (resultNode["pre_grade_total_exp"] != null) 
				{
					gameResult.LastGradeExp = resultNode["pre_grade_total_exp"].AsInt;
				}

				if (resultNode["grade_total_exp"] != null) 
				{
					gameResult.GradeExp = resultNode["grade_total_exp"].AsInt;
				}

				if (resultNode["next_grade_total_exp"] != null)
				{
					gameResult.NextGradeExp = resultNode["next_grade_total_exp"].AsInt;
				}

				if (resultNode["gold_total_rate"] != null)
				{
					gameResult.CoinsPower = (string)resultNode["gold_total_rate"];
				}

				if (resultNode["exp_total_rate"] != null)
				{
					gameResult.ExpPower = (string)resultNode["exp_total_rate"];
				}

				if (resultNode["gold_rate"] != null)
				{
					gameResult.CoinsRateByProps = resultNode["gold_rate"].AsFloat;
				}

				if (resultNode["exp_rate"] != null)
				{
					gameResult.ExpRateByProps = resultNode["exp_rate"].AsFloat;
				}

				// For the local player, LevelAdded is recomputed from the player's stored level
				// instead of taken from add_grade. For example, stored level 5 and grade 7 give
				// LevelAdded 2. This relies on LevelAfterGame having been read above, so keep this
				// block after the grade parsing.
				if (Client.CurrentUser.PlayerInfo.Id.Equals(gameResult.RoleId))
				{
					gameResult.LevelAdded = gameResult.LevelAfterGame - Client.CurrentUser.PlayerInfo.Level;
					clientResult = gameResult;
					// Only the local player's entry updates the player's money, and it reads the
					// money fields from this rank's node rather than from data.
					ParsePlayerMoney(resultNode, Client.CurrentUser.PlayerInfo);
				}

				if (resultNode["status"] != null)
				{
					// The raw integer is cast to the enum, and C# accepts values outside the
					// defined members without error.
					gameResult.Status = (MomoPlayerGameStatus)resultNode["status"].AsInt;
				}

				// Rank comes from the key the entry was found under, not from any field in the
				// node.
				gameResult.Rank = index;

				if (resultNode["time"] != null)
				{
					// The time arrives as a string. Convert.ToDecimal parses it with the current
					// culture and throws FormatException on text that is not a number.
					gameResult.RaceTimeSeconds = Convert.ToDecimal((string)resultNode["time"]);
				}

				gameResultList.Add(gameResult);
			}

			if (json["tasks"] != null)
			{
				SimpleJSON.JSONArray tasksArrays = json["tasks"].AsArray;
				MomoTask task = new MomoTask();
				for (int i = 0; i < tasksArrays.Count; i++)
				{
				}
			}

			result.ResultObject = gameResultList;
			result.ServerResponse = MomoServerResponseType.Successful;
		}

		private void fcGetValueInt(SimpleJSON.JSONNode _json, string _id, ref int _value)
		{
			if(_json[_id]!=null)
			{
				_value = _json[_id].AsInt; 
			}
		}

		private void fcGetValueFloat(SimpleJSON.JSONNode _json, string _id, ref float _value)
		{
			if(_json[_id]!=null)
			{
				_value = _json[_id].AsFloat ;
			}
		}
	}

	/// <summary>
	/// Rage Run request formatter for getPlayerInfos server API.
	/// </summary>
	public class RageRunGetPlayerInfosRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetPlayerInfosRequestFormatter"/> class.
		/// </summary>
		public RageRunGetPlayerInfosRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v1/role/roles", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			// Parameters[0] must be a string[]. Any other type makes the as-cast yield null, and
			// the foreach then throws.
			string[] ids = request.Parameters[0] as string[];
			StringBuilder builder = new StringBuilder();
			foreach (string id in ids)
			{
				// Ids are joined with commas and the trailing comma is removed below. For example,
				// {"a","b"} becomes "a,b", and an empty array gives an empty string.
				builder.Append(id).Append(',');
			}
			if (builder.Length > 0)
			{
				builder.Remove(builder.Length - 1, 1);
			}

			// Parameters[1] is sent unchanged as the map value.
			string map = request.Parameters[1].ToString();

            // Parameters[2] must be a boxed bool, because the unboxing cast throws otherwise. True
            // is sent as "0" and false as "1".
            bool isTypeZero = (bool)request.Parameters[2];
			string type = "0";
            if (!isTypeZero)
			{
				type = "1";
			}

			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildDeviceInfoValuePair(),
				BuildServerIdValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair(),
				new KeyValuePair<string, string>("ids", builder.ToString()),
				new KeyValuePair<string, string>("map", map),
				new KeyValuePair<string, string>("type", type)
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			List<MomoPlayerInfo> playerInfoList = new List<MomoPlayerInfo>();
			// Physical power sits at the top level of the response and is written to the current
			// user before any player entries are read.
			MomoClient.Instance.CurrentUser.PlayerInfo.PhysicalPower = json["physical"].AsInt;

			SimpleJSON.JSONClass jsonObject = json["data"].AsObject;
			SimpleJSON.JSONArray jsonArray = null;
			SimpleJSON.JSONNode dress = null;
			SimpleJSON.JSONNode suit = null;
			SimpleJSON.JSONNode lucky = null;
			SimpleJSON.JSONNode star = null;
			// Each key of the data object is used as the player id for that entry.
			for (int i = 0; i < jsonObject.Count; i++)
			{
				string key = jsonObject.GetKey(i);
				MomoPlayerInfo playerInfo = new MomoPlayerInfo(key);

				// A single entry without a dress node aborts the whole parse with InternalError.
				// Players already built are dropped and ResultObject is left unset.
				dress = jsonObject[i]["dress"];
				if (dress == null)
				{
					result.ServerResponse = MomoServerResponseType.InternalError;
					return;
				}

				// An empty dress object still adds the player, with only the id filled in.
				if (dress.Count > 0)
				{
					if (dress["code"] != null)
					{
						playerInfo.Character = (string)dress["code"];
					}
					else 
					{
						Debug.LogError("No dress for user!");
					}
					playerInfo.Skill = (string)dress["stunt"];

					if (dress["star_data"] != null)
					{
						star = dress["star_data"];
						// Skill cooldown and values are applied only when star_data has at least
						// one field.
						if(star.Count>0)
						{
							playerInfo.SkillCDTime = star["stunt_cd"].AsFloat;
							playerInfo.SkillData = MomoUtility.StringToFloatArray((string)star["stunt_value"]);
						}
					}
	
					lucky = dress["buff"];
					if (lucky["buff_id"] != null)
					{
						playerInfo.Buff = lucky["buff_id"].AsInt;
					}
					if (lucky["buff_value"] != null)
					{
						playerInfo.BuffData = MomoUtility.StringToFloatArray((string)lucky["buff_value"]);
					}
				}

				playerInfoList.Add(playerInfo);
			}
			result.ResultObject = playerInfoList;
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage run request formatter for firstPay server API.
	/// </summary>
	public class RageRunFirstPayRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunFirstPayRequestFormatter"/> class.
		/// </summary>
		public RageRunFirstPayRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Post, "{0}/v2/role/first_pay", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildDeviceInfoValuePair(),
				BuildServerIdValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair()
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// This applies money to MomoClient.CurrentPlayer, whereas the other award formatters
			// in this file use Client.CurrentUser.PlayerInfo.
			SimpleJSON.JSONNode data = json["data"];

			// Set awards
			ParsePlayerMoney(data, MomoClient.CurrentPlayer);
			MomoPlayerAwardInfo awards = ParsePlayerAward(data);
			result.ResultObject = awards;

			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage run request formatter for getUser server API.
	/// </summary>
	public class RageRunGetUserRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetUserRequestFormatter"/> class.
		/// </summary>
		public RageRunGetUserRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v1/role/info", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildDeviceInfoValuePair(),
				BuildServerIdValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair()
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			SimpleJSON.JSONNode data = json["data"];

			string userId = (string)data["user_id"];
			string playerId = (string)data["id"];
			SimpleJSON.JSONArray mapArray = json["data"]["map"].AsArray;
			
			MomoPlayer player = null;
			// If the returned user is the current one and already has PlayerInfo, that object is
			// updated in place. Otherwise a fresh player is built with the current server id.
			bool isCurrentUser = (Client.CurrentUser != null) 
				&& (Client.CurrentUser.Id.Equals(userId));
			if (isCurrentUser
				&& Client.CurrentUser.PlayerInfo != null)
			{
				player = Client.CurrentUser.PlayerInfo;
			}
			else
			{
				player = new MomoPlayer(playerId);
				player.ServerId = RageChannel.CurrentServerId;
				player.UserId = userId;
			}

			// A current user without PlayerInfo gets the new player installed before
			// ParsePlayerInfo runs, so the parse fills the very object the client holds.
			if (isCurrentUser
				&& Client.CurrentUser.PlayerInfo == null)
			{
				Client.CurrentUser.PlayerInfo = player;
			}

			ParsePlayerInfo(data, player);
			if (mapArray != null)
			{
				// Maps are cleared only when the response carries a map array. The list is then
				// rebuilt keyed by map id, so maps missing from the response are removed.
				player.maps.Clear();
				for (int i = 0; i < mapArray.Count; i++)
				{
					MomoMap mapData = new MomoMap();
					mapData.id = (string)mapArray[i]["id"];
					// The des field takes the server's type value and activitesName takes the
					// server's des value. Keep this pairing when touching either side.
					mapData.des = (string)mapArray[i]["type"];
					mapData.activitesName = (string)mapArray[i]["des"];

					player.maps.Add(mapData.id, mapData);
				}
			} 

			result.ResultObject = player;
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage run request formatter for getAnyUser server API.
	/// </summary>
	public class RageRunGetAnyUserRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetAnyUserRequestFormatter"/> class.
		/// </summary>
		public RageRunGetAnyUserRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/role/show", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildDeviceInfoValuePair(),
				BuildServerIdValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair(),
				new KeyValuePair<string, string>("id", request.Parameters[0].ToString())
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			SimpleJSON.JSONNode data = json["data"];

			string userId = (string)data["user_id"];
			string playerId = (string)data["id"];

			// A new player object is always built here and never linked to the current user. Its
			// ServerId is not set.
			MomoPlayer player = new MomoPlayer(playerId);
			ParsePlayerInfo(data, player);
			// UserId is assigned after ParsePlayerInfo, so this value wins over anything the parse
			// may have put there.
			player.UserId = userId;

			result.ResultObject = player;
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

    /// <summary>
    /// Rage run request formatter for bind push token server API.
    /// </summary>
    public class RageRunBindTokenRequestFormatter : RageRunRequestFormatter
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="LorvaTo.Client.RageRun.RageRunBindTokenRequestFormatter"/> class.
        /// </summary>
        /// <param name="channel">Request channel.</param>
        public RageRunBindTokenRequestFormatter(RageRunRequestChannel channel)
            : base(MomoHttpRequestType.Post, "{0}/v2/passport/bind_token", channel)
        {
        }

        /// <summary>
        /// Gets the key-values pairs for the MomoRequest
        /// that could be used for building the string to be submitted to server.
        /// </summary>
        /// <returns>Key-value paris.</returns>
        /// <param name="request">Request.</param>
        protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
        {
            // Parameters[0] supplies the device token sent for binding.
            return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildDeviceInfoValuePair(),
				BuildServerIdValuePair(),
				BuildClientIdValuePair(),
				BuildTimestampValuePair(),
				new KeyValuePair<string, string>("device_token", request.Parameters[0].ToString()),
			};
        }

        /// <summary>
        /// Sets the expected result.
        /// </summary>
        /// <param name="json">Server return.</param>
        /// <param name="result">Result to be feedback.</param>
        protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
        {
            // The reply body is not read, so any reply reaching here counts as success.
            result.ServerResponse = MomoServerResponseType.Successful;
        }
    }

	/// <summary>
	/// Rage Run request formatter for get gift list result server API.
	/// </summary>
    public class RageRunGetGiftListResultRequestFormatter : RageRunRequestFormatter
    {
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetGiftListResultRequestFormatter"/> class.
		/// </summary>
		public RageRunGetGiftListResultRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/gift/peck", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			// This request sends no client id pair, unlike most of the other formatters.
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair()
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			int code = json["status"].AsInt;

			// A non-200 status returns the error node as ResultObject with ReturnedError and skips
			// parsing data.
			if (code != 200)
			{
				result.ResultObject = json["error"];
				result.ServerResponse = MomoServerResponseType.ReturnedError;
				return;
			}

			SimpleJSON.JSONNode dataJson = json["data"];

			List<MomoGift> giftList = new List<MomoGift>();

			// Entries are read by index and null ones are skipped. Missing numeric fields read as
			// 0 through AsInt.
			for (int i = 0; i < dataJson.Count; i++)
			{
				SimpleJSON.JSONNode giftNode = dataJson[i];
				if (giftNode == null)
				{
					continue;
				}
				MomoGift gift = new MomoGift();
				// The key strings must match the server's spelling exactly, including "recieved".
				gift.id = giftNode["id"].AsInt;
				gift.qualify = giftNode["qualify"].AsInt;
				gift.channel = giftNode["channel"].AsInt;
				gift.category = giftNode["category"].AsInt;
				gift.end_time = giftNode["end_time"].AsInt;
				gift.recieved = giftNode["recieved"].AsInt;
				gift.time_limit = giftNode["time_limit"].AsInt;
				gift.begin_time = giftNode["begin_time"].AsInt;
				gift.show_time_end = giftNode["show_time_end"].AsInt;
				gift.show_time_type = giftNode["show_time_type"].AsInt;
				gift.show_time_begin = giftNode["show_time_begin"].AsInt;
				gift.code = (string)giftNode["code"];
				gift.name = (string)giftNode["name"];
				gift.grade = (string)giftNode["grade"];
				gift.reward = (string)giftNode["reward"];
				gift.description = (string)giftNode["description"];
				giftList.Add(gift);
			}

			result.ResultObject = giftList;
			result.ServerResponse = MomoServerResponseType.Successful;
		}
    }

	/// <summary>
	/// Rage Run request formatter for get one gift result server API.
	/// </summary>
	public class RageRunGetOneGiftResultRequestFormatter : RageRunRequestFormatter 
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGetOneGiftResultRequestFormatter"/> class.
		/// </summary>
		public RageRunGetOneGiftResultRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/gift/recieve", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			// Parameters[0] supplies the gift code, and ToString on a null entry throws.
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair(),
				new KeyValuePair<string, string>("code", request.Parameters[0].ToString())
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// On a non-200 status the error node is returned and the player's money is left
			// untouched.
			int statusCode = json["status"].AsInt;
			if (statusCode != 200)
			{
				result.ResultObject = json["error"];
				result.ServerResponse = MomoServerResponseType.ReturnedError;
				return;
			}

			SimpleJSON.JSONNode data = json["data"];
			// Money is updated on the current user first, then the award summary is parsed from
			// the same data node.
			ParsePlayerMoney(data, Client.CurrentUser.PlayerInfo);
			MomoPlayerAwardInfo awards = ParsePlayerAward(data);

			result.ResultObject = awards;
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// For universal gift only.
	/// Rage Run request formatter for get gift code result server API.
	/// </summary>
	public class RageRunGiftCodeResultRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGiftCodeResultRequestFormatter"/> class.
		/// </summary>
		public RageRunGiftCodeResultRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/gift/get", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair(),
				new KeyValuePair<string, string>("code", request.Parameters[0].ToString())
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// There is no status check in this method. The data node is parsed as given.
			SimpleJSON.JSONNode data = json["data"];
			ParsePlayerMoney(data, Client.CurrentUser.PlayerInfo);
			MomoPlayerAwardInfo awards = ParsePlayerAward(data);

			result.ResultObject = awards;
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage Run request formatter for one dollar award server API.
	/// </summary>
	public class RageRunOneDollarResultRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunOneDollarResultRequestFormatter"/> class.
		/// </summary>
		public RageRunOneDollarResultRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/gift/get", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			// This uses the same endpoint and parameters as the gift code request. Only the 409
			// handling below sets it apart.
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair(),
				new KeyValuePair<string, string>("code", request.Parameters[0].ToString())
			};
		}

		protected override void ParseErrorCode(string error, SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// Error "409" marks the one-dollar gift as no longer available and clears
			// ResultObject. Other codes change nothing here, and ServerResponse is not touched.
			if (error.Equals("409"))
			{
				MomoClient.CurrentPlayer.canGetOneDollarGift = false;
				result.ResultObject = null;
			}
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// On success, money is applied to the current user and the award summary is returned.
			SimpleJSON.JSONNode data = json["data"];
			ParsePlayerMoney(data, Client.CurrentUser.PlayerInfo);
			MomoPlayerAwardInfo awards = ParsePlayerAward(data);

			result.ResultObject = awards;
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}

	/// <summary>
	/// Rage Run request formatter for share gift result.
	/// </summary>
	public class RageRunGiftShareResultRequestFormatter : RageRunRequestFormatter
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="LorvaTo.Client.RageRun.RageRunGiftShareResultRequestFormatter"/> class.
		/// </summary>
		public RageRunGiftShareResultRequestFormatter(RageRunRequestChannel channel)
			: base(MomoHttpRequestType.Get, "{0}/v2/index/share", channel)
		{
		}

		/// <summary>
		/// Gets the key-values pairs for the MomoRequest
		/// that could be used for building the string to be submitted to server.
		/// </summary>
		/// <returns>Key-value paris.</returns>
		/// <param name="request">Request.</param>
		protected override KeyValuePair<string, string>[] GetKeyValuePairs(MomoRequest request)
		{
			return new KeyValuePair<string, string>[]
			{
				BuildAccessTokenValuePair(),
				BuildSignatureValuePair(),
				BuildServerIdValuePair(),
				BuildTimestampValuePair(),
				BuildDeviceInfoValuePair()
			};
		}

		/// <summary>
		/// Sets the expected result.
		/// </summary>
		/// <param name="json">Server return.</param>
		/// <param name="result">Result to be feedback.</param>
		protected override void SetExpectedResult(SimpleJSON.JSONNode json, MomoRequestResult result)
		{
			// Share rewards go through the same money and award parsing as the gift requests.
			SimpleJSON.JSONNode data = json["data"];
			ParsePlayerMoney(data, Client.CurrentUser.PlayerInfo);
			MomoPlayerAwardInfo awards = ParsePlayerAward(data);

			result.ResultObject = awards;
			result.ServerResponse = MomoServerResponseType.Successful;
		}
	}
}
