/*
 * Slippery ground hit. It plays "abs_slipperyground" at the target and hands the target to
 * PropsSlipperyGroundPlatform.SlowPlayer, which disables input and drives the slide. Platform must
 * be that type.
 */
namespace LorvaTo.Ragerun
{
    using LorvaTo.Server.Shared;

    public class PropsSlipperyGround : PassiveProps
    {
        public PropsSlipperyGround(PassivePropsPlatform platform)
            : base(platform)
        {
        }

        public override PropsType Type
        {
            get { return PropsType.SlipperyGround; }
        }

        private string audioTypeAndName;

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            target.Audio.PlayMapItemSound(target.transform.position, "abs_slipperyground");

            PropsSlipperyGroundPlatform index = (PropsSlipperyGroundPlatform)this.Platform;

            index.SlowPlayer(target);
        }
    }
}
