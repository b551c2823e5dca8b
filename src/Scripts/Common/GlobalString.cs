/// <summary>
/// The game's texts by key, from the string table (MomoStringData).
/// </summary>
public static class GlobalString
{
	public static string GetStringFromConfig(string _key)
	{
		return LorvaTo.Server.Configs.Config.String.GetString(_key);
	}
}
