/*
 * Slows the enemy group with one bubble per target. Release does not call the base release; it
 * spawns a bubble platform per target through ReleasePropsAt and counts single-prop usage on the
 * owner's client. The platform calls ApplyEffect when the bubble arrives, attaching a slow effect
 * lasting the configured EffectiveTime. HitAnimation shows the result, WOW and hit sound while
 * that effect holds; otherwise ResetAnimation returns the attached bubble to the pool.
 */
using LorvaTo.Server.Shared;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsGroupBubble : InstantProps
    {
        /// <summary>
        /// Holds a value only while ResetAnimation runs and is cleared afterwards.
        /// </summary>
        PropsGroupBubblePlatform pbp;

        public override PropsType Type
        {
            get { return PropsType.GroupBubble; }
        }

        public override void Release()
        {
            SourcePlayer.Audio.Bubble_Release();
            // One release per target: three enemies give three bubbles, each carrying its own
            // target.
            for (int i = 0; i < TargetPlayers.Length; i++)
            {
                SourcePlayer.ReleasePropsAt(PropsType.GroupBubble, SourcePlayer.transform.position, this, TargetPlayers[i]);
            }
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseSinglePropsUsage();
            }
        }


        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            SelectEnemyGroup(allPlayers);
        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildSlowEffect(PropsSetting.Instance.GetPropsProperty(PropsType.GroupBubble, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.GroupBubble, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
        {
            if (effect.IsEffective)
            {
                PlayPersonalNegativeStateSound(target);

                GameManager.ShowResult(SourcePlayer.Player, PropsType.GroupBubble, target.Player);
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
            // Only the first group bubble found under the player is returned to the pool.
            pbp = player.GetComponentInChildren<PropsGroupBubblePlatform>();
            if (pbp != null)
            {
                if (ResourceLoader.IsSpawned(pbp.transform))
                {
                    ResourceLoader.ResetPropsEffect(pbp.transform);
                }
                pbp = null;
            }
        }
    }
}
