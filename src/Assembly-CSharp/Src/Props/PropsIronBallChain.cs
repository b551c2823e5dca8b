/*
 * Applies a multiplayer double-jump effect to the enemy group. SelectTargets resets a static flag
 * so that each release shows its result banner only once, however many targets are hit.
 * ApplyEffect skips shielded targets entirely. HitAnimation plays the hit sound and WOW on every
 * hit, spawns a pooled chain tied to both source and target, and shows text only on the hit
 * player's own client. ResetAnimation returns every chain platform under the player to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 多人共用干扰道具
    /// </summary>
    public class PropsIronBallChain : InstantProps
    {
        /// <summary>
        /// Static, so it is shared by every instance; SelectTargets clears it for each new release.
        /// </summary>
        private static bool isShowned = false;
        private Transform ballEffect;

        public override PropsType Type
        {
            get
            {
                return PropsType.IronBallChain;
            }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            isShowned = false;
            SelectEnemyGroup(allPlayers);
        }

        public override void Release()
        {
            SourcePlayer.Audio.IronBallChain_Release();
            base.Release();
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseGroupPropsUsage();
            }
        }

        public override void ApplyEffect(PlayerController target)
        {
            // Shielded targets get no effect object at all, so nothing is added or buffed for
            // them.
            if (target.IsShielded)
                return;

            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildDoubleJumpEffect(PropsSetting.Instance.GetPropsProperty(PropsType.IronBallChain, PropsSetting.PropsProperty.EffectiveTime));
            effect.IsMultiplayerEffect = true;
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.IronBallChain, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
        {
            if (effect.IsEffective)
            {
                target.Audio.IronBallChain_Hit();
                // Only the first effective hit of a release shows the result; later targets find
                // the flag already set.
                if (!isShowned)
                {
                    isShowned = true;
                    GameManager.ShowResult(SourcePlayer.Player, PropsType.IronBallChain);
                }
                ShowWOW(target);

                if (effect.ShouldApplyAnimation)
                {

                    ballEffect = ResourceLoader.LoadPropsEffect(PropsType.IronBallChain.ToString(),SourcePlayer,target);
                    ballEffect.GetComponent<DeadTimeOnFinal>().TheParent = target.transform;
                    ballEffect.parent = target.transform;
                    ballEffect.localPosition = Vector3.zero;
                }
                // The text appears only on the hit player's own client.
                if (target.IsMine)
                {
                    PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.IronBallChain_Txt);
                }
            }
            else
                ResetAnimation(target);
        }

        public override void ResetAnimation(PlayerController player)
        {
            // Clears every chain platform under the player, whichever release spawned it.
            PropsIronBallChainPlatform[] PropsBuChongs = player.transform.GetComponentsInChildren<PropsIronBallChainPlatform>();
            if (PropsBuChongs != null)
            {
                foreach (var ballChaion in PropsBuChongs)
                {
                    if (ballChaion != null && ResourceLoader.IsSpawned(ballChaion.transform))
                    {
                        ResourceLoader.ResetPropsEffect(ballChaion.transform);
                    }
                }
            }
        }
    }
}
