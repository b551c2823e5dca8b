/*
 * Version information returned by the server: addresses, the minimum client version, notice and
 * logo settings, and open invitation codes. The setters are internal, so only this assembly fills
 * these values.
 */
using System.Collections.Generic;

namespace LorvaTo.Client
{
	/// <summary>
	/// 服务器返回的版本信息。
	/// </summary>
	public class MomoVersions
	{
		public string IP { get; internal set; }
		public string MinimumClientVersion { get; internal set; }
		public string PassportAddress { get; internal set; }
		public bool DisableHiddenButtons { get; internal set; }
		public int Notice { get; internal set; }
		public string NoticeAddress { get; internal set; }
		public bool OpenLogo { get; internal set; }
		public List<string> OpenInvitatioCodes { get; internal set; }
	}
}
