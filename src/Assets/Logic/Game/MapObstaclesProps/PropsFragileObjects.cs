/*
 * Pushes back a player who hits a fragile object, then breaks it. HitAnimation gives a player
 * without a shield a backward x velocity buff from the FragileObjects setting. It then calls
 * FragileObjectBreak on the owning platform.
 */
using LorvaTo.Server.Shared;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LorvaTo.Ragerun
{

    /// <summary>
    /// propsPlatform,,passiveprops一起使用
    /// </summary>
    public class PropsFragileObjects : PassiveProps
    {
        public override PropsType Type { get { return PropsType.FragileObjects; } }

        public PropsFragileObjects(PassivePropsPlatform platform)
            : base(platform)
        {
        }
        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            if (!target.IsShielded)
            {
                // For example, a setting of 4 gives a velocity buff of (-4, 0).
                target.SetVelocityBuff(new Vector2(-1.0f * PropsSetting.Instance.GetPassivePropsProperty(PropsType.FragileObjects, PropsSetting.PropsProperty.EffectiveTime), 0));
            }
            // The object breaks even when the player is shielded. The cast requires a
            // PropsFragileObjectsPlatform.
            var fragileObjectsPlatform = (PropsFragileObjectsPlatform)Platform;
            fragileObjectsPlatform.FragileObjectBreak();
        }
        public override void ResetAnimation(PlayerController player)
        {

        }

    }
}
