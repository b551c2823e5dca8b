// Stand-in for RageRun's chat server: the WebSocket at /im/ws that carries MomoChatMessage as protobuf binary.
// Each connection is a role, known from the access token the HTTP API issued; world and horn reach everyone, private
// and custom messages reach their target, status goes to the others and is kept as the role's online status, a horn
// uses one of the role's horns, a friend application reaches its target as Apply, and a message to an absent or
// refusing target, or a horn with none left, comes back as Error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;

namespace RageRun.Server
{
	/// <summary>The chat message as it goes over the socket (the client's MomoChatMessage fields 1 to 11).</summary>
	[ProtoContract]
	public class ChatMessage
	{
		[ProtoMember(1)] public ChatType Type;
		[ProtoMember(2)] public string Content;
		[ProtoMember(3)] public string From;
		[ProtoMember(4)] public string FromName;
		[ProtoMember(5)] public string To;
		[ProtoMember(6)] public string ToName;
		[ProtoMember(7)] public string Time;
		[ProtoMember(8)] public string color;
		[ProtoMember(9)] public string FromAvatar;
		[ProtoMember(10)] public string ToAvatar;
		[ProtoMember(11)] public string VIP;
	}

	/// <summary>The client's MomoChatMessageType values.</summary>
	public enum ChatType { World, BroadCast, Private, Room, System, Status, Friend, Custom, Block, CancelBlock, Recent, Error, Apply }

	/// <summary>A signed-in role as the chat knows it.</summary>
	public class ChatRole
	{
		public string Id, Name, Avatar;
	}

	public partial class GameServer
	{
		ChatServer chat;

		/// <summary>The chat on this server's port: the WebSocket at /im/ws.</summary>
		public ChatServer Chat { get { lock (Routes) return chat ?? (chat = new ChatServer(this)); } }
	}

	public class ChatServer
	{
		const int RecentKept = 20;
		// Friend status values of the client (eCommunicationPeopleStatu).
		const string StatusOffline = "0", StatusIdle = "1";

		class Connection
		{
			public ChatRole Role;
			public WebSocket Socket;
			public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
		}

		readonly GameServer server;
		readonly List<Connection> connections = new List<Connection>();
		readonly List<ChatMessage> recent = new List<ChatMessage>();
		readonly Dictionary<string, string> statuses = new Dictionary<string, string>();

		public ChatServer(GameServer server)
		{
			this.server = server;
			// A friend application made over HTTP reaches its target, if connected, as an Apply message.
			Func<Request, string> apply;
			if (server.Routes.TryGetValue("/v2/friend/apply", out apply))
				server.Routes["/v2/friend/apply"] = q =>
				{
					var body = apply(q);
					var account = server.Api.Accounts.Values.FirstOrDefault(a => a.Token == q["access_token"]);
					var target = server.Api.Roles.Values.FirstOrDefault(r => r.Name == q["name"]);
					if (body.Contains("\"status\":200") && account != null && target != null)
						SendApply(ChatRoleOf(account.Role), target.Id);
					return body;
				};
		}

		/// <summary>The roles connected now.</summary>
		public string[] Online { get { lock (connections) return connections.Select(c => c.Role.Id).ToArray(); } }

		/// <summary>A role's online status as the friend lists give it: the last status it sent, "0-" when not connected.</summary>
		public string StatusOf(string roleId) { string s; lock (statuses) return statuses.TryGetValue(roleId, out s) ? s : StatusOffline + "-"; }

		void SetStatus(string roleId, string status) { lock (statuses) { if (status == null) statuses.Remove(roleId); else statuses[roleId] = status; } }

		bool UseHorn(string roleId)
		{
			Role role;
			lock (server) { if (!server.Api.Roles.TryGetValue(roleId, out role) || role.Horn <= 0) return false; role.Horn--; return true; }
		}

		ChatRole RoleOf(Request req)
		{
			lock (server)
			{
				var account = server.Api.Accounts.Values.FirstOrDefault(a => a.Token != null && a.Token == req["access_token"]);
				return account == null || account.Role == null ? null : ChatRoleOf(account.Role);
			}
		}

		static ChatRole ChatRoleOf(Role role) { return new ChatRole { Id = role.Id, Name = role.Name }; }

		bool Refuses(string targetId, string fromId)
		{
			Role target;
			lock (server) return server.Api.Roles.TryGetValue(targetId, out target) && target.Black.Contains(fromId);
		}

		/// <summary>Takes the chat's request: /im/ws opens a chat connection.</summary>
		public bool Handle(HttpListenerContext ctx, Request req)
		{
			if (req.Path != "/im/ws") return false;
			Accept(ctx, req);
			return true;
		}

		async void Accept(HttpListenerContext ctx, Request req)
		{
			var role = ctx.Request.IsWebSocketRequest ? RoleOf(req) : null;
			if (role == null)
			{
				ctx.Response.StatusCode = ctx.Request.IsWebSocketRequest ? 403 : 400;
				ctx.Response.Close();
				return;
			}
			var conn = new Connection { Role = role };
			try { conn.Socket = (await ctx.AcceptWebSocketAsync(null)).WebSocket; }
			catch { return; }
			lock (connections) connections.Add(conn);
			SetStatus(role.Id, StatusIdle);
			await SendOthers(conn, Status(role, StatusIdle));
			try { await Receive(conn); }
			catch { }
			lock (connections) connections.Remove(conn);
			SetStatus(role.Id, null);
			await SendOthers(conn, Status(role, StatusOffline));
			try { conn.Socket.Abort(); } catch { }
		}

		async Task Receive(Connection conn)
		{
			var buffer = new byte[8192];
			while (conn.Socket.State == WebSocketState.Open)
			{
				var data = new MemoryStream();
				WebSocketReceiveResult r;
				do
				{
					r = await conn.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (r.MessageType == WebSocketMessageType.Close)
					{
						await conn.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
						return;
					}
					data.Write(buffer, 0, r.Count);
				} while (!r.EndOfMessage);
				if (r.MessageType != WebSocketMessageType.Binary) continue;
				data.Position = 0;
				await Handle(conn, Serializer.Deserialize<ChatMessage>(data));
			}
		}

		async Task Handle(Connection conn, ChatMessage m)
		{
			var role = conn.Role;
			m.From = role.Id;
			if (string.IsNullOrEmpty(m.FromName)) m.FromName = role.Name;
			m.Time = Now();
			switch (m.Type)
			{
				case ChatType.World:
				case ChatType.BroadCast:
					if (string.IsNullOrEmpty(m.Content)) return;
					if (m.Type == ChatType.BroadCast && !UseHorn(role.Id))
					{
						await Send(conn, new ChatMessage { Type = ChatType.Error, Content = "喇叭不足", From = role.Id, To = role.Id, Time = Now() });
						return;
					}
					lock (recent)
					{
						recent.Add(m);
						if (recent.Count > RecentKept) recent.RemoveAt(0);
					}
					foreach (var c in Snapshot().Where(c => !Refuses(c.Role.Id, role.Id)))
						await Send(c, m);
					break;
				case ChatType.Private:
				case ChatType.Custom:
					if (string.IsNullOrEmpty(m.Content)) return;
					var targets = Snapshot().Where(c => c.Role.Id == m.To).ToList();
					if (targets.Count == 0)
					{
						await Send(conn, new ChatMessage { Type = ChatType.Error, Content = "对方不在线", From = m.To, To = role.Id, Time = Now() });
						return;
					}
					if (Refuses(m.To, role.Id))
					{
						await Send(conn, new ChatMessage { Type = ChatType.Error, Content = "对方拒绝接收你的消息", From = m.To, To = role.Id, Time = Now() });
						return;
					}
					m.ToName = targets[0].Role.Name;
					foreach (var c in targets) await Send(c, m);
					break;
				case ChatType.Status:
				case ChatType.Friend:
					if (m.Type == ChatType.Status) SetStatus(role.Id, m.Content);
					await SendOthers(conn, m);
					break;
				case ChatType.Recent:
					ChatMessage[] last;
					lock (recent) last = recent.ToArray();
					last = last.Where(r => !Refuses(role.Id, r.From)).ToArray();
					foreach (var r in last) await Send(conn, r);
					break;
			}
		}

		/// <summary>Tells a role that another one asks to be its friend (the HTTP side calls it on a friend application).</summary>
		public Task SendApply(ChatRole from, string toId)
		{
			var m = new ChatMessage { Type = ChatType.Apply, From = from.Id, FromName = from.Name, FromAvatar = from.Avatar, To = toId, Time = Now() };
			return Task.WhenAll(Snapshot().Where(c => c.Role.Id == toId).Select(c => Send(c, m)));
		}

		/// <summary>A system message to every connection.</summary>
		public Task SendSystem(string content)
		{
			var m = new ChatMessage { Type = ChatType.System, Content = content, Time = Now() };
			return Task.WhenAll(Snapshot().Select(c => Send(c, m)));
		}

		static ChatMessage Status(ChatRole role, string status)
		{
			return new ChatMessage { Type = ChatType.Status, Content = status, From = role.Id, FromName = role.Name, FromAvatar = role.Avatar, Time = Now() };
		}

		static string Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(); }

		List<Connection> Snapshot() { lock (connections) return connections.ToList(); }

		async Task SendOthers(Connection from, ChatMessage m)
		{
			foreach (var c in Snapshot().Where(c => c != from)) await Send(c, m);
		}

		static async Task Send(Connection c, ChatMessage m)
		{
			var stream = new MemoryStream();
			Serializer.Serialize(stream, m);
			await c.SendLock.WaitAsync();
			try
			{
				if (c.Socket.State == WebSocketState.Open)
					await c.Socket.SendAsync(new ArraySegment<byte>(stream.ToArray()), WebSocketMessageType.Binary, true, CancellationToken.None);
			}
			catch { }
			finally { c.SendLock.Release(); }
		}
	}
}
