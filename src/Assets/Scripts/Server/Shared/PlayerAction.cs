/*
 * Byte codes, zero to six, for what a player does in a race.
 */
namespace LorvaTo.Server.Shared
{
    public enum PlayerAction : byte
    {
        Move = 0,
        Jump2 = 1,
        DoubleJump2 = 2,
        ReleaseProps = 3,
        Effect = 4,
        PassiveProps = 5,
        SpecialSkill = 6
    }
}
