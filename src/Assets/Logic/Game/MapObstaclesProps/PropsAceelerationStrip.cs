/*
 * Speeds up a player and shows speed lines. ApplyEffect plays the strip sound for the player's own
 * character, then builds a speed-up effect. It uses the AceelerationStrip EffectiveTime as the
 * duration and puts SpeedUpPercentage in the effect's Data. HitAnimation attaches one "speedline"
 * effect under the player. ResetAnimation returns the cached effect to ResourceLoader.
 */
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsAceelerationStrip : DelayedProps
    {
        public override PropsType Type { get { return PropsType.AceelerationStrip; } }
        protected override string PrefabName { get { return "AceelerationStrip"; } }
        private Transform CurrentEffectsCache;
        private Transform aceeEffect;

        public override void Release()
        {


        }

        /// <summary>
        /// Read from index 1 of this type's props property array each time it is accessed.
        /// </summary>
        public float SpeedUpPercentage
        {
            get { return PropsSetting.Instance.GetPropsProperty(Type)[1]; }
        }
        public override void ApplyEffect(PlayerController target)
        {
            if (target.IsMine)
            {
                target.Audio.PlaySound("common_abs_accstrip");
            }
            IPlayerEffect effectSpeedUp = PlayerEffectFactory.Instance.BuildSpeedUpEffect(PropsSetting.Instance.GetPassivePropsProperty(PropsType.AceelerationStrip, PropsSetting.PropsProperty.EffectiveTime));
            effectSpeedUp.Data = SpeedUpPercentage;
            target.AddEffectByProps(effectSpeedUp, PropsType.AceelerationStrip, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            // FindChild checks only the player's direct children. If a "speedline" is already
            // there, it is kept and its lifetime is not extended.
            aceeEffect = target.transform.FindChild("speedline");
            if (aceeEffect)
                return;
            aceeEffect = ResourceLoader.LoadPropsEffect("SpeedLine_Effect");
            CurrentEffectsCache = aceeEffect;
            // The name is set so that the FindChild above finds this effect on the next hit.
            aceeEffect.name = "speedline";
            aceeEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
            aceeEffect.GetComponent<RotationFollow>().Parent = target.transform;
            aceeEffect.parent = target.transform;
            // Parenting and zeroing the local position center the effect on the player.
            aceeEffect.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Acts on the last effect created by this instance, whatever the player argument is.
        /// </summary>
        public override void ResetAnimation(PlayerController player)
        {
            if (CurrentEffectsCache != null && ResourceLoader.IsSpawned(CurrentEffectsCache) == true)
            {
                ResourceLoader.ResetPropsEffect(CurrentEffectsCache);
            }
        }
    }
}
