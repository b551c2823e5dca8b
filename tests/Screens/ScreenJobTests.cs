using System;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UI;
using UnityEngine;
using Xunit;

namespace RageRun.Tests.Screens
{
	/// <summary>The server-backed screen jobs: a player signed in against the server stand-in, each screen built
	/// as its prefab holds it, its handler called as its button would.</summary>
	public class ScreenJobTests : IDisposable
	{
		readonly RageRun.Server.GameServer server;
		readonly UIManager ui;

		public ScreenJobTests()
		{
			Host.Reset();
			ScreenKit.FreshPlayer();
			server = new RageRun.Server.GameServer(0);
			server.Start();
			MomoClientSettings.sIP = server.BaseUrl.TrimEnd('/');
			MomoClientSettingsLoader.DevSwitcherOn = false;
			ScreenKit.Prefab<UIViewController>("_UIResources/Prefab", "UIPTitleScreen", null);
			ui = ScreenKit.StartScreens();
			Host.Frame();
			ScreenKit.SignIn(ui, "Runner");
		}

		public void Dispose() { server.Dispose(); }

		RageRun.Server.Role Role { get { return server.Api.Roles[MomoClient.CurrentPlayer.Id]; } }

		static void Ok() { ScreenKit.Click(DialogWindow.Instance.OkButton); }

		/// <summary>The screen's prefab, pushed as the game pushes it, and shown once its data is ready.</summary>
		static T Push<T>(string name, Action<T> wire) where T : UIViewController
		{
			ScreenKit.Prefab<T>("_UIResources/Prefab", name, wire);
			UIManager.SPushViewController(name, false);
			Host.Frame();
			return (T)UIManager.SCurrentView;
		}

		[Fact]
		public void ShopBuysASkinAndShowsWhatWasBought()
		{
			var row = ScreenKit.Prefab<UIShopItem1>("_test", "ShopItem1", i =>
			{
				i.icon = ScreenKit.Child<UISprite>(i, "Icon");
				i.texture = ScreenKit.Child<UITexture>(i, "Texture");
				i.buyIcon = ScreenKit.Child<UISprite>(i, "BuyIcon");
				i.buyNumber = ScreenKit.Child<UILabel>(i, "BuyNumber");
				i.buyType = ScreenKit.Child<UILabel>(i, "BuyType");
				i.names = ScreenKit.Child<UILabel>(i, "Name");
				ScreenKit.Set(i, "vip", ScreenKit.Child(i, "Vip"));
			});
			UIShop.lastchannel = MomoShopItem.eShopItemType.Skin;
			var shop = Push<UIShop>("UIPShop", s =>
			{
				s.scroll = ScreenKit.Child<UIScrollList>(s, "Scroll");
				s.scroll1 = ScreenKit.Child<UIScrollList>(s, "Scroll1");
				s.scroll1.item = row;
				s.channel = new UISprite[8];
				s.channelName = new UILabel[8];
				for (int i = 0; i < 8; i++) { s.channel[i] = ScreenKit.Child<UISprite>(s, "Channel" + i); s.channelName[i] = ScreenKit.Child<UILabel>(s.channel[i], "Name"); }
				var bought = ScreenKit.Child<UIShopBuyWindow>(s, "Bought");
				ScreenKit.Set(bought, "tween", bought.gameObject.AddComponent<TweenScale>());
				var shown = ScreenKit.Child(bought, "Root");
				shown.SetActive(false);
				ScreenKit.Set(bought, "root", shown);
				ScreenKit.Set(bought, "icon", ScreenKit.Child<UISprite>(bought, "Icon"));
				ScreenKit.Set(bought, "num", ScreenKit.Child<UILabel>(bought, "Num"));
				ScreenKit.Set(bought, "button", ScreenKit.Child<UILabel>(bought, "Button"));
				ScreenKit.Set(s, "buyShow", bought);
			});
			var skins = shop.scroll1.fcGetListChild();
			Assert.NotEmpty(skins);
			var skin = (UIShopItem1)skins[0];
			int gold = MomoClient.CurrentPlayer.Coins;

			skin.Buy();
			Ok();
			var root = ScreenKit.Get<GameObject>(ScreenKit.Get<UIShopBuyWindow>(shop, "buyShow"), "root");
			Assert.True(ScreenKit.WaitFor(() => root.activeSelf), DialogWindow.Instance.Message.text);
			Assert.Contains(skin.itemData.IDData, Role.Skins);
			Assert.True(MomoClient.CurrentPlayer.Coins < gold);
		}

		[Fact]
		public void MailAttachmentTakenAndTheMailLeavesTheList()
		{
			var row = ScreenKit.Prefab<UIMailItem>("_test", "MailItem", i =>
			{
				i.background = ScreenKit.Child<UISprite>(i, "Background");
				i.iconback = ScreenKit.Child<UISprite>(i, "IconBack");
				i.icon = ScreenKit.Child<UISprite>(i, "Icon");
				i.title = ScreenKit.Child<UILabel>(i, "Title");
				i.buttonGet = ScreenKit.Child(i, "Get");
				i.buttonDelete = ScreenKit.Child(i, "Delete");
			});
			var mail = Push<UIMail>("UIPMail", m =>
			{
				m.currentList = ScreenKit.Child<UIScrollList>(m, "List");
				m.currentList.item = row;
				m.centerPoint = ScreenKit.Child(m, "Center").transform;
				m.leftPoint = ScreenKit.Child(m, "Left").transform;
				m.nullMail = ScreenKit.Child(m, "NoMail");
				m.content = ScreenKit.Child<UIMailContent>(m, "Content");
				m.content.title = ScreenKit.Child<UILabel>(m.content, "Title");
				m.content.content = ScreenKit.Child<UILabel>(m.content, "Text");
				m.content.contentCollider = m.content.gameObject.AddComponent<BoxCollider>();
				m.content.grid = ScreenKit.Child<UIGrid>(m.content, "Grid");
				m.content.rewardMode = ScreenKit.Reward();
				ScreenKit.Set(m, "MainObjects", new[] { m.currentList.gameObject, m.content.gameObject });
			});
			Assert.True(ScreenKit.WaitFor(() => mail.currentList.fcGetListChild().Count == 1));
			var welcome = (UIMailItem)mail.currentList.fcGetListChild()[0];
			Assert.True(welcome.buttonGet.activeSelf);

			welcome.OnGetAttachments();
			Assert.True(ScreenKit.WaitFor(() => mail.currentList.fcGetListChild().Count == 0));
			Assert.Equal(1100, Role.Gold);
			Assert.Equal(1100, MomoClient.CurrentPlayer.Coins);
		}
	}
}
