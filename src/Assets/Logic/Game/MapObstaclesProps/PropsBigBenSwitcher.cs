/*
 * Hitting the switch drops its linked Big Ben and disables the switch.
 */
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PropsBigBenSwitcher : PassiveProps
    {
        public override PropsType Type { get { return PropsType.BigbenSwitcher; } }

        public PropsBigBenSwitcher(PassivePropsPlatform platform)
            : base(platform)
        {

        }


        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            // The direct cast requires Platform to be a PropsBigBenSwitcherPlatform.
            PropsBigBenPlatform bigBenPlatform = ((PropsBigBenSwitcherPlatform)Platform).BigBenPlatform;
            bigBenPlatform.SetStatus(true);
            GameManager.Instance.DisableGameObject(Platform.gameObject);
        }
    }
}
