/*
 * Glue pool prop. ApplyEffect builds a slow effect lasting the configured GluePool EffectiveTime
 * and adds it to the target, credited to SourcePlayer. HitAnimation plays a sound and attaches a
 * pooled "SlowEffect" to the target, timed to remove itself after effectiveTime. ResetAnimation
 * returns that effect to its pool early.
 */
using LorvaTo.Server.Shared;

using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsGluePool : DelayedProps
    {
        public override PropsType Type
        {
            get { return PropsType.GluePool; }
        }

        protected override string PrefabName
        {
            get { return "GluePool"; }
        }

        /// <summary>
        /// Holds only the most recently attached effect; a second hit overwrites it, so
        /// ResetAnimation can reach only the latest one.
        /// </summary>
        Transform CurrentEffectsCache;

        public override void Release()
        {
        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect slowEffect = PlayerEffectFactory.Instance.BuildSlowEffect(PropsSetting.Instance.GetPassivePropsProperty(PropsType.GluePool,PropsSetting.PropsProperty.EffectiveTime));
            target.AddEffectByProps(slowEffect, PropsType.GluePool, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            target.Audio.PlayMapItemSound(target.transform.position, "abs_gluepool");
            Transform go = ResourceLoader.LoadPropsEffect("SlowEffect");
            CurrentEffectsCache = go;
            go.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
            // RotationFollow.Parent is set as well as the transform parent.
            go.GetComponent<RotationFollow>().Parent = target.transform;	// Give it a parent so it doesn't turn
            go.parent = target.transform;
            go.localPosition = Vector3.zero;
        }

        public override void ResetAnimation(PlayerController player)
        {
            // The IsSpawned check skips an effect that its own timer has already despawned.
            if (CurrentEffectsCache!=null&&ResourceLoader.IsSpawned(CurrentEffectsCache))
            {
                ResourceLoader.ResetPropsEffect(CurrentEffectsCache);
            }
        }
    }
}
