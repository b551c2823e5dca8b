/*
 * Slows a player and shows a slow effect. ApplyEffect applies a slow effect for the
 * DecelerationStrip EffectiveTime. HitAnimation plays the strip sound for the player's own
 * character and attaches a SlowEffect under the player. ResetAnimation returns the last attached
 * effect to ResourceLoader.
 */
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsDecelerationStrip : DelayedProps
    {
        public override PropsType Type { get { return PropsType.DecelerationStrip; } }
        protected override string PrefabName { get { return "DecelerationStrip"; } }
        private Transform CurrentEffectsCache;
        public override void Release()
        {

        }

        public override void ApplyEffect(PlayerController target)
        {
            IPlayerEffect effectSpeedDown = PlayerEffectFactory.Instance.BuildSlowEffect(PropsSetting.Instance.GetPassivePropsProperty(PropsType.DecelerationStrip, PropsSetting.PropsProperty.EffectiveTime));
            target.AddEffectByProps(effectSpeedDown, PropsType.DecelerationStrip, SourcePlayer);
        }
        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            if (target.IsMine)
            {
                target.Audio.PlaySound("common_abs_deccstrip");
            }
            // Unlike the acceleration strip, this loads a new effect on every hit without looking
            // for an existing one.
            Transform obj = ResourceLoader.LoadPropsEffect("SlowEffect");
            // Only the most recent effect is cached, so ResetAnimation reaches only that one.
            CurrentEffectsCache = obj;

            obj.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
            obj.GetComponent<RotationFollow>().Parent = target.transform;
            obj.parent = target.transform;
            // Parenting and zeroing the local position center the effect on the player.
            obj.localPosition = Vector3.zero;
        }



        public override void ResetAnimation(PlayerController player)
        {
            if (CurrentEffectsCache != null && ResourceLoader.IsSpawned(CurrentEffectsCache) == true)
            {
                ResourceLoader.ResetPropsEffect(CurrentEffectsCache);
            }
        }
    }
}
