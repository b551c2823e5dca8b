namespace UI
{
	/// <summary>
	/// The hall part of UIRoom: the list of open rooms.
	/// </summary>
	public class UIRoomHall : MonoManager
	{
	}
}
