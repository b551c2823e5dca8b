/*
 * Drives the start-up screens against a GameServer that each test starts in its constructor and
 * disposes afterwards. The tests cover the title screen's version and invitation-code check, quick
 * start from the register window, account login with a missing, a wrong and a right password, and
 * logout from the settings screen. StartServer points the client at the server. WaitFor runs
 * frames while real time passes, so the HTTP answers can arrive before the screens react.
 */
using System;
using System.Linq;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UI;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Screens
{
	public class ServerScreenTests : IDisposable
	{
		readonly RageRun.Server.GameServer server;

		/// <summary>
		/// xUnit runs this before each test and Dispose after it, so no test shares a server or
		/// host state with another.
		/// </summary>
		public ServerScreenTests()
		{
			server = ScreenKit.StartServer();
		}

		public void Dispose() { server.Dispose(); }

		[Fact]
		public void TitleScreenChecksTheVersionAndTheInvitationCodeAndGoesToTheServerList()
		{
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIWServers", null);
			// All four paddings point to one child object, and UniWebView is added so the notice
			// screen has a web view to show.
			ScreenKit.Prefab<NoticeVC>("_UIResources/Prefab", "UIWNotice", n =>
			{
				n.gameObject.AddComponent<UniWebView>();
				n.PaddingLeft = n.PaddingRight = n.PaddingTop = n.PaddingBottom = ScreenKit.Child(n, "Padding");
			});
			// Sam's quick start gives his role an invitation code that the server issued, which
			// the title screen must accept.
			var sam = ScreenKit.OtherPlayer(server, "Sam").Role;
			// These two flags are set as StartScreens sets them, before BuildStart creates the
			// Start scene and one frame shows its title screen.
			UIManager.gameLaunch = false;
			UIManager.firstEntrance = true;
			RageRun.Example.Scenes.BuildStart();
			Host.Frame();
			var title = (TitleScreenVC)UIManager.SCurrentView;
			Assert.Equal("UIPTitleScreen", title.name);
			// The version answer opens the invitation gate to guests; the server takes only a code it issued.
			var input = ScreenKit.Get<UIInput>(title, "input");
			Assert.True(ScreenKit.WaitFor(() => input.gameObject.activeSelf), string.Join("\n", Debug.Lines));
			// A code the server never issued is expected to bring up the "no such invitation code"
			// dialog and leave the input open.
			input.value = "I0000";
			title.OnInputEnd();
			Assert.True(ScreenKit.WaitFor(() => DialogWindow.Instance.simple.GetComponentsInChildren<UILabel>().Any(l => l.text == "no such invitation code")));
			Assert.True(input.gameObject.activeSelf);
			input.value = sam.InviteCode;
			title.OnInputEnd();
			bool reached = ScreenKit.WaitFor(() => UIManager.SCurrentView != null && UIManager.SCurrentView.name == "UIWServers");
			// If the server list is not reached, the message shows the current view, the dialog,
			// the loading text and the log, so a failure shows where the flow stopped.
			Assert.True(reached, (UIManager.SCurrentView == null ? "none" : UIManager.SCurrentView.name) + " / " + DialogWindow.Instance.Message.text + " / " + UnityEngine.Object.FindObjectOfType<UILoading>().uilMessage.text + " / " + string.Join("\n", Debug.Lines));
			Assert.StartsWith("v", ScreenKit.Get<UILabel>(title, "version").text);
			// the notice button: the server's notice page shown within the paddings the UI camera places
			UIManager.SPushViewController("UIWNotice", false);
			Assert.True(ScreenKit.WaitFor(() => UIManager.SCurrentView is NoticeVC && UIManager.SCurrentView.GetComponent<UniWebView>().IsShown), string.Join("\n", Debug.Lines));
			// The expected URL drops the trailing slash from BaseUrl before the notice path is
			// added, so the address never has a double slash.
			Assert.Equal(server.BaseUrl.TrimEnd('/') + "/notice/d/notice.html", UIManager.SCurrentView.GetComponent<UniWebView>().url);
		}
	

		[Fact]
		public void QuickStartRefusesAnEmptyNameThenRegistersTheNamedPlayer()
		{
			ScreenKit.StartScreens();
			var register = ScreenKit.Build<RegisterVC>("UIWRegister", r =>
			{
				r.RegisterBtn = ScreenKit.Child(r, "Register");
				r.CloseBtn = ScreenKit.Child(r, "Close");
				r.PlayBtn = ScreenKit.Child(r, "Play");
				r.Username = ScreenKit.Child<UIInput>(r, "Username");
				r.Password = ScreenKit.Child<UIInput>(r, "Password");
				r.Name = ScreenKit.Child<UIInput>(r, "Name");
			});
			Host.Frame();
			var sip = MomoClientSettings.sIP;
			// The wait checks that the version answer came from this test's server, because
			// StartServer set sIP to that server's address.
			register.StartCoroutine(MomoClient.Instance.QueryVersion(register));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.Instance.CurrentVersions != null && MomoClient.Instance.CurrentVersions.PassportAddress == sip));

			// An empty name is expected to stop at once with the need-a-name dialog and no login.
			ScreenKit.Click(register.PlayBtn);
			var line = DialogWindow.Instance.simple.GetComponentInChildren<UILabel>();
			Assert.Equal(GUIMessages.DialogNeedInputName, line.text);
			Assert.False(MomoClient.Instance.IsLoggedIn);

			register.Name.value = "Runner";
			ScreenKit.Click(register.PlayBtn);
			// The quick start makes the named role, so the preparation that follows finds it.
			Assert.True(ScreenKit.WaitFor(() => MomoClient.CurrentPlayer != null && MomoClient.CurrentPlayer.Name == "Runner"), string.Join("\n", Debug.Lines));
			// The server's role table must hold the same name under the Id the client received.
			Assert.Equal("Runner", server.Api.Roles[MomoClient.CurrentPlayer.Id].Name);
		}

		[Fact]
		public void TorrovelLoginRefusesAnEmptyAndAWrongPasswordThenLogsInAndPreparesTheChannel()
		{
			ScreenKit.StartScreens();
			Host.Frame();
			var start = ScreenKit.Push<StartVC>("UIWStart", null);
			var client = MomoClient.Instance;
			var sip = MomoClientSettings.sIP;
			start.StartCoroutine(client.QueryVersion(start));
			Assert.True(ScreenKit.WaitFor(() => client.CurrentVersions != null && client.CurrentVersions.PassportAddress == sip));
			// Registering and then logging off leaves an account named alice on the server with
			// the client signed out. The assertion right after the coroutine starts expects the
			// logoff to take effect before any frame runs.
			start.StartCoroutine(client.Register(start, 0, "", "alice", "secret"));
			Assert.True(ScreenKit.WaitFor(() => client.IsLoggedIn && client.CurrentUser != null));
			start.StartCoroutine(client.Logoff(start));
			Assert.False(client.IsLoggedIn);

			ScreenKit.Prefab<TorrovelVC>("_UIResources/Prefab", "UIWTorrovelLogin", t =>
			{
				t.UsernameLabel = ScreenKit.Child<UILabel>(t, "UsernameLabel");
				t.Username = ScreenKit.Child<UIInput>(t, "Username");
				t.Password = ScreenKit.Child<UIInput>(t, "Password");
			});
			start.OnLoginBtnClicked();
			Host.Frame();
			var login = (TorrovelVC)UIManager.SCurrentView;
			Assert.Equal(GUIMessages.DialogNeedInputTorrovelAccount, login.UsernameLabel.text);
			var dialog = DialogWindow.Instance;

			login.Username.value = "alice";
			login.OnLoginBtnClicked();
			// A missing password is expected to be reported at once, without waiting for a server
			// answer.
			Assert.Equal(GUIMessages.DialogNeedInputPassword, dialog.Message.text);

			login.Password.value = "wrong";
			login.OnLoginBtnClicked();
			// A wrong password is expected to give the FailLogin dialog with Again and Exit
			// buttons. The OK click below retries with the password that is typed at that moment.
			Assert.True(ScreenKit.WaitFor(() => dialog.Message.text == GUIMessages.FailLogin));
			Assert.Equal(GUIMessages.ButtonAgain, dialog.OKButtonText);
			Assert.Equal(GUIMessages.ButtonExit, dialog.CancelButtonText);

			login.Password.value = "secret";
			ScreenKit.Click(dialog.OkButton);
			Assert.True(ScreenKit.WaitFor(() => client.IsLoggedIn && client.CurrentUser != null));
			Assert.Equal("alice", client.CurrentUser.Username);
			// After a successful login, the loading window is expected to show the message for
			// waiting on server initialisation.
			Assert.Equal(GUIMessages.WaitingServerInitialization, UnityEngine.Object.FindObjectOfType<UILoading>().uilMessage.text);
		}

		[Fact]
		public void LogoutFromTheSettingsPopsEveryScreenLogsOffAndGoesBackToTheStartScene()
		{
			var ui = ScreenKit.StartScreens();
			Host.Frame();
			ScreenKit.SignIn(ui, "Runner");
			// Two screens are pushed after sign-in, so the logout has a non-empty stack to pop.
			ScreenKit.Push<UIViewController>("UIPHelp", null);
			var set = ScreenKit.Push<UISet>("UIWSet", s =>
			{
				ScreenKit.Set(s, "server", ScreenKit.Child<UILabel>(s, "Server"));
				s.ButtonName = ScreenKit.Child<UILabel>(s, "ButtonName");
				s.version = ScreenKit.Child<UILabel>(s, "Version");
				s.musicChange = new[] { ScreenKit.Child(s, "MusicOn"), ScreenKit.Child(s, "MusicOff") };
				s.soundChange = new[] { ScreenKit.Child(s, "SoundOn"), ScreenKit.Child(s, "SoundOff") };
			});
			Assert.Equal(GUIMessages.NounLogout, set.ButtonName.text);
			// A Start scene is registered so its load can be seen. firstEntrance is set to false
			// so the test can see the logout set it back to true.
			Host.RegisterScene("Start", () => { });
			UIManager.firstEntrance = false;

			// Popping the screens, logging off and resetting firstEntrance are expected to happen
			// synchronously; the scene load is expected after one more frame.
			set.OnAccountChange();
			Assert.Null(UIManager.SCurrentView);
			Assert.Empty(ScreenKit.Get<System.Collections.Generic.Stack<UIViewController>>(ui, "vcStack"));
			Assert.False(MomoClient.Instance.IsLoggedIn);
			Assert.Null(MomoClient.Instance.CurrentUser);
			Assert.True(UIManager.firstEntrance);
			Host.Frame();
			Assert.Equal("Start", Host.LoadedScene);
		}
	}
}
