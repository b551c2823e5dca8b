/*
 * Byte codes naming the kinds of effect that IPlayerEffect reports through Type, numbered zero to
 * fourteen without gaps.
 */
namespace LorvaTo.Server.Shared
{
    public enum PlayerEffectType : byte
    {
        Speed = 0,
        Slow = 1,
        Stun = 2,
        Super = 3,
        Shield = 4,
        Blind = 5,
        Buffer = 6,
        EffectBuffer = 7,
        ButtonSwitch = 8,
        Gliding = 9,
        DoubleJump = 10,
        LoseControl = 11,
        OneTimeProtection = 12,
        LockPosition = 13,
        Poison = 14
    }
}
