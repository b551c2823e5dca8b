/*
 * Quicksand hit. HitAnimation stops the player's movement for StunTime. For the owning player it
 * also clears horizontal velocity and places a QuickSandEffect on the main camera, linked to the
 * platform. It then snaps the player to the platform's point, plays "zhua", and starts a coroutine
 * on the platform. After StunTime that coroutine removes the player from the platform's shared
 * players list. When nobody is left, it switches the platform back to looping "idle".
 */
using LorvaTo.Server.Shared;

using UnityEngine;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 流沙 可以让所有人都掉进流沙 需要帮手把他们捞出来
    /// </summary>
    public class PropsQuickSand : PassiveProps
    {
        private bool isLockPlayer = false;

        /// <summary>
        /// Drives both the movement stop and the coroutine delay; PropsQuickSandPlatform's own
        /// StunTime field is not read here.
        /// </summary>
        public float StunTime = 10f;
        public PropsQuickSand(PassivePropsPlatform platform)
            : base(platform)
        {

        }

        public override PropsType Type
        {
            get { return PropsType.QuickSand; }
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            PropsQuickSandPlatform index = (PropsQuickSandPlatform)Platform;

            RaycastCharacterController2D player = target.transform.GetComponent<RaycastCharacterController2D>();
            PlayerEffect(target, player, index);
            // The player is moved to the platform's point after the stop, so they stay held at
            // that spot for StunTime.
            target.transform.position = index.point.position;
            index.skeletonAnimationHelper.PlaySpineAnimationOnce("zhua");

            this.isLockPlayer = true;
            // Started through the platform component, so the coroutine runs under the platform's
            // lifetime.
            index.StartCoroutine(DelayCheckPlayerCount(target, index));
        }

        System.Collections.IEnumerator DelayCheckPlayerCount(PlayerController target, PropsQuickSandPlatform pqsp)
        {
            yield return new WaitForSeconds(StunTime);

            // Removes this player from the list PropsQuickSandPlatform.DoAction appends to; other
            // trapped players stay in it.
            lock (pqsp.players)
            {
                pqsp.players.Remove(target);
            }

            // "idle" resumes only after the last trapped player's timer has ended.
            if (pqsp.players.Count == 0)
            {
                pqsp.skeletonAnimationHelper.PlaySpineAnimationLoop("idle");
            }
        }

        private void PlayerEffect(PlayerController targetplayer, RaycastCharacterController2D player, PropsQuickSandPlatform pqsp)
        {
            if (targetplayer.IsMine)
            {
                targetplayer.Velocity = new Vector2(0, targetplayer.Velocity.y);

                //陷入流沙
                Transform go = ResourceLoader.LoadPropsEffect("QuickSandEffect",null, targetplayer);
                // The loaded effect may be null; the camera setup is skipped then.
                if (go)
                {
                    go.GetComponent<QuickSandEffect>().GuiShouPlatform = pqsp;
                    // Parented to the main camera at its origin so the overlay follows the view.
                    go.parent = Camera.main.transform;
                    go.localPosition = Vector3.zero;
                }
            }

            // Runs for every target, not only for the owning player.
            targetplayer.StopPlayerMovement(StunTime);
        }

        /// <summary>
        /// Disables input, shows the stun emoji for StunTime and schedules input to come back after
        /// the same time.
        /// </summary>
        private void PlayerInSand(PlayerController targetplayer)
        {
            targetplayer.SetInputEnabled(false);
            targetplayer.Emoji.StunEffect(StunTime);
            targetplayer.DelayedEnableInput(true, StunTime);
        }
    }
}
