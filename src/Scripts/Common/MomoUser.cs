using System;

namespace LorvaTo.Client
{
	/// <summary>
	/// LorvaTo user represent the user that is playing a LorvaTo game, it contains both the
	/// player's information as well as the user's information.
	/// <br />
	/// ID is the user id for the player in database, username is the name that can be used to 
	/// log in the game.
	/// <br />
	/// An user can log in with either their player name, or email when they registed the account.
	/// <br />
	/// In order to check whether the player information is avaliable, check the PlayerInfo property,
	/// then you shall have the player information ready to go.
	/// </summary>
	public class MomoUser
	{
		/// <summary>
		/// Uses no avatar, 0 coins and ServerID 0.
		/// </summary>
		public MomoUser (string id, string username) : this(id, username, null, 0)
		{
		}

		public MomoUser (string id, string username, string avatar, long coins)
		{
			this.Id = id;
			this.Username = username;
			this.ServerID = 0;
			this.AvatarURL = avatar;
			this.Coins = coins;
			// Only SetLastTimePlayed turns this on.
			this.PlayedWithEachOther = false;
			
		}

		public MomoUser (string id, string username, int serverid,string avatar, long coins)
		{
			this.Id = id;
			this.Username = username;
			this.ServerID = serverid;
			this.AvatarURL = avatar;
			this.Coins = coins;
			this.PlayedWithEachOther = false;
			
		}

		/// <summary>
		/// The id of the user.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id {
			get;
			private set;
		}

		/// <summary>
		/// The username that was passed in to the login server.
		/// </summary>
		/// <value>The username.</value>
		public string Username {
			get;
			private set;
		}

		/// <summary>
		/// Gets the access token that is assigned to the user at the first time they logged in.
		/// </summary>
		/// <value>The access token.</value>
		public string AccessToken {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the server ID.
		/// </summary>
		/// <value>The server I.</value>
		public int ServerID {
			get;
			private set;
		}

		/// <summary>
		/// If the user has logged in using FB token or gameCenter authentication, then this
		/// property will be the name passed in, otherwise, this is empty.
		/// </summary>
		/// <value>The third party user identifier.</value>
		public string ThirdPartyUserId {
			get;
			internal set;
		}
		
		/// <summary>
		/// If the user has logged in using FB token or gameCenter authentication, then this
		/// property will be the token passed in, otherwise, this is empty.
		/// </summary>
		/// <value>The third party token.</value>
		public string ThirdPartyToken {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the name of the player.
		/// </summary>
		/// <value>The name of the player.</value>
		public string PlayerName {
			get {
				// Falls back to Username while PlayerInfo is null.
				return this.PlayerInfo == null? Username:PlayerInfo.Name;
			}
		}

		/// <summary>
		/// If the user has logged in using an email address, then this property will contain the email address.
		/// </summary>
		/// <value>The email.</value>
		public string Email {
			get;
			internal set;
		}

		/// <summary>
		/// Gets or sets the avatar URL.
		/// </summary>
		/// <value>The avatar URL.</value>
		public string AvatarURL {
			get;
			internal set;
		}

		/// <summary>
		/// Gets or sets the total number of coins that the player has in their inventory
		/// </summary>
		/// <value>The coins.</value>
		public long Coins {
			get;
			internal set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is follower.
		/// </summary>
		/// <value><c>true</c> if this instance is follower; otherwise, <c>false</c>.</value>
		public bool IsFollower {
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance is following.
		/// </summary>
		/// <value><c>true</c> if this instance is following; otherwise, <c>false</c>.</value>
		public bool IsFollowing {
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is friend.
		/// </summary>
		/// <value><c>true</c> if this instance is friend; otherwise, <c>false</c>.</value>
		public bool IsFriend {
			get {
				// A friend needs both directions; one-way following gives false.
				return this.IsFollower && this.IsFollowing;
			}
		}

		public bool PlayedWithEachOther {
			get;
			private set;
		}

		/// <summary>
		/// Holds default(DateTime) until SetLastTimePlayed; check PlayedWithEachOther first.
		/// </summary>
		public DateTime LastTimePlayed {
			get;
			private set;
		}

		/// <summary>
		/// False until UpdateRankingInfo runs; before that Ranking and DailyRanking are null and
		/// Score is 0.
		/// </summary>
		public bool HaveRankingInfo {
			get;
			private set;
		}

		public string Ranking {
			get;
			private set;
		}

		public string DailyRanking {
			get;
			private set;
		}

		public long Score {
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets information about the player, if this user is really a player.
		/// </summary>
		/// <value>The player info.</value>
		public MomoPlayer PlayerInfo {
			get;
			internal set;
		}

		public void SetLastTimePlayed (DateTime time) {
			this.LastTimePlayed = time;
			this.PlayedWithEachOther = true;
		}

		public void UpdateRankingInfo (string dailyRanking, string ranking, long score) {
			this.DailyRanking = dailyRanking;
			this.Ranking = ranking;
			this.Score = score;
			this.HaveRankingInfo = true;
		}

		public void ChangeName (string username) {
			// Changes Username only. PlayerName reflects it only while PlayerInfo is null.
			this.Username = username;
		}
	}
}
