using UnityEngine;

/// <summary>
/// A map's own player physics: each value replaces the player's default when its override is on.
/// </summary>
public class LevelConfig : MonoBehaviour
{
    public bool OverridePlayerAcceleration;
    public float PlayerAcceleration = 50f;

    public bool OverridePlayerJumpVelocity;
    public float PlayerJumpVelocity = 60f;

    public bool OverridePlayerDoubleJumpVelocity;
    public float PlayerDoubleJumpVelocity = 50f;

    public bool OverridePlayerWalkSpeed;
    public float PlayerWalkSpeed = 31.5f;

    public bool OverridePlayerRunSpeed;
    public float PlayerRunSpeed = 35f;

    public bool OverridePlayerTerminalVelocity;
    public float PlayerTerminalVelocity = -50f;

    public bool OverridePlayerJumpFloatingTime;
    public float PlayerJumpFloatingTime = 0.05f;

    public bool OverridePlayerJumpUpGravity;
    public bool PlayerJumpUpGravity;
}
