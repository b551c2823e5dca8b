// Stand-in for Unity 4's networking bits that Photon code uses: the RPC attribute that marks the methods a
// PhotonView may call, and Ping, which measures a real ICMP round trip on a background task.
using System;
using System.Threading.Tasks;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public sealed partial class Ping
	{
		volatile bool done;
		int roundTrip = -1;

		public Ping(string address)
		{
			this.ip = address;
			Task.Run(() =>
			{
				try
				{
					using (var p = new System.Net.NetworkInformation.Ping())
					{
						var reply = p.Send(address, 2000);
						if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) roundTrip = (int)reply.RoundtripTime;
					}
				}
				catch (Exception) { }
				done = true;
			});
		}

		public string ip { get; private set; }
		public bool isDone { get { return done; } }
		/// <summary>Milliseconds, or -1 while running or when the address did not answer.</summary>
		public int time { get { return done ? roundTrip : -1; } }
		public void DestroyPing() { }
	}
}
