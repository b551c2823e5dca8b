/*
 * Provides the group speed buff. SelectTargets picks the source's own group, and each target gets
 * a speed-up effect lasting the configured EffectiveTime. Release plays the sound before the base
 * release and counts buff usage on the owner's client. HitAnimation plays sound and an emoji on
 * every call, spawns pooled flames when the effect is active and wants animation, and otherwise
 * clears the flames through ResetAnimation.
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
    public class PropsGroupFireAcceleration : InstantProps
    {
        /// <summary>
        /// Holds only the most recently spawned flames; each new target overwrites it.
        /// </summary>
        private Transform GroupFireAccEffect;
        public override PropsType Type
        {
            get { return PropsType.GroupFireAcc; }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            SelectMyGroup(allPlayers);
        }

        public override void Release()
        {
            SourcePlayer.Audio.FireAcceleration_Release();
            base.Release();
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseBuffPropsUsage();
            }
        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildSpeedUpEffect(PropsSetting.Instance.GetPropsProperty(PropsType.GroupFireAcc, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.GroupFireAcc, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
        {
            // These run before the IsEffective check, so they also play when the effect has ended.
            PlayPersonalBuffSound(target);
            target.Audio.FireAcceleration_Release();
            target.Emoji.SpeedEffect(effectiveTime);

            if (effect.IsEffective)
            {
                if (effect.ShouldApplyAnimation)
                {
                    GroupFireAccEffect = ResourceLoader.LoadPropsEffect(PropsType.GroupFireAcc.ToString());
                    GroupFireAccEffect.GetComponent<RotationFollow>().Parent = target.transform;
                    GroupFireAccEffect.parent = target.transform;
                    GroupFireAccEffect.localPosition = Vector3.zero;
                    GroupFireAccEffect.localRotation = Quaternion.Euler(Vector3.zero);
                }
            }
            else
                ResetAnimation(target);
        }

        public override void ResetAnimation(PlayerController player)
        {
            // Returns every FireAccController under the player to the pool, skipping any not
            // currently spawned.
            FireAccController[] fireAccControllers = player.transform.GetComponentsInChildren<FireAccController>();
            if (fireAccControllers != null)
            {
                foreach (var fireAcc in fireAccControllers)
                {
                    if (fireAcc != null && ResourceLoader.IsSpawned(fireAcc.transform))
                    {
                        ResourceLoader.ResetPropsEffect(fireAcc.transform);
                    }
                }
            }
        }
    }
}
