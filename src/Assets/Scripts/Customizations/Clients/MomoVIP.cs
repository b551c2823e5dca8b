/*
 * Holds one VIP level's settings. GetPrivileges splits the privileges text on semicolons, so "a;b"
 * gives two entries, and it returns an empty array for null or empty text.
 */
namespace LorvaTo.Client
{
	/// <summary>
	/// VIP等级配置（MomoVIPData）
	/// </summary>
	public class MomoVIP
	{
		public int level;
		public string icon;
		public int gradupRech;
		public string Description;
		public string privileges;

		public string[] GetPrivileges()
		{
			if (string.IsNullOrEmpty(privileges))
			{
				return new string[0];
			}
			return privileges.Split(';');
		}
	}
}
