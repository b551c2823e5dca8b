namespace UI
{
	/// <summary>
	/// The room part of UIRoom: the room the player is in.
	/// </summary>
	public class UIRoomPrivate : MonoManager
	{
	}
}
