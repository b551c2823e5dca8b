using LorvaTo.Server.Shared;

namespace LorvaTo.Client
{
	/// <summary>
	/// The kinds of room game the settlement tells apart: a game of many players each for himself.
	/// </summary>
	public static class MomoRoomGameType
	{
		/// <summary>
		/// The many-player room game maps onto the shared Individual game type.
		/// </summary>
		public const GameType ManyPlayerGame = GameType.Individual;
	}
}
