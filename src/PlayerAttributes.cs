/*
 * Holds the player's movement and jump tuning values. The constructor sets fixed defaults, then
 * replaces each value whose override flag is set in the level config, if a GameManager instance
 * and that config both exist. The Apply methods then raise run speed, jump velocity or
 * acceleration by a percentage of a fixed base.
 */
using UnityEngine;

public class PlayerAttributes
{
    /// <summary>
    /// Defaults and overrides are read only here, so a config change made after construction does
    /// not reach an existing instance.
    /// </summary>
    public PlayerAttributes()
    {
        this.LoadDefaults();
    }

    public float StartRaceDrag { get; private set; }

    public float JumpDrag => 0.5f;

    public float JumpVelocity { get; private set; }

    public float DoubleJumpVelocity { get; private set; }

    public float JumpFallVelocity => -10f;

    public float MovementRunSpeed { get; private set; }

    public float MovementWalkSpeed { get; private set; }

    public float MovementAcceleration { get; private set; }

    public float TerminalVelocity { get; private set; }

    public float JumpFloatingTime { get; private set; }

    public bool ApplyGravityInJumpingUp { get; private set; }

    public float WallSlideGravityFactory => 9;

    /// <summary>
    /// The increase is a share of the fixed 35, not of the current value, so calls stack linearly.
    /// For example, 0.1 applied twice takes 35 to 42, even if the config overrode the start value.
    /// </summary>
    public void ApplyMovementVelocity(float percentage)
    {
        this.MovementRunSpeed += (35f * percentage);
    }

    public void ApplyJumpVelocity(float percentage)
    {
        // For example, 0.5 turns the default 60 into 90, and a negative percentage lowers it.
        this.JumpVelocity += (60f*percentage);
    }

    public void ApplyAcceleration(float percentage)
    {
        this.MovementAcceleration += (50f * percentage);
    }

    private void LoadDefaults()
    {
        this.StartRaceDrag = 0.1f;
        this.JumpVelocity = 60f;
        this.DoubleJumpVelocity = 50;
        this.MovementRunSpeed = 35f;
        this.MovementWalkSpeed = 31.5f;
        this.MovementAcceleration = 50f;
        // Negative because this is a downward speed limit.
        this.TerminalVelocity = -50f;
        this.JumpFloatingTime = 0.05f;
        this.ApplyGravityInJumpingUp = false;

        // With no GameManager instance or no level config, the defaults above stay as they are.
        if (GameManager.Instance != null)
        {
            var config = GameManager.Instance.ComponentsCache.LevelConfig;
            if (config != null)
            {
                if (config.OverridePlayerAcceleration)
                {
                    this.MovementAcceleration = config.PlayerAcceleration;
                }

                if (config.OverridePlayerJumpVelocity)
                {
                    this.JumpVelocity = config.PlayerJumpVelocity;
                }

                if (config.OverridePlayerDoubleJumpVelocity)
                {
                    this.DoubleJumpVelocity = config.PlayerDoubleJumpVelocity;
                }

                if (config.OverridePlayerWalkSpeed)
                {
                    this.MovementWalkSpeed = config.PlayerWalkSpeed;
                }

                if (config.OverridePlayerRunSpeed)
                {
                    this.MovementRunSpeed = config.PlayerRunSpeed;
                }

                if (config.OverridePlayerTerminalVelocity)
                {
                    this.TerminalVelocity = config.PlayerTerminalVelocity;
                }

                if (config.OverridePlayerJumpFloatingTime)
                {
                    this.JumpFloatingTime = config.PlayerJumpFloatingTime;
                }

                if (config.OverridePlayerJumpUpGravity)
                {
                    // A set flag can also set this to false.
                    this.ApplyGravityInJumpingUp = config.PlayerJumpUpGravity;
                }
            }
        }
    }
}
