/*
 * Provides the self-targeted speed buff. SelectTargets picks only the source player. Release plays
 * the release sound before the base release and counts buff usage on the owner's client.
 * ApplyEffect builds a speed-up effect lasting the configured EffectiveTime and attaches it to the
 * target. While that effect holds, HitAnimation adds sound, an emoji and a pooled flame effect
 * parented to the target; once it stops, ResetAnimation returns the flames to the pool.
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
    public class PropsFireAcceleration : InstantProps
    {
        private Transform fireAccEffect;
        public override PropsType Type
        {
            get { return PropsType.FireAcceleration; }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers)
        {
            SelectMyself(allPlayers);
        }

        public override void Release()
        {
            SourcePlayer.Audio.FireAcceleration_Release();
            base.Release();
            // Usage is counted only on the client that owns the source player.
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseBuffPropsUsage();
            }
        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildSpeedUpEffect(PropsSetting.Instance.GetPropsProperty(PropsType.FireAcceleration, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.FireAcceleration, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
        {
            if (effect.IsEffective)
            {
                PlayPersonalBuffSound(target);
                target.Audio.FireAcceleration_Release();
                target.Emoji.SpeedEffect(effectiveTime);
                // The flame object is spawned only when the effect asks for animation.
                // RotationFollow and the transform parent both point at the target so the flames
                // move and turn with it.
                if (effect.ShouldApplyAnimation)
                {
                    fireAccEffect = ResourceLoader.LoadPropsEffect(PropsType.FireAcceleration.ToString());
                    fireAccEffect.GetComponent<RotationFollow>().Parent = target.transform;
                    fireAccEffect.parent = target.transform;
                    fireAccEffect.localPosition = Vector3.zero;
                    fireAccEffect.localRotation = Quaternion.Euler(Vector3.zero);
                }
            }
            else
                ResetAnimation(target);
        }

        public override void ResetAnimation(PlayerController player)
        {
            // Clears every FireAccController under the player, not just the one held in
            // fireAccEffect.
            FireAccController[] fireAccControllers = player.transform.GetComponentsInChildren<FireAccController>();
            if (fireAccControllers != null)
            {
                foreach (var fireAcc in fireAccControllers)
                {
                    // The IsSpawned check skips any object already returned to the pool.
                    if (fireAcc != null && ResourceLoader.IsSpawned(fireAcc.transform))
                    {
                        ResourceLoader.ResetPropsEffect(fireAcc.transform);
                    }
                }
            }
        }
    }
}
