using System;

using LorvaTo.Client.Offline;
using LorvaTo.Client.RageRun;
using LorvaTo.Client.Ad;

namespace LorvaTo.Client
{
	/// <summary>
	/// Request channel factory needs a channel to interact with the LorvaTo' server based on the server type.
	/// This class doesn't have any memory, each time CreateRequestChannel is called, it checks for the request
	/// channel to use based on the server type.
	/// </summary>
	public class MomoRequestChannelFactory
	{
		public MomoRequestChannelFactory ()
		{
		}

		/// <summary>
		/// Creates the request channel that will perform the data that serve the request.
		/// </summary>
		/// <returns>The request channel.</returns>
		/// <param name="settings">Settings.</param>
		/// <param name="client">Client.</param>
		public IMomoRequestChannel CreateRequestChannel (MomoClientSettings settings, MomoClient client) {
			// A ServerType not listed below leaves this null, and the caller receives null.
			IMomoRequestChannel ret = null;
			
			switch (settings.ServerType) {
			case MomoServerType.RageRun:
				ret = new RageRunRequestChannel(settings, client);
				break;
			case MomoServerType.RageAPI:
				// RageAPI throws instead of returning null, so callers can tell it apart from an
				// unknown type.
				throw new NotSupportedException();
			case MomoServerType.OfflineMode:
				// The offline channel is built without settings or client.
				ret = new MomoOfflineRequestChannel();
				break;
			case MomoServerType.ZcAd:
				ret = new MomoAdChannel(settings, client);
				break;
			}

			return ret;
		}
	}
}
