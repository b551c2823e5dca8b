/*
 * Drives chat end to end against a GameServer started inside the test, with two chat connections.
 * Me's connection is run by a MomoChatServiceHandler in the frame loop, and Friend's is pumped by
 * hand. Between them they exchange status, world, private, horn, custom and friend-list traffic.
 * Both connections raise the same static MomoChatService.OnMessage event, so Record tags each
 * message with the receiver field, which Until sets to "Friend" only while Friend's incoming
 * messages are dispatched. The constructor signs Friend in, connects him and logs him off before
 * signing Me in. Dispose undoes the subscriptions, the login, the server address and the data
 * path, so the next test starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LorvaTo.Client;
using LorvaTo.Client.Chat;
using LorvaTo.Ragerun;
using RageRun.Tests.Screens;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Chat
{
	/// <summary>Two players on the chat stand-in: "Me" runs as the game does (MomoChatServiceHandler in the frame loop,
	/// MomoCommunication, the notice screen); "Friend" is a second MomoChatService connection signed in before.</summary>
	public class ChatTests : IDisposable
	{
		readonly RageRun.Server.GameServer server;
		readonly MomoChatService friend;
		/// <summary>
		/// The old data path and server address are kept so Dispose can put them back; the
		/// constructor points both at this test's own temp folder and server.
		/// </summary>
		readonly string meId, friendId, oldDataPath, oldAddress;
		readonly NetWorkTransceiver on;
		/// <summary>
		/// Every message Record saw, in arrival order, keyed by whose connection dispatched it
		/// ("Me" or "Friend").
		/// </summary>
		readonly List<KeyValuePair<string, MomoChatMessage>> got = new List<KeyValuePair<string, MomoChatMessage>>();
		/// <summary>
		/// The player Record files the next message under: it stays "Me" except while
		/// friend.DispatchIncomingMessages runs inside Until.
		/// </summary>
		string receiver = "Me";

		public ChatTests()
		{
			Host.Reset();
			oldDataPath = Application.persistentDataPath;
			oldAddress = MomoClientSettings.sIP;
			// A new Guid gives each test its own folder, so conversations saved by one test are
			// not read by another.
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ragerun-chat-" + Guid.NewGuid().ToString("N"));
			ScreenKit.FreshPlayer();
			server = new RageRun.Server.GameServer(0);
			server.Start();
			MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
			MomoClientSettingsLoader.DevSwitcherOn = false;
			MomoCommunication.GetCommunication(MomoCommunication.eCommunicationType.World);
			MomoChatService.OnMessage += Record;
			ScreenKit.StartScreens();
			// One frame, so that Host runs the screens' Start messages before the chat notice is
			// built.
			Host.Frame();
			RageRun.Example.Scenes.BuildChatNotice();
			// Hosts the sign-in and log-off coroutines, which need a MonoBehaviour to run on.
			on = new GameObject("NetWork").AddComponent<NetWorkTransceiver>();

			ScreenKit.SignIn(on, "Friend");
			friendId = MomoClient.CurrentPlayer.Id;
			// Friend's service comes from the non-public parameterless constructor and is kept
			// only in this field. The static Instance is set back to null right after, and Connect
			// runs while Friend is still the signed-in player.
			friend = (MomoChatService)typeof(MomoChatService).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(null);
			typeof(MomoChatService).GetProperty("Instance").SetValue(null, null);
			friend.Connect();
			// Friend is logged off before Me signs in, but his chat connection is left open, which
			// is why the server can list two players online below.
			on.StartCoroutine(MomoClient.Instance.Logoff(on));
			Assert.True(ScreenKit.WaitFor(() => !MomoClient.Instance.IsLoggedIn));

			ScreenKit.SignIn(on, "Me");
			meId = MomoClient.CurrentPlayer.Id;
			new GameObject("ChatService").AddComponent<MomoChatServiceHandler>().StartConnection(0);
			// Ready once Me's service is running and the server's chat lists exactly two players
			// online.
			Assert.True(Until(() => MomoChatService.IsServiceRunning && server.Chat.Online.Length == 2));
		}

		public void Dispose()
		{
			// OnMessage is static, so without this Record would keep adding a finished test's
			// messages to its list.
			MomoChatService.OnMessage -= Record;
			MomoChatService.OnUserLogoff();
			friend.Disconnect();
			// The client is one per program: leave it logged off for the next test.
			on.StartCoroutine(MomoClient.Instance.Logoff(on));
			ScreenKit.WaitFor(() => !MomoClient.Instance.IsLoggedIn);
			server.Dispose();
			MomoClientSettings.sIP = oldAddress;
			Application.persistentDataPath = oldDataPath;
		}

		void Record(MomoChatMessage m) { got.Add(new KeyValuePair<string, MomoChatMessage>(receiver, m)); }

		/// <summary>
		/// Messages one player received, filtered by type; the world and horn tests expect Me to
		/// receive its own messages back from the server.
		/// </summary>
		IEnumerable<MomoChatMessage> Got(string who, MomoChatMessageType type) { return got.Where(g => g.Key == who && g.Value.Type == type).Select(g => g.Value); }

		/// <summary>Runs frames (Me's handler sends and dispatches) and pumps Friend's connection, whose messages are
		/// recorded but not stored in Me's conversations.</summary>
		bool Until(Func<bool> condition)
		{
			// Each time WaitFor tests its condition, Friend's outgoing queue is flushed first and
			// his incoming messages are dispatched with OnMessageCome detached. The condition is
			// tested last, after both players' traffic has been handled.
			return ScreenKit.WaitFor(() =>
			{
				friend.SendOutgoingMessages();
				MomoChatService.OnMessage -= MomoCommunication.OnMessageCome;
				receiver = "Friend";
				friend.DispatchIncomingMessages();
				receiver = "Me";
				// Re-attached whether or not it was attached before, so from the first Until on it
				// is subscribed at least once.
				MomoChatService.OnMessage += MomoCommunication.OnMessageCome;
				return condition();
			});
		}

		[Fact]
		public void BothPlayersConnectAndTheFriendSeesMeComeOnline()
		{
			Assert.Contains(meId, server.Chat.Online);
			Assert.Contains(friendId, server.Chat.Online);
			// Content "1" is Me's coming-online status as Friend receives it; the disconnect test
			// expects "0" for a player leaving.
			Assert.True(Until(() => Got("Friend", MomoChatMessageType.Status).Any(m => m.From == meId && m.Content == "1")));
		}

		[Fact]
		public void AWorldMessageReachesBothPlayers()
		{
			// An empty string means the message was accepted; otherwise the error text to show is
			// returned, as the length test checks.
			Assert.Equal(string.Empty, MomoCommunication.SendWorldMessage("hello all"));
			Assert.True(Until(() => Got("Me", MomoChatMessageType.World).Any() && Got("Friend", MomoChatMessageType.World).Any()));
			// Every world message recorded on either side came from Me, since Friend sends none
			// here.
			Assert.All(got.Where(g => g.Value.Type == MomoChatMessageType.World), g => Assert.Equal(meId, g.Value.From));
			Assert.Contains(MomoCommunication.GetWorldMessagesAndLink(null), m => m.Content == "hello all");
		}

		[Fact]
		public void APrivateMessageReachesOnlyItsTargetAndIsStoredAndReloaded()
		{
			// Friend sends on his own connection, so the message reaches Me only through the
			// server and Me's handler.
			friend.SendMessage(MomoChatMessage.NewMessageToSomeone("just you", meId));
			Assert.True(Until(() => Got("Me", MomoChatMessageType.Private).Any()));
			// Ten more frames give a stray copy time to reach Friend before the test asserts he
			// received none.
			Host.RunFrames(10);
			Assert.Empty(Got("Friend", MomoChatMessageType.Private));
			// Me stores the message in the one-to-one conversation keyed by the sender's id.
			Assert.Contains(MomoCommunication.GetOTOMessagesByCommunication(friendId, null), m => m.Content == "just you" && m.From == friendId);

			MomoCommunication.SaveNearest();
			var manager = typeof(MomoCommunication).GetNestedType("CommunicationManager", BindingFlags.NonPublic);
			// The saved file's path is read by reflection from the private loadLocalPath of the
			// static nearest CommunicationManager.
			var nearest = typeof(MomoCommunication).GetField("nearest", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			var saved = (string)manager.GetField("loadLocalPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(nearest);
			Assert.Contains("just you", File.ReadAllText(saved));
			// Switching the data path to the folder the save went to makes the
			// CommunicationManager built next, named "NearestCommunication.Communication", load
			// from there; Dispose restores the old path.
			Application.persistentDataPath = Path.GetDirectoryName(saved);
			var reloaded = manager.GetConstructor(new[] { typeof(string), typeof(int) }).Invoke(new object[] { "NearestCommunication.Communication", 20 });
			var datas = (Dictionary<string, MomoCommunication.Communication>)manager.GetField("datas").GetValue(reloaded);
			Assert.Contains(datas[friendId].GetChatMessageAndLink(null), m => m.Content == "just you" && m.Type == MomoChatMessageType.Private);
		}

		[Fact]
		public void APrivateMessageToAnAbsentPlayerComesBackAsAnError()
		{
			// The target is not one of the two online players, so the server answers Me with an
			// Error instead of delivering the message.
			MomoCommunication.SendPrivateMessageToSomeone("anyone there", "404");
			Assert.True(Until(() => Got("Me", MomoChatMessageType.Error).Any()));
			Assert.Empty(Got("Friend", MomoChatMessageType.Private));
		}

		[Fact]
		public void AHornIsBoughtThenUsedUpReachingEveryone()
		{
			// With no horn in stock the send is refused: Me gets an Error, and the last assertion
			// checks that this text was never broadcast.
			MomoChatService.SendHorn("no horn yet");
			Assert.True(Until(() => Got("Me", MomoChatMessageType.Error).Any()));
			// the horn window: with no horn, OK on its offer buys the shop's horns and sends
			var horn = ScreenKit.Build<UI.UIChatHorn>("UIChatHorn", h =>
			{
				// The window's fields are wired by name to children of the same names, as the
				// prefab would hold them.
				foreach (var f in new[] { "buttonSend", "buttonBuy", "buyTitle" }) ScreenKit.Set(h, f, ScreenKit.Child(h, f));
				foreach (var f in new[] { "number", "buyNum" }) ScreenKit.Set(h, f, ScreenKit.Child<UILabel>(h, f));
				ScreenKit.Set(h, "input", ScreenKit.Child<UIInput>(h, "input"));
			});
			horn.Open();
			// Cleared under its lock so that the later check for "Item not found!" sees only lines
			// written during the purchase and the send.
			lock (Debug.Lines) Debug.Lines.Clear();
			ScreenKit.Get<UIInput>(horn, "input").value = "listen up";
			horn.OnSendHornMessageClicked();
			// OK on the purchase offer buys horns and sends the message; on failure, the dialog's
			// text becomes the assertion message.
			ScreenKit.Click(DialogWindow.Instance.OkButton);
			Assert.True(Until(() => Got("Me", MomoChatMessageType.BroadCast).Any() && Got("Friend", MomoChatMessageType.BroadCast).Any()), DialogWindow.Instance.Message.text);
			Assert.Contains(MomoCommunication.GetHornMessagesAndLink(null), m => m.Content == "listen up");
			// The diamonds, the server's horn count and the window's label all show the state
			// after the purchase and one horn used; the label must match the server's 4.
			Assert.Equal(8, MomoClient.CurrentPlayer.Diamonds);
			Assert.Equal(4, server.Api.Roles[meId].Horn);
			Assert.Equal("4", ScreenKit.Get<UILabel>(horn, "number").text);
			Assert.DoesNotContain(Debug.Lines, l => l.Contains("Item not found!"));
			Assert.DoesNotContain(got, g => g.Value.Content == "no horn yet" && g.Value.Type == MomoChatMessageType.BroadCast);
		}

		/// <summary>Friend asks to be my friend through the server: his application shows in the dialog window, I agree there,
		/// and he is listed online.</summary>
		void BeFriends()
		{
			// Friend's access token is taken from the only account whose role is his; Single fails
			// the test if there is not exactly one such account.
			ScreenKit.Post(server, "v2/friend/apply", "access_token", server.Api.Accounts.Values.Single(a => a.Role != null && a.Role.Id == friendId).Token, "name", "Me");
			Assert.True(Until(() => DialogWindow.Instance.Message.text == string.Format(GUIMessages.NetworkGetApplyFriendFormat, "Friend")));
			ScreenKit.Click(DialogWindow.Instance.OkButton);
			// Asked for again with no callback; the wait below ends once the answer lists Friend
			// as Idle.
			MomoCommunication.OnGetFriendList(null);
			Assert.True(Until(() => MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.Idle).Any(c => c.id == friendId)));
			// the agreement's message reaches Friend before a test disconnects him
			Assert.True(Until(() => Got("Friend", MomoChatMessageType.Custom).Any()));
		}

		[Fact]
		public void AFriendOnlineIsListedOnlineThenBlackedAndUnblacked()
		{
			BeFriends();

			MomoRequestResult blacked = null, unblacked = null;
			// Each call reports through its callback; each wait ends when the result arrives, and
			// the test also requires it to be successful.
			MomoCommunication.OnBlackFriend(friendId, r => blacked = r);
			Assert.True(Until(() => blacked != null) && blacked.IsSuccessful);
			Assert.DoesNotContain(MomoCommunication.GetFriendListAndLink(null), c => c.id == friendId);
			Assert.Contains(MomoCommunication.GetBlackListAndLink(null), c => c.id == friendId);
			MomoCommunication.OnBlackRemove(friendId, r => unblacked = r);
			Assert.True(Until(() => unblacked != null) && unblacked.IsSuccessful);
			Assert.DoesNotContain(MomoCommunication.GetBlackListAndLink(null), c => c.id == friendId);
			// two friend lists asked for at once: each asker gets its own answer
			MomoRequestResult first = null, second = null;
			// Two requests in flight at once must each call back with its own result object.
			MomoCommunication.OnGetFriendList(r => first = r);
			MomoCommunication.OnGetFriendList(r => second = r);
			Assert.True(Until(() => first != null && second != null));
			Assert.NotSame(first, second);
		}

		[Fact]
		public void AGameInvitationArrivesAsTheInvitationNotice()
		{
			// The content carries the "<-01->" tag, a room name and "<-End->"; Me's dialog shows
			// only the text after "<-End->".
			friend.SendMessage(MomoChatMessage.NewMessageToCustom("<-01->room42<-End->Friend invites you to race", meId, MomoChatMessageType.Custom));
			Assert.True(Until(() => Got("Me", MomoChatMessageType.Custom).Any()));
			Assert.Equal("Friend invites you to race", DialogWindow.Instance.Message.text);
			Assert.True(DialogWindow.Instance.DialogWindowRoot.activeSelf);
		}

		[Fact]
		public void AnEmptyOrTooLongMessageIsNotSent()
		{
			Assert.Equal(GUIMessages.DialogInputCannotNull, MomoCommunication.SendWorldMessage(""));
			// No limit on plain character count can reject 101 '我' and still accept 200 'a', so
			// these characters are counted differently; the error text names MAX_MESSAGE_COOUNT.
			Assert.Equal(string.Format(GUIMessages.FailToMuchInputFormat, MomoCommunication.MAX_MESSAGE_COOUNT), MomoCommunication.SendWorldMessage(new string('我', 101)));
			Assert.Equal(string.Empty, MomoCommunication.SendWorldMessage(new string('a', 200)));
			Assert.True(Until(() => Got("Friend", MomoChatMessageType.World).Any()));
			// Only the 200-character message reached Friend; the two refused messages were never
			// sent.
			Assert.Single(Got("Friend", MomoChatMessageType.World));
		}

		[Fact]
		public void AFriendDisconnectingIsReportedOnScreen()
		{
			BeFriends();
			friend.Disconnect();
			// Me receives Friend's status "0", then lists him as Outline and shows the leave
			// notice as the last label of the dialog's simple view.
			Assert.True(Until(() => Got("Me", MomoChatMessageType.Status).Any(m => m.From == friendId && m.Content == "0")));
			Assert.Equal(MomoCommunication.eCommunicationPeopleStatu.Outline, MomoCommunication.GetFriendListByStatu(MomoCommunication.eCommunicationPeopleStatu.Outline).Single().peopleInfo.statu);
			var line = DialogWindow.Instance.simple.GetComponentsInChildren<UILabel>().Last();
			Assert.Equal(string.Format(GUIMessages.DialogFriendLeaveFormat, "Friend"), line.text);
		}

		[Fact]
		public void AMessageSentWhileDisconnectedIsReportedAsFailed()
		{
			var failed = new List<MomoChatMessageSendError>();
			// The handler is removed in finally because OnMessageFailedToSend is static and would
			// outlive this test.
			MomoChatService.MomoChatMessageSendEventArgs onFailed = (m, e) => failed.Add(e);
			MomoChatService.OnMessageFailedToSend += onFailed;
			try
			{
				friend.Disconnect();
				friend.SendMessage(MomoChatMessage.NewMessageToHall("too late"));
				// The failure is reported when the queue is flushed while disconnected: exactly
				// one DisconnectedWithServer.
				friend.SendOutgoingMessages();
				Assert.Equal(new[] { MomoChatMessageSendError.DisconnectedWithServer }, failed);
			}
			finally { MomoChatService.OnMessageFailedToSend -= onFailed; }
		}
	}
}
