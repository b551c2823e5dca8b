/*
 * Traps a player in quicksand after spawn: Update forces the target's velocity to (0, -10) each
 * frame while the jump button is rebound so taps count escape attempts instead of jumping. The tap
 * total comes from prop settings, and reaching it or an 8-second timeout ends the effect. Ending
 * removes the player from the platform's list, zeroes velocity, re-enables movement, plays the
 * animation backward, sets the platform idle when no one is left and despawns this object half a
 * second later. ResetJumpButton swaps the player's own DoJump back onto the button.
 */
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuickSandEffect : MonoBehaviour
{
    #region 对应的玩家

    private PlayerController targetPlayer;

    public bool IsControlledLocally;

    public int CurrentTouchNum;

    [HideInInspector]
    public PropsQuickSandPlatform GuiShouPlatform;

    private CharacterPlayerInput cpi;

    #endregion 对应的玩家

    public int TotalClickNum = 20;

    public SkeletonAnimation skeletonAnim;

    public QuickSandAnimation QuickAnim;

    public void OnSpawned(List<PlayerController> players)
    {
        TotalClickNum = (int)PropsSetting.Instance.GetPropsProperty(PropsType.QuickSand)[0];
        transform.localPosition = new Vector3(0, 0, 1);
        CurrentTouchNum = 0;

        // The trapped player is the second list entry, so the list needs at least two players.
        targetPlayer = players[1];
        BindUIButtons();

        isStart = true;

        QuickAnim.PlayAnimForward(0.5f, null);
        playerVelocity = new Vector2(0, -10);
        StartCoroutine(DelayDoAction());
    }

    private void BindUIButtons()
    {
        GameObject btn = GameObject.Find("ButtonJump");
        QuickAnim.Target = btn.transform;
        tk2dUIItem item = btn.GetComponent<tk2dUIItem>();
        cpi = targetPlayer.transform.GetComponent<CharacterPlayerInput>();
        // DoJump is removed before the tap counter is added, so taps stop making the player jump.
        item.OnDown -= targetPlayer.transform.GetComponent<PlayerController>().DoJump;
        item.OnDown += DoJumpButtonClick;
    }

    private void ResetJumpButton()
    {
        GameObject btn = GameObject.Find("ButtonJump");
        tk2dUIItem item = btn.GetComponent<tk2dUIItem>();
        cpi = targetPlayer.transform.GetComponent<CharacterPlayerInput>();
        item.OnDown -= DoJumpButtonClick;
        item.OnDown += targetPlayer.transform.GetComponent<PlayerController>().DoJump;
    }

    public void DoJumpButtonClick()
    {
        // Taps count up to the total; e.g. with 20, taps 1 to 20 count and a 21st restores the
        // jump handler.
        if (CurrentTouchNum < TotalClickNum)
        {
            CurrentTouchNum++;
            if (targetPlayer.IsMine)
            {
                targetPlayer.Audio.PlayMapItemSound(targetPlayer.transform.position, "abs_quicksand");
            }
        }
        else
        {
            ResetJumpButton();
        }
    }

    private Vector2 playerVelocity;
    private string audioTypeAndName;
    private Boolean isStart = true;

    private void Update()
    {
        if (isStart)
        {
            targetPlayer.Velocity = playerVelocity;
            // isStart is cleared before stopping so Update calls OnLooperStop only once.
            if (CurrentTouchNum >= TotalClickNum)
            {
                isStart = false;
                OnLooperStop();
            }
        }
    }

    IEnumerator DelayDoAction()
    {
        yield return new WaitForSeconds(8);
        // After 8 seconds the button is restored here only when taps fell short of the total.
        if (CurrentTouchNum < TotalClickNum)
        {
            ResetJumpButton();
        }
        isStart = false;
        OnLooperStop();
    }

    private void OnLooperStop()
    {
        // Without a platform nothing is removed, reset or despawned.
        if (GuiShouPlatform)
        {
            lock (GuiShouPlatform.players)
            {
                GuiShouPlatform.players.Remove(targetPlayer);
            }

            targetPlayer.Velocity = Vector2.zero;
            targetPlayer.ActivePlayerMovement();
            QuickAnim.PlayAnimBackward();

            // The platform goes back to its idle loop only once no trapped players remain.
            if (GuiShouPlatform.players.Count == 0)
            {
                GuiShouPlatform.skeletonAnimationHelper.PlaySpineAnimationLoop("idle");
            }

            PoolManager.Pools["PropsPool"].Despawn(transform, 0.5f);
        }
    }
}
