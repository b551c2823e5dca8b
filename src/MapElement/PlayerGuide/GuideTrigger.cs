/*
 * A one-shot tutorial trigger: the first time the local player's character touches it, it hands
 * its step and text to the guide manager singleton, and later touches are ignored.
 */
using UnityEngine;

public class GuideTrigger : Platform2D
{
    [Tooltip("setp of current trigger")]
    public Step CurrentStep;

    [Tooltip("content of current trigger")]
    public string StepContent;

    public enum Step
    {
        SingleJump,
        DoubleJump1,
        DoubleJump2,
        GetRocket,
        GetNimaShield,
        GetNimaMace,
        GetRefine,
        GetFireAcc,
        None,
        Thunder,
        FinishRace
    }

    private bool isPassed;

    public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
    {
        PlayerController player = character.GetComponent<PlayerController>();

        if (!isPassed && player.IsMine)
        {
            // The flag is set before the manager check, so the trigger is spent even if no manager
            // exists yet.
            isPassed = true;
            if (PlayerGuideManager.Instance != null)
            {
                PlayerGuideManager.Instance.OnPlayerHitGuideTrigger(player, this);
            }
        }
    }
}
