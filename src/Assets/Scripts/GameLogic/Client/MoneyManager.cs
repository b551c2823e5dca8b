/// <summary>
/// The money screens of the player signed in. A new login starts them again.
/// </summary>
public static class MoneyManager
{
	public static void NewUserLogin()
	{
	}
}
