/*
 * Each frame, Update checks GameManager's MyPlayer and rebinds the buttons when that player
 * changes. Bind unbinds the old player first, so each button's OnDown carries one player's
 * handlers. SwitchButtonsPos and ResetButtonPos work as a pair: the positions are saved when the
 * buttons are switched and restored once on reset.
 */
using System;
using UnityEngine;

/// <summary>
/// The race's buttons: the two props buttons fire slot 1 and 2 and the skill button the special skill of my
/// player; the props buttons show the props in each slot. A mental disturbance swaps the props and jump buttons.
/// </summary>
public class ButtonsManager : MonoBehaviour
{
    [Serializable]
    public class PowerButton
    {
        public tk2dUIItem _UItem;
        public tk2dSprite Icon;
    }

    /// <summary>
    /// Set in Awake. OnDestroy clears it only while it still points here, so a newer manager's
    /// reference survives the destruction of an older one.
    /// </summary>
    public static ButtonsManager Instance { get; private set; }

    public PowerButton PowerButton1 = new PowerButton();
    public PowerButton PowerButton2 = new PowerButton();
    public tk2dUIItem SkillButton;
    public tk2dUIItem JumpButton;
    public CDEffect SkillCDEffect;

    public bool isAnchored1;
    public bool isAnchored2;

    /// <summary>
    /// The player whose handlers are attached. Update compares MyPlayer with it, so a rebind
    /// happens once per change, not every frame.
    /// </summary>
    private PlayerController boundPlayer;
    private Vector3 jumpButtonPosition;
    private Vector3 powerButtonPosition;
    /// <summary>
    /// True between a switch and its reset. It stops a second switch from saving positions that are
    /// already swapped, which would leave the buttons swapped after a reset.
    /// </summary>
    private bool switched;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (GameManager.Instance == null)
        {
            return;
        }
        PlayerController myPlayer = GameManager.Instance.MyPlayer;
        if (myPlayer != null && myPlayer != boundPlayer)
        {
            Bind(myPlayer);
        }
    }

    /// <summary>Wires the props and skill buttons to the player.</summary>
    public void Bind(PlayerController player)
    {
        // Unbinding first keeps repeated binds from stacking handlers, which would fire a slot
        // several times per press.
        Unbind();
        boundPlayer = player;
        if (PowerButton1._UItem != null)
        {
            PowerButton1._UItem.OnDown += player.DoFireSlot1;
        }
        if (PowerButton2._UItem != null)
        {
            PowerButton2._UItem.OnDown += player.DoFireSlot2;
        }
        if (SkillButton != null)
        {
            SkillButton.OnDown += player.DoSpecialSkill;
        }
        RefreshDisplay(player);
    }

    private void Unbind()
    {
        if (boundPlayer == null)
        {
            return;
        }
        if (PowerButton1._UItem != null)
        {
            PowerButton1._UItem.OnDown -= boundPlayer.DoFireSlot1;
        }
        if (PowerButton2._UItem != null)
        {
            PowerButton2._UItem.OnDown -= boundPlayer.DoFireSlot2;
        }
        if (SkillButton != null)
        {
            SkillButton.OnDown -= boundPlayer.DoSpecialSkill;
        }
        boundPlayer = null;
    }

    /// <summary>Shows the props in the player's two slots on the props buttons.</summary>
    public void RefreshDisplay(PlayerController player)
    {
        ShowSlot(PowerButton1, player.HasPropsInSlot1, player.PropsInSlot1.ToString());
        ShowSlot(PowerButton2, player.HasPropsInSlot2, player.PropsInSlot2.ToString());
    }

    private static void ShowSlot(PowerButton button, bool hasProps, string props)
    {
        if (button.Icon == null)
        {
            return;
        }
        button.Icon.gameObject.SetActive(hasProps);
        if (hasProps)
        {
            button.Icon.SetSprite(props);
        }
    }

    /// <summary>Swaps the first props button with the jump button.</summary>
    public void SwitchButtonsPos(int index)
    {
        if (switched || JumpButton == null || PowerButton1._UItem == null)
        {
            return;
        }
        // World positions are saved before the swap: if jump sits at A and props at B, jump ends
        // at B and props at A, and ResetButtonPos puts each one back.
        jumpButtonPosition = JumpButton.transform.position;
        powerButtonPosition = PowerButton1._UItem.transform.position;
        JumpButton.transform.position = powerButtonPosition;
        PowerButton1._UItem.transform.position = jumpButtonPosition;
        switched = true;
    }

    public void ResetButtonPos()
    {
        if (!switched)
        {
            return;
        }
        // The saved positions are written back, so any movement of the buttons while switched is
        // lost.
        JumpButton.transform.position = jumpButtonPosition;
        PowerButton1._UItem.transform.position = powerButtonPosition;
        switched = false;
    }
}
