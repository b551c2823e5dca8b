using UnityEngine;
using LorvaTo.Client;

namespace UI
{
	/// <summary>
	/// One server of the server list: its name, whether it is the one chosen, and whether the player logged in
	/// there last. A click chooses it on the list that built it.
	/// </summary>
	public class UIServerItem : MonoManager
	{
		public UILabel labelName;
		public GameObject goChoice;
		public GameObject goLastLogin;

		private MomoServer server;
		private UIServers list;

		public MomoServer Server
		{
			get { return server; }
		}

		public void SetServerItem(MomoServer _server)
		{
			fcSetActive(true);
			server = _server;
			if(labelName != null)
			{
				labelName.text = _server == null ? string.Empty : _server.Name;
			}
		}

		public void SetServerItem(MomoServer _server, UIServers _list, string _lastLogin)
		{
			list = _list;
			SetServerItem(_server);
			if(goLastLogin != null)
			{
				// The last-login marker is matched by server name, not by the server object.
				goLastLogin.SetActive(_server != null && _server.Name == _lastLogin);
			}
			SetChoiceState(null);
		}

		public void SetChoiceState(MomoServer _choice)
		{
			if(goChoice != null)
			{
				// This is a reference comparison. A null choice clears the mark on every item.
				goChoice.SetActive(_choice != null && _choice == server);
			}
		}

		public void OnClick()
		{
			if(list != null && server != null)
			{
				list.OnServerItemClicked(server);
			}
		}
	}
}
