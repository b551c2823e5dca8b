/// <summary>
/// Byte codes for a player's race events, from entering the scene to finishing.
/// </summary>
public enum PlayerEventType : byte
{
    InScene = 0,
    Ready = 1,
    BeforeJump = 2,
    PickupProps = 3,
    BeforeFireProps = 4,
    SpeedUp = 5,
    FinishRace = 6
}
