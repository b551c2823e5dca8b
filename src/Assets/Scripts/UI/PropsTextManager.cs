/*
 * Shows a sprite named after a TextType over the player for ShowTime seconds and then hides it.
 * Callers reach it through the static Instance, and each new call restarts the timer.
 */
using UnityEngine;

/// <summary>
/// Shows over my player the word of what just happened to it (stunned, slowed, no target...).
/// </summary>
public class PropsTextManager : MonoBehaviour
{
    public enum TextType
    {
        NoTarget_Txt,
        Stun_Txt,
        Slow_Txt,
        SpeedUp_Txt,
        Shield_Txt,
        Refine_Txt,
        SupperPotion_Txt,
        IronBallChain_Txt
    }

    public static PropsTextManager Instance { get; private set; }

    public tk2dSprite TextSprite;
    public float ShowTime = 1.5f;

    public TextType? LastShown { get; private set; }

    void Awake()
    {
        Instance = this;
        if (TextSprite != null)
        {
            TextSprite.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Only the current instance clears the static, so destroying an older copy leaves a newer
        // Instance in place.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ShowPropsAnimText(TextType type)
    {
        // LastShown is recorded before the sprite check, so it updates even when no sprite is
        // assigned.
        LastShown = type;
        if (TextSprite == null)
        {
            return;
        }
        // The sprite must have the same name as the enum value, for example "Stun_Txt" for
        // Stun_Txt.
        TextSprite.SetSprite(type.ToString());
        TextSprite.gameObject.SetActive(true);
        // Cancelling first restarts the countdown. A second text shown 1 s after the first still
        // stays up the full 1.5 s.
        CancelInvoke("HideText");
        Invoke("HideText", ShowTime);
    }

    private void HideText()
    {
        if (TextSprite != null)
        {
            TextSprite.gameObject.SetActive(false);
        }
    }
}
