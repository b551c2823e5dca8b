using System;
using LorvaTo.Server.Configs;

namespace LorvaTo.Client
{
	/// <summary>
	/// A server is a gate where the client will contact the lorvato API. Each server contains
	/// a host address which the client will use to establish the connection with the game.
	/// <br />
	/// There are usually two ways to establish connection, the HTTP channel, which requires the client
	/// to send a connection per request, or the TCP socket channel that requires a continuous socket
	/// connection between the client and the server.
	/// </summary>
	[System.Serializable]
	public class MomoServer : MomoObjectWithId
	{
		public MomoServer (int id) : base(id)
		{
		}

		public MomoServer () : base ()
		{

		}
		/// <summary>
		/// Gets the server's name.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get; 
			internal set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the host address for the server to connect.
		/// </summary>
		/// <value>The host address.</value>
		public string HostAddress {
			get; 
			internal set;
		}

		/// <summary>
		/// Set internally like HostAddress; nothing in this class reads it.
		/// </summary>
		public string ChatServer {
			get;
			internal set;			
		}

		/// <summary>
		/// Gets a value indicating whether this instance has custom message.
		/// </summary>
		/// <value><c>true</c> if this instance has custom message; otherwise, <c>false</c>.</value>
		public bool HasCustomMessage {
			get {
				// Treats both null and "" as no message.
				return !string.IsNullOrEmpty(this.CustomMessage);
			}
		}
		
		/// <summary>
		/// Gets the custom message for this server, it can be empty if no message is provided.
		/// </summary>
		/// <value>The server message.</value>
		public string CustomMessage {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the status of the server, it can either be in maintenance, normal, busy or stop.
		/// </summary>
		/// <value>The status.</value>
		public MomoServerStatus status {
			get {
				// Maps the raw Status code to the enum. Any unlisted code falls back to Normal;
				// for example, Status 7 reports Normal.
				switch (Status) {
				case 0: return MomoServerStatus.Normal; 
				case 3: return MomoServerStatus.Busy;
				case 4: return MomoServerStatus.TooBusy;
				case 1: return MomoServerStatus.Maintenance;
				case 2: return MomoServerStatus.Shutdown;
				default: return MomoServerStatus.Normal;
				}
			}
		}

		/// <summary>
		/// Gets the status server.
		/// 0：Normal
		/// 1：Maintenance
		/// 2：Shutdown
		/// 3：Busy
		/// 4：TooBusy
		/// </summary>
		/// <value>The status.</value>
		internal int Status {
			get;
			set;
		}

		/// <summary>
		/// Gets the recommend, for new players, the recommendation server is usually the one being specified.
		/// <br />
		/// 0，Not recommended
		/// 1，Newest server
		/// 2，Recommended server
		/// </summary>
		/// <value>The recomment.</value>
		public int Recommend {
			get;
			internal set;
		}

		/// <summary>
		/// Gives the same answer as IsRecommended. Only 2 counts, so 1 (newest server) is not
		/// recommended.
		/// </summary>
		public bool isRecommend {
			get { return this.Recommend==2;}
		}

		/// <summary>
		/// Gets the game server, if there's a multiple game server, they are delimited by ",".
		/// </summary>
		/// <value>The game server.</value>
		public string GameServer {
			get;
			internal set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has multiple game server.
		/// </summary>
		/// <value><c>true</c> if this instance has multiple game server; otherwise, <c>false</c>.</value>
		public bool HasMultipleGameServer {
			get {
				// Requires GameServer to be non-null, or this throws NullReferenceException.
				return this.GameServer.Contains(",");
			}
		}

		/// <summary>
		/// Gets a list of the game servers, delimited by ",".
		/// </summary>
		/// <returns>The game servers.</returns>
		public string[] GetGameServers () {
			// Entries are not trimmed and empty ones are kept: "a,b," gives three entries, the
			// last one "".
			return this.GameServer.Split(new char[] { ',' });
		}

		/// <summary>
		/// Gets the server startup time.
		/// </summary>
		/// <value>The server startup time.</value>
		public DateTime StartupTime {
			get;
			internal set;
		}

		/// <summary>
		/// Gets the maintenance begin time.
		/// </summary>
		/// <value>The maintenance begin time.</value>
		public DateTime MaintenanceBegin {
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets the maintenance end time.
		/// </summary>
		/// <value>The maintenance end time.</value>
		public DateTime MaintenanceEnd {
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets the platform.
		/// </summary>
		/// <value>The platform.</value>
		public string Platform {
			get;
			internal set;
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is recommended.
		/// </summary>
		/// <value><c>true</c> if this instance is recommended; otherwise, <c>false</c>.</value>
		public bool IsRecommended {
			get {
				return this.Recommend == 2;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is in maintenance.
		/// </summary>
		/// <value><c>true</c> if this instance is in maintenance; otherwise, <c>false</c>.</value>
		public bool IsInMaintenance {
			get {
				// Compares against UtcNow, so both times must be UTC. Both bounds are exclusive,
				// and unset (default) times give false.
				return this.MaintenanceBegin < DateTime.UtcNow && DateTime.UtcNow < this.MaintenanceEnd;
			}
		}

		/// <summary>
		/// Selects the one game server and set the game server property.
		/// </summary>
		/// <param name="ip">Ip.</param>
		public void SelectOneGameServer (string ip) {
			// Don't change it if it doesn't have multiple game server to select from.
			if (!this.HasMultipleGameServer) {
				return;
			}
			
			// The ip is not checked against GetGameServers. Once it has no comma, later calls
			// return early.
			this.GameServer = ip;
		}
	}
}
