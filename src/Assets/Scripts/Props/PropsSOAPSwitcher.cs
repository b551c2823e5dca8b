/*
 * Switch that starts the soap machine. On hit it casts Platform to PropsSoapSwitcherPlatform and
 * starts repeated firing if isSOAPStart is still set. It then clears the flag so later hits cannot
 * start a second repeat.
 */
using LorvaTo.Server.Shared;


namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 用于创建 肥皂炸弹制造机* 和 行走爆炸机器人*
    /// </summary>
    public class PropsSOAPSwitcher : PassiveProps
    {
        public PropsSOAPSwitcher(PassivePropsPlatform platform)
            : base(platform)
        {
        }

        public override PropsType Type
        {
            get { return PropsType.SOAPSwitcher; }
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            PropsSoapSwitcherPlatform index = (PropsSoapSwitcherPlatform)this.Platform;

            if (index.isSOAPStart)
            {
                index.InvokeSOAPMachine();
                index.isSOAPStart = false;
            }
        }
    }
}
