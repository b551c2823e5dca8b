/*
 * Magic box prop. On hit it plays the player's magic box effect and sound, then pushes the player
 * back through its platform. The Platform it was built with must be a PropsMagicBoxPlatform, or
 * the cast throws.
 */
namespace LorvaTo.Ragerun
{
    using LorvaTo.Server.Shared;

    using UnityEngine;

    public class PropsMagicBox : PassiveProps
    {
        public PropsMagicBox(PassivePropsPlatform platform)
            : base(platform)
        {

        }

        public override PropsType Type
        {
            get { return PropsType.MagicBox; }
        }

        private tk2dSpriteAnimator anim;
        private MeshRenderer mshrender;
        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            target.PlayMagicBoxEffect();
            target.Audio.MagicBox_Hit(target.transform.position);

            PropsMagicBoxPlatform index = (PropsMagicBoxPlatform)this.Platform;
            index.Push(target);
        }
    }
}
