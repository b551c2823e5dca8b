/*
 * One-time floor. On hit it casts Platform to OneTimeRoadPlatform and starts the roads falling. It
 * destroys the platform object after half the configured EffectiveTime; for example, an
 * EffectiveTime of 4 destroys it after 2 seconds.
 */
using LorvaTo.Server.Shared;

using UnityEngine;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 天降神石，一次性地板
    /// </summary>
    public class PropsOneTimeRoad : PassiveProps
    {
        public PropsOneTimeRoad(PassivePropsPlatform platform) : base(platform)
        {
        }

        public override PropsType Type
        {
            get { return PropsType.OneTimeRoad; }
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            OneTimeRoadPlatform index = (OneTimeRoadPlatform)this.Platform;

            index.RoadsFalling();
            float lifeTime = PropsSetting.Instance.GetPassivePropsProperty(PropsType.OneTimeRoad, PropsSetting.PropsProperty.EffectiveTime);
            Object.DestroyObject(index.gameObject, lifeTime * 0.5f);
        }
    }
}
