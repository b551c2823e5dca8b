/*
 * Implements the net item as a delayed item whose prefab is SpiderNet. Release drops the net at
 * the source player's position with no chosen target, and the net platform calls ApplyEffect for
 * each player it catches. HitAnimation shows a net effect on the caught player for the effect's
 * duration, and ResetAnimation returns that effect to the pool early.
 */
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;
using System;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 道具「漁夫網捕」
    /// </summary>
    public class PropsSpiderNet : DelayedProps
    {
        //the net when appHit on player; this record restore the speednet.
        private Transform theSpiderNet;

        public override PropsType Type
        {
            get { return PropsType.SpiderNet; }
        }

        protected override string PrefabName
        {
            get { return "SpiderNet"; }
        }

        //道具釋放時的音效
        public override void Release()
        {
            this.SourcePlayer.Audio.SpiderNet_Release();
            // The target is null, so the net hits whoever touches it rather than a selected
            // player.
            this.SourcePlayer.ReleasePropsAt(PropsType.SpiderNet, this.SourcePlayer.transform.position, this, null);
        }

        public override void ApplyEffect(PlayerController target)
        {
            // A slow effect whose duration is the SpiderNet EffectiveTime from the mode-dependent
            // table.
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildSlowEffect(PropsSetting.Instance.GetPropsProperty(PropsType.SpiderNet, PropsSetting.PropsProperty.EffectiveTime));
            this.SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.SpiderNet, this.SourcePlayer);
        }

        /// <summary>
        /// 道具撞到人後的怪叫聲
        /// </summary>
        /// <param name="target"></param>
        /// <param name="effectiveTime"></param>
        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
        {
            if (effect.IsEffective)     //判斷effect是否加成功
            {
                if (target.IsShielded)
                {
                    // A shielded target gets no WOW, sound or net visual, even though the effect
                    // reported success.
                    return;
                }
                this.ShowWOW(target);
                target.Audio.SpiderNet_Hit();
                theSpiderNet = ResourceLoader.LoadPropsEffect("SpiderNet_Effect");
                theSpiderNet.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
                theSpiderNet.parent = target.transform;
                theSpiderNet.localPosition = Vector3.zero;
            }
        }

        public override void ResetAnimation(PlayerController player)
        {
            //note: seems this props have no end event, we have to deactive them in time out;
            if (theSpiderNet != null && ResourceLoader.IsSpawned(theSpiderNet))
            {
                // The IsSpawned check skips a net that already returned itself when its timer ran
                // out.
                ResourceLoader.ResetPropsEffect(theSpiderNet);
            }
        }
    }
}
