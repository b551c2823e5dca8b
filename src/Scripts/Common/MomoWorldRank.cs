/*
 * One page of the world ranking with the players on it, plus the viewing player's own entry in
 * Self. The constructor creates Players empty, and the list is filled in place.
 */
using System.Collections.Generic;

namespace LorvaTo.Client
{
	/// <summary>
	/// 世界排行榜的一页。
	/// </summary>
	public class MomoWorldRank
	{
		public MomoWorldRank(int page, int totalPages)
		{
			Page = page;
			TotalPages = totalPages;
			Players = new List<MomoWorldRankPlayer>();
		}

		public int Page { get; internal set; }
		public int TotalPages { get; internal set; }
		public MomoWorldRankPlayer Self { get; internal set; }
		/// <summary>
		/// The list reference cannot be replaced; only its contents change.
		/// </summary>
		public List<MomoWorldRankPlayer> Players { get; private set; }
	}

	/// <summary>
	/// 排行榜上的一名玩家。
	/// </summary>
	public class MomoWorldRankPlayer
	{
		public string RoleId { get; internal set; }
		public string UserId { get; internal set; }
		public string Name { get; internal set; }
		public int Rank { get; internal set; }
		public int Title { get; internal set; }
		public int Score { get; internal set; }
		public int Level { get; internal set; }
	}
}
