using System;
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

		public ServerScreenTests()
		{
			server = ScreenKit.StartServer();
		}

		public void Dispose() { server.Dispose(); }

		[Fact]
		public void TitleScreenChecksTheVersionAndGoesToTheServerList()
		{
			ScreenKit.Prefab<TitleScreenVC>("_UIResources/Prefab", "UIPTitleScreen", t =>
			{
				ScreenKit.Set(t, "version", ScreenKit.Child<UILabel>(t, "Version"));
				ScreenKit.Set(t, "logo", ScreenKit.Child(t, "Logo"));
				ScreenKit.Set(t, "input", ScreenKit.Child<UIInput>(t, "Input"));
			});
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIWServers", null);
			PlayerPrefs.SetInt("InvitatioCode", 1);
			ScreenKit.StartScreens(true);
			Host.Frame();
			var title = UIManager.SCurrentView;
			Assert.Equal("UIPTitleScreen", title.name);
			bool reached = ScreenKit.WaitFor(() => UIManager.SCurrentView != null && UIManager.SCurrentView.name == "UIWServers");
			Assert.True(reached, (UIManager.SCurrentView == null ? "none" : UIManager.SCurrentView.name) + " / " + DialogWindow.Instance.Message.text + " / " + UnityEngine.Object.FindObjectOfType<UILoading>().uilMessage.text + " / " + string.Join("\n", Debug.Lines));
			Assert.StartsWith("v", ScreenKit.Get<UILabel>(title, "version").text);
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
			register.StartCoroutine(MomoClient.Instance.QueryVersion(register));
			Assert.True(ScreenKit.WaitFor(() => MomoClient.Instance.CurrentVersions != null && MomoClient.Instance.CurrentVersions.PassportAddress == sip));

			ScreenKit.Click(register.PlayBtn);
			var line = DialogWindow.Instance.simple.GetComponentInChildren<UILabel>();
			Assert.Equal(GUIMessages.DialogNeedInputName, line.text);
			Assert.False(MomoClient.Instance.IsLoggedIn);

			register.Name.value = "Runner";
			ScreenKit.Click(register.PlayBtn);
			Assert.True(ScreenKit.WaitFor(() => MomoClient.Instance.IsLoggedIn && MomoClient.Instance.CurrentUser != null));
		}
	}
}
