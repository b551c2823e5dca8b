/*
 * Implements the rocket item as an instant item. SelectTargets picks one higher-ranked player, and
 * Release plays the launch sound and asks the source player to spawn the rocket at its own
 * position, aimed at the first selected target. The flying rocket later triggers ApplyEffect on
 * the target's client. HitAnimation then plays the hit feedback on the target and clears the
 * warning marks that PropsRocketPlatform attached to it.
 */
using DG.Tweening;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 道具「火箭」
    /// </summary>
    public class PropsRocket : InstantProps
    {
        public override PropsType Type
        {
            get { return PropsType.Rocket; }
        }

        /// <summary>
        /// choose a nearest player in upper rank.
        /// </summary>
        /// <param name="allPlayers"></param>
        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            this.SelectHigherRank(allPlayers);
        }

        //道具釋放時的音效
        public override void Release()
        {
            this.SourcePlayer.Audio.Rocket_Release();

            // TargetPlayers[0] must exist, so SelectTargets has to have run and found a target
            // before Release is called.
            this.SourcePlayer.ReleasePropsAt(PropsType.Rocket, this.SourcePlayer.transform.position, this, this.TargetPlayers[0]);

            // Only the releasing player's own client counts the usage, so other clients that show
            // the same release do not count it.
            if (this.SourcePlayer.IsMine)
            {
                Global.IncreaseSinglePropsUsage();
            }
        }

        /// <summary>
        /// 火箭的ApplyEffect是放在火箭擊中玩家的動畫裡面調用的(在火箭血條碰到玩家的時候)
        /// </summary>
        /// <param name="target"></param>
        public override void ApplyEffect(PlayerController target)
        {
            // The stun length is the Rocket EffectiveTime value, read from the single-mode or
            // team-mode table depending on the current room's game type.
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildStunEffect(PropsSetting.Instance.GetPropsProperty(PropsType.Rocket, PropsSetting.PropsProperty.EffectiveTime));
            // The same effect object is passed to the source player's ApplyEffectBuff before the
            // target receives it.
            this.SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.Rocket, this.SourcePlayer);
        }

        /// <param name="target">the target player receive the effect</param>
        /// <param name="effectiveTime">the time of this props taking effect</param>
        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            //使各个玩家的弹出火箭道具使用提示内容
            GameManager.ShowResult(this.SourcePlayer.Player, PropsType.Rocket, target.Player);

            this.ShowWOW(target);
            if (!target.IsShielded)
            {
                PlayPersonalNegativeStateSound(target);
            }

            //火箭爆炸的聚集区和"爆"搞笑字体
            Transform RocketExplosion = ResourceLoader.LoadPropsEffect("Rocket_Explosion");
            RocketExplosion.parent = target.transform;
            // Both hit visuals are pooled and return themselves after 0.45 seconds. The order of
            // Dead and parenting differs between them, but each one ends up parented to the target
            // at its origin.
            RocketExplosion.GetComponent<DeadTimeOnFinal>().Dead(0.45f);
            RocketExplosion.localPosition = Vector3.zero;

            Transform Rocket_Exp_Text = ResourceLoader.LoadPropsEffect("Rocket_Exp_Text");
            Rocket_Exp_Text.GetComponent<DeadTimeOnFinal>().Dead(0.45f);
            Rocket_Exp_Text.parent = target.transform;
            Rocket_Exp_Text.localPosition = Vector3.zero;

            target.Audio.Rocket_Hit();

            //去掉火箭击中玩家的时候玩家警告标志
            PropsWarningMarkController[] propsWarningsMark = target.transform.GetComponentsInChildren<PropsWarningMarkController>();
            // Every warning-mark child that is still spawned is handed back to the pool. The
            // IsSpawned check skips marks that were already returned.
            for (int i = 0; i < propsWarningsMark.Length; i++)
            {
                if (propsWarningsMark[i] && ResourceLoader.IsSpawned(propsWarningsMark[i].transform))
                {
                    ResourceLoader.ResetPropsEffect(propsWarningsMark[i].transform);
                }
            }

            // The screen shake plays only on the hit player's own client and lasts 1 second.
            if (target.IsMine)
            {
                Transform ScreenShake = ResourceLoader.LoadPropsEffect("ScreenShake");
                ScreenShake.GetComponent<DeadTimeOnFinal>().Dead(1f);
            }
        }

        public override void ResetAnimation(PlayerController player)
        {
        }

    }
}
