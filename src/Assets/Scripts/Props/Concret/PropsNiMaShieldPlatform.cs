/*
 * Marker platform type with no added behaviour; PropsNiMaShield.ResetAnimation locates it under a
 * player.
 */
namespace LorvaTo.Ragerun
{
    public class PropsNiMaShieldPlatform : PropsPlatform
    {
        
    }
}
