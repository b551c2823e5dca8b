/// <summary>
/// Constants shared by the network code: operation channel numbers, buffer sizes, retry limits and
/// timing values. INTERPOLATION_BACK_TIME and DefaultPhotonCommandRetry are static fields rather
/// than constants, so they can be changed at run time. The movement motor reads
/// INTERPOLATION_BACK_TIME on every frame and MinimumPlayerPositionUpdate on every position report.
/// </summary>
public static class NetworkSettings {
    public const byte CriticalOperationChannel = 0;
    public const byte UnreliableOperationChannel = 1;
    public const int PLAYER_STATE_BUFFER_SIZE = 20;
    public const double MAX_ACCEPTABLE_PLAYER_ACTION_DELAY = 2d;
    public const int PLAYER_POSITION_SYNC_RATE = 3;
    public const int PLAYER_POSITION_REPORT_RATE = 3;
    public const double PLAYER_FORCE_POSITION_UPDATE_INTERVAL = 2d;
    public const int MAX_BACKGROUND_NETWORK_RETRY = 3;
    public const float MinimumPlayerPositionUpdate = 0.5f;
    public const int MAX_RESULT_UPLOAD_TIME = 30000;
    public const int MAX_NETWORK_RETRY_TIME = 30000;
    public const float NETWORK_RETRY_INTERVAL = 0.5f;
    public const float UI_NETWORK_CHECK_INTERVAL = 1f;
    public const int PhotonCommandMaxRetry = 10;
    public static float INTERPOLATION_BACK_TIME = 0.1f;
    public static int DefaultPhotonCommandRetry = 5;
}
