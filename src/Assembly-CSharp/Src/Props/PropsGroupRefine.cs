/*
 * Provides the group shield buff. SelectTargets picks the source's own group, ApplyEffect gives
 * each target a protection shield lasting the configured EffectiveTime, and HitAnimation spawns a
 * short-lived visual on the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 增益道具
    /// </summary>
    public class PropsGroupRefine : InstantProps
    {
        public override PropsType Type
        {
            get { return PropsType.GroupRefine; }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            SelectMyGroup(allPlayers);
        }

        public override void Release()
        {
            SourcePlayer.Audio.Refine_Release();
            base.Release();
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseBuffPropsUsage();
            }
        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildProtectionShield(PropsSetting.Instance.GetPropsProperty(PropsType.GroupRefine, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.GroupRefine, SourcePlayer);
        }

        /// <summary>
        /// This overload takes no effect argument, so the visual plays on every call. It spawns at
        /// the player's position, gets 0.43 through DeadTimeOnFinal.Dead, and is then parented and
        /// centred on the player.
        /// </summary>
        public override void HitAnimation(PlayerController player, float effectiveTime)
        {
            Transform effect = ResourceLoader.LoadProps(PropsType.GroupRefine, player.transform.position);
            effect.GetComponent<DeadTimeOnFinal>().Dead(0.43f);
            effect.parent = player.transform;
            effect.localPosition = Vector3.zero;
        } 
    }
}
