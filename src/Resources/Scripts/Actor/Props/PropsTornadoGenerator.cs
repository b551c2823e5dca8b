/*
 * Implements the tornado item as an instant item aimed at the leading player of the other group.
 * ApplyEffect gives that player a slow whose length comes from the settings table. When the effect
 * takes hold, HitAnimation shows the result popup, a one-second generator on the caster, and a
 * tornado on the target that lasts for the effect's duration and turns with the target.
 * ResetAnimation returns the tornado to the pool if it is still spawned.
 */
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 道具「旋風陷阱」
    /// </summary>
    public class PropsTornadoGenerator : InstantProps
    {

        //the tornado display on player when effect working
        private Transform TornadoEffect;

        public override PropsType Type
        {
            get { return PropsType.TornadoGenerator; }
        }

        //being called when the property selecting the target players
        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            this.SelectFirstPlacePlayerOfOtherGroup(allPlayers);
        }

        //道具釋放時的音效
        public override void Release()
        {
            SourcePlayer.Audio.Tornado_Release();
            base.Release();
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseSinglePropsUsage();
            }
        }
        public override void ApplyEffect(PlayerController target)
        {
            // The slow duration is the TornadoGenerator EffectiveTime from the single-mode or
            // team-mode table, chosen by the room's game type.
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildSlowEffect(PropsSetting.Instance.GetPropsProperty(PropsType.TornadoGenerator, PropsSetting.PropsProperty.EffectiveTime));
            this.SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.TornadoGenerator, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
        {
            // Nothing is shown when the effect did not take hold.
            if (effect.IsEffective)
            {
                //使各个玩家的弹出螺旋龙卷风陷阱道具使用提示内容
                GameManager.ShowResult(this.SourcePlayer.Player, PropsType.TornadoGenerator, target.Player);
                this.ShowWOW(target);
                if (!target.IsShielded)
                {
                    PlayPersonalNegativeStateSound(target);
                }


                // tornado generator displays on self
                Transform generator = ResourceLoader.LoadProps(PropsType.TornadoGenerator, SourcePlayer.transform.position);
                generator.GetComponent<DeadTimeOnFinal>().Dead(1f);
                generator.parent = SourcePlayer.transform;
                generator.localPosition = Vector3.zero;

                // tornado on target
                TornadoEffect = ResourceLoader.LoadPropsEffect("TornadoGenerator_Effect");
                target.Audio.Tornado_Hit();
                TornadoEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
                TornadoEffect.GetComponent<DeadTimeOnFinal>().TheParent = target.transform;
                TornadoEffect.parent = target.transform;//把龍捲風生成碑放在生成者的底下(這是展現在@目標玩家身上的效果)
                // RotationFollow copies the target's local rotation onto the tornado every frame
                // while isFollow is true.
                TornadoEffect.GetComponent<RotationFollow>().Parent = target.transform;//@龍捲風效果會跟隨目標玩家的方向
                TornadoEffect.localPosition = Vector3.zero;//@生成的龍捲風特效在人物身上的位置
            }
        }

        public override void ResetAnimation(PlayerController player)
        {
            //note: seems this props have no end event, we have to manually deactive them in time out;
            if (TornadoEffect != null && ResourceLoader.IsSpawned(TornadoEffect))
            {
                // The IsSpawned check skips a tornado that its own timer has already returned.
                ResourceLoader.ResetPropsEffect(TornadoEffect);
            }
        }
    }
}
