/*
 * Lazily created single instance that builds client versions of player effects and preset buffer
 * effects. The buffer builders fix some constructor arguments. Whole-game builders pass true with
 * an effective time of 0, timed builders pass false with the caller's time, and the one-time
 * builders that take no increase values pass -2 for both. BuildEffectFromType maps an effect type
 * to the matching client effect and stamps the source item type on it. The file also holds the
 * client gliding effect, which starts gliding only when the player is airborne and ends it on
 * Reset.
 */
using UnityEngine;
using LorvaTo.Server.Shared;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared.Effects;

namespace LorvaTo.Ragerun{
public class PlayerEffectFactory
{
    /// <summary>
    /// Created on the first read of Instance and reused on every later read.
    /// </summary>
    private static PlayerEffectFactory _Instance;

    /// <summary>
    /// Private, so a factory can only be obtained through Instance.
    /// </summary>
    private PlayerEffectFactory ()
    {

    }

    public static PlayerEffectFactory Instance
    {
        get
        {
            if(_Instance == null)
            {
                _Instance = new PlayerEffectFactory();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Builds a plain buffer for one effect type that lasts the whole game. It passes true and 0.0f
    /// in the positions that BuildBufferEffect fills with the whole-game flag and effective time,
    /// and passes both increase values through unchanged.
    /// </summary>
    public PlayerEffectBuffer BuildBufferEffectWholeGame
    (
        PlayerEffectType targetEffectType,
        BufferEffectTrigger triggerType,
        float otherEffectTimeIncreasementPercentage,
        float otherEffectTimeIncreasementSeconds
    )
    {
        return new PlayerEffectBuffer
                    (
                        targetEffectType,
                        triggerType,
                        true,
                        0.0f,
                        otherEffectTimeIncreasementPercentage,
                        otherEffectTimeIncreasementSeconds
                    );
    }

    /// <summary>
    /// Builds a buffer tied to one item type; every argument is passed straight through in order,
    /// so the whole-game flag and time are the caller's choice.
    /// </summary>
    public PlayerEffectBuffer BuildBufferEffectForProps
    (
        PropsType targetProps,
        PlayerEffectType targetEffectType,
        BufferEffectTrigger triggerType,
        bool wholeGame,
        float effectiveTime,
        float otherEffectTimeIncreasementPercentage,
        float otherEffectTimeIncreasementSeconds
    )
    {
        return new PlayerEffectBuffByProps
                    (
                        targetProps,
                        targetEffectType,
                        triggerType,
                        wholeGame,
                        effectiveTime,
                        otherEffectTimeIncreasementPercentage,
                        otherEffectTimeIncreasementSeconds
                    );
    }

    /// <summary>
    /// Timed counterpart of BuildBufferEffectWholeGame: it passes false for the whole-game flag and
    /// uses the caller's effective time.
    /// </summary>
    public PlayerEffectBuffer BuildBufferEffect
    (
        PlayerEffectType targetEffectType,
        BufferEffectTrigger triggerType,
        float effectiveTime,
        float otherEffectTimeIncreasementPercentage,
        float otherEffectTimeIncreasementSeconds
    )
    {
        return new PlayerEffectBuffer(
                                targetEffectType,
                                triggerType,
                                false,
                                effectiveTime,
                                otherEffectTimeIncreasementPercentage,
                                otherEffectTimeIncreasementSeconds
                            );
    }

    /// <summary>
    /// Builds a multiplayer buffer for one effect type, fixed to the whole game with time 0, like
    /// BuildBufferEffectWholeGame.
    /// </summary>
    public PlayerEffectBuffer BuildMultiplayerBuff
    (
        PlayerEffectType effectType,
        BufferEffectTrigger triggerType,
        float otherEffectTimeIncreasementPercentage,
        float otherEffectTimeIncreasementSeconds
    )
    {
        return new PlayerEffectBuffMultiplayer
                    (
                        effectType,
                        triggerType,
                        true,
                        0.0f,
                        otherEffectTimeIncreasementPercentage,
                        otherEffectTimeIncreasementSeconds
                    );
    }

    /// <summary>
    /// Unlike the other buffer builders, it takes no effect type; the whole-game flag and time come
    /// from the caller.
    /// </summary>
    public PlayerEffectBuffer BuildAllEffectBuff
    (
        BufferEffectTrigger triggerType,
        bool wholeGame,
        float effectiveTime,
        float otherEffectTimeIncreasementPercentage,
        float otherEffectTimeIncreasementSeconds
    )
    {
        return new PlayerEffectBuffAll
                    (
                        triggerType,
                        wholeGame,
                        effectiveTime,
                        otherEffectTimeIncreasementPercentage,
                        otherEffectTimeIncreasementSeconds
                    );
    }

    /// <summary>
    /// Builds a one-time client buffer with the caller's time and the whole-game flag off; both
    /// increase values are fixed at -2 rather than taken from the caller.
    /// </summary>
    public PlayerEffectBuffer BuildBufferEffectOneTime
    (
        PlayerEffectType targetEffectType,
        BufferEffectTrigger triggerType,
        float effectiveTime
    )
    {
        return new PlayerEffectBuffOneTimeClient(
                                targetEffectType,
                                triggerType,
                                false,
                                effectiveTime,
                                -2f,
                                -2f
                            );
    }

    /// <summary>
    /// Same one-time client buffer type as BuildBufferEffectOneTime, but with the whole-game flag
    /// set and the caller's increase values.
    /// </summary>
    public PlayerEffectBuffer BuildBufferEffectOnce
    (
        PlayerEffectType targetEffectType,
        BufferEffectTrigger triggerType,
        float effectiveTime,
        float otherEffectTimeIncreasementPercentage,
        float otherEffectTimeIncreasementSeconds
    )
    {
        return new PlayerEffectBuffOneTimeClient(
                                targetEffectType,
                                triggerType,
                                true,
                                effectiveTime,
                                otherEffectTimeIncreasementPercentage,
                                otherEffectTimeIncreasementSeconds
                            );
    }

    /// <summary>
    /// Builds the one-time protection buffer with fixed settings: effect type Blind, trigger
    /// SustainingProps, whole-game off and -2 for both increases. Only the time comes from the
    /// caller.
    /// </summary>
    public PlayerEffectBuffer BuildBufferEffectOneTimeProtection
    (
        float effectiveTime
    )
    {
        return new PlayerEffectBuffOneTimeProtectionClient(
                                PlayerEffectType.Blind,
                                BufferEffectTrigger.SustainingProps,
                                false,
                                effectiveTime,
                                -2f,
                                -2f
                            );
    }

    /// <summary>
    /// Each single-effect builder below returns a new client effect for the given time;
    /// BuildEffectFromType dispatches to them by type.
    /// </summary>
    public IPlayerEffect BuildStunEffect
    (
        float effectiveTime
    )
    {
        return new PlayerEffectStunClient(effectiveTime);
    }

    public IPlayerEffect BuildSlowEffect
    (
        float effectiveTime
    )
    {
        return new PlayerEffectSlowClient(effectiveTime);
    }

    public IPlayerEffect BuildSpeedUpEffect
    (
        float effectiveTime
    )
    {
        return new PlayerEffectSpeedUpClient(effectiveTime);
    }

    public IPlayerEffect BuildShieldEffect
    (
        float effectiveTime
    )
    {
        return new PlayerEffectShieldClient(effectiveTime);
    }

    public IPlayerEffect BuildProtectionShield
    (
        float effectiveTime
    )
    {
        return new PlayerEffectProtectionClient(effectiveTime);
    }

    public IPlayerEffect BuildBlindEffect
    (
        float effectiveTime
    )
    {
        return new PlayerEffectBlinderClient(effectiveTime);
    }

    public IPlayerEffect BuildButtonSwitchEffect(float effectiveTime)
    {
        return new PlayerEffectButtonSwitchClient(effectiveTime);
    }

    public IPlayerEffect BuildLoseControlEffect(float effectiveTime)
    {
        return new PlayerEffectLoseControlClient(effectiveTime);
    }

    public IPlayerEffect BuildGlidingEffect(float effectiveTime)
    {
        return new PlayerEffectGlidingClient(effectiveTime);
    }

    public IPlayerEffect BuildDoubleJumpEffect(float effectiveTime)
    {
        return new PlayerDoubleJumpEffectClient(effectiveTime);
    }

    public IPlayerEffect BuildSupperEffect(float effectiveTime)
    {
        return new PlayerEffectSupperClient(effectiveTime);
    }

    public IPlayerEffect BuildPositionLockEffect(float effectiveTime)
    {
        return new PlayerEffectLockPositionClient(effectiveTime);
    }

    /// <summary>
    /// Returns null for any type without a case and then skips setting PropsType, so callers must
    /// handle null. Example: Slow with time 3 and item Bubble returns a PlayerEffectSlowClient for
    /// 3 seconds whose PropsType is Bubble.
    /// </summary>
    public IPlayerEffect BuildEffectFromType
    (
        PlayerEffectType type,
        float effectiveTime,
        PropsType sourceProps
    )
    {
        IPlayerEffect returnValue = null;

        switch(type)
        {
            case PlayerEffectType.Shield:
                returnValue = BuildShieldEffect(effectiveTime);
                break;
            case PlayerEffectType.Slow:
                returnValue = BuildSlowEffect(effectiveTime);
                break;
            case PlayerEffectType.Stun:
                returnValue = BuildStunEffect(effectiveTime);
                break;
            case PlayerEffectType.OneTimeProtection:
                // OneTimeProtection maps to the protection client effect, not to a buffer.
                returnValue = BuildProtectionShield(effectiveTime);
                break;
            case PlayerEffectType.Speed:
                returnValue = BuildSpeedUpEffect(effectiveTime);
                break;
            case PlayerEffectType.Blind:
                returnValue = BuildBlindEffect(effectiveTime);
                break;
            case PlayerEffectType.ButtonSwitch:
                returnValue = BuildButtonSwitchEffect(effectiveTime);
                break;
            case PlayerEffectType.LoseControl:
                returnValue = BuildLoseControlEffect(effectiveTime);
                break;
            case PlayerEffectType.Gliding:
                returnValue = BuildGlidingEffect(effectiveTime);
                break;
            case PlayerEffectType.DoubleJump:
                returnValue = BuildDoubleJumpEffect(effectiveTime);
                break;
            case PlayerEffectType.Super:
                returnValue = BuildSupperEffect(effectiveTime);
                break;
            case PlayerEffectType.LockPosition:
                returnValue = BuildPositionLockEffect(effectiveTime);
                break;
        }

        if(returnValue != null)
        {
            returnValue.PropsType = sourceProps;
        }

        return returnValue;
    }


}

/// <summary>
/// Client gliding effect; SourceProps stays null unless SetSourceProps is called, and then Apply
/// and Reset skip the item steps.
/// </summary>
public class PlayerEffectGlidingClient : PlayerEffectGliding, IPlayerPropsEffect
{
    public PlayerEffectGlidingClient(float effectiveTime) : base (effectiveTime)
    {
    }

    public IProps SourceProps
    {
        get;
        private set;
    }

    public void SetSourceProps(IProps source)
    {
        SourceProps = source;
    }

    public void Apply(PlayerController player)
    {
        // Gliding starts only when the player is in the air; on the ground, Apply only marks the
        // item.
        if(!player.IsGrounded)
            player.DoGliding();

        if(SourceProps != null)
        {
            player.Player.AddEffectiveProps(SourceProps.Type);
        }

    }

    public void Reset(PlayerController player)
    {
        // Ends gliding with a 0 argument whether or not Apply started it.
        player.DisableGliding(0f);

        if(SourceProps != null)
        {
            player.Player.RemoveProps(SourceProps.Type);
            SourceProps.ResetAnimation(player);
        }
    }
}

}
