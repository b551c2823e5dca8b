/*
 * Stuns the player who hits an urchin and makes the urchin react. ApplyEffect stuns the target for
 * the Urchin EffectiveTime. HitAnimation plays the hit sound and passes the target to the owning
 * platform's UrchinFire.
 */
using Debug = UnityEngine.Debug;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class ObstacleUrchin : PassiveProps
    {
        public override PropsType Type
        {
            get { return PropsType.Urchin; }
        }

        public ObstacleUrchin(PassivePropsPlatform platform)
            : base(platform)
        {

        }

        public override void ApplyEffect(PlayerController target)
        {
            base.ApplyEffect(target);
            IPlayerEffect effectUrchin = PlayerEffectFactory.Instance.BuildStunEffect(PropsSetting.Instance.GetPassivePropsProperty(PropsType.Urchin, PropsSetting.PropsProperty.EffectiveTime));
            // Unlike the thorns, there is no null check here, so target must be set.
            target.AddEffectByProps(effectUrchin, PropsType.Urchin, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            if (target != null)
            {
                target.Audio.PlayMapItemSound(target.transform.position, "abs_urchin_hit");
            }

            if (Platform != null)
            {
                // The direct cast throws if Platform is any type other than
                // ObstacleUrchinPlatform.
                ObstacleUrchinPlatform urchinsPlatForm = (ObstacleUrchinPlatform)Platform;
                if (target != null)
                {
                    urchinsPlatForm.UrchinFire(target);
                }
            }
        }

    }
}
