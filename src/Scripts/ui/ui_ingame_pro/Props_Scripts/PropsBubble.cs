/*
 * An instant prop that drops a bubble meant for the closest higher-ranked opponent.
 * SelectHigherRank picks that player. Release spawns the bubble at the source's position with that
 * target. ApplyEffect gives the target a slow effect lasting the configured time. HitAnimation
 * shows the result, a wow and a sound when the effect takes hold. If it does not, the bubble
 * platform is removed from the target.
 */
using System;
using UnityEngine;
using LorvaTo.Server.Shared;
using System.Collections;
using System.Collections.Generic;


namespace LorvaTo.Ragerun
{
	public class PropsBubble : InstantProps
	{
		public override PropsType Type { get { return PropsType.Bubble; } }
        /// <summary>
        /// Used only as a temporary inside ResetAnimation.
        /// </summary>
        private PropsBubblePlatform pbp;

        public override void Release()
        {
            SourcePlayer.Audio.Bubble_Release();
            // TargetPlayers[0] is read directly, so Release expects Load to have returned true.
            SourcePlayer.ReleasePropsAt(
                PropsType.Bubble, 
                SourcePlayer.transform.position,
                this,
                TargetPlayers[0]);
            if (SourcePlayer.IsMine)
            {
                // Counted as a single-target prop use, and only for the local player.
                Global.IncreaseSinglePropsUsage();
            }
        }
		
		override public void SelectTargets (IList<PlayerController> allPlayers)
		{
            //** just active bubble behind the higher rank player
            SelectHigherRank(allPlayers);
		}
		
		public override void ApplyEffect(PlayerController target)
		{
			LorvaTo.Server.Shared.IPlayerEffect slowEffect = PlayerEffectFactory.Instance.BuildSlowEffect(
				PropsSetting.Instance.GetPropsProperty(PropsType.Bubble, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(slowEffect);
			target.AddEffectByProps( slowEffect, PropsType.Bubble, SourcePlayer);
		}

        public override void HitAnimation(PlayerController target, float effectiveTime, LorvaTo.Server.Shared.IPlayerEffect effect)
        {
            bool isEffective = effect.IsEffective;
            if (isEffective)
            {
                if (!target.IsShielded)
                {
                    PlayPersonalNegativeStateSound(target);
                }

                // Unlike the blinder, the result names the hit player and is shown for each hit.
                GameManager.ShowResult(SourcePlayer.Player, PropsType.Bubble, target.Player);
                ShowWOW(target);
                target.Audio.Bubble_Hit();
            }
            else
            {
                ResetAnimation(target);
            }

        }

        public override void ResetAnimation(PlayerController player)
        {
            // Searches the player's children, so it finds a bubble only while one is still
            // attached to that player.
            pbp = player.GetComponentInChildren<PropsBubblePlatform>();

            if (pbp != null)
            {
                // The bubble is returned to the loader only if it is currently spawned.
                if (ResourceLoader.IsSpawned(pbp.transform))
                {
                    ResourceLoader.ResetPropsEffect(pbp.transform);
                }
                
                pbp = null;
            }
        }
    }
}
