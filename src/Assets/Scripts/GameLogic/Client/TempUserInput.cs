/// <summary>
/// What the player typed or chose before the login finished: the name to register with, and whether the
/// login goes through Torrovel.
/// </summary>
public static class TempUserInput
{
	public static string PlayerNameInput = string.Empty;

	public static bool IsTorrovelLogin = false;
}
