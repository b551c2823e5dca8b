using UnityEngine;

/// <summary>
/// What the PlayerController asks of the animation of its character's body.
/// </summary>
public abstract class PlayerAnimatorBase : MonoBehaviour
{
    public abstract void Run();

    public abstract void PlayerIdle();

    public abstract void ShowGhost(float delayTime2HideGhost);

    public abstract void HideGhost();
}
