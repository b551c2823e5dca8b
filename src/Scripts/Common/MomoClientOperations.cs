/*
 * Custom operation codes the client sends to the Photon game server, stored as bytes: codes 10 to
 * 20 are room and lobby operations, and 101 and up are sent during a race.
 */
namespace LorvaTo.Client
{
	/// <summary>
	/// 客户端发给Photon游戏服务器的自定义操作码 (networkingPeer.OpCustom)
	/// </summary>
	public enum MomoClientOperations : byte
	{
		UIRefreshRoomList = 10,
		UIGetRoomPage = 11,
		MasterSetMap = 12,
		MasterStartGame = 13,
		PlayerReadyForStartGame = 14,
		UIKickPlayer = 15,
		SwitchToAIRoom = 16,
		UIUpdatePosition = 17,
		PlayerInScene = 18,
		UIChangeReadiness = 19,
		OpenRoom = 20,

		// 比赛中
		PlayerPositionReport = 101,
		AIPlayerFinishRace = 102,
		PlayerReadyForStartRace = 114,
		PlayerFireProps = 115,
		PlayerPassiveProps = 116,
		PlayerPickupProps = 117,
		PlayerEffect = 118,
		PlayerPaused = 119,
		PlayerInRaceScene = 120,
	}
}
