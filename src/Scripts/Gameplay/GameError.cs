/// <summary>
/// Byte-sized codes for why a game failed or stopped, from a missing map to server failures.
/// </summary>
public enum GameError : byte
{
    InternalError = 0,
    NoMapSelected = 1,
    NoEnoughPlayers = 2,
    SpeedHackDetected = 3,
    GameNotStartedIn30Seconds = 4,
    DisconnectedWithServer = 5,
    GameServerError = 6,
    FailedToStartGameOnServer = 7,
    FailedToFinishGameOnServer = 8
}
