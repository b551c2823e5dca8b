/**
 * DebugSettings class
 * Define static some configurations that impact to the Debug Process
 * you should not change some of this configuration if something is not clear
 */
public static class DebugSettings
{
  // equal to any number to run a race in number of players
  public const int PLAYERS_TO_AUTO_START_GAME = 2;

  // always log detail request to momo into the console
  public const bool LogMomoClientDetailRequests = true;

  // Special process to have timeout in seconds
  public const float SPECIAL_TIMEOUT_VALUE = 0.1F;

  // Decide what request to have a special timeout
  public static readonly string SPECIAL_TIMEOUT_REQUEST_NAME = string.Empty;
}
