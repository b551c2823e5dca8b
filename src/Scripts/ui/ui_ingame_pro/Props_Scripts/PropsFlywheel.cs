/*
 * A delayed prop that spawns the "TorroVelFlywheel" prefab 5 units to the left of the source and
 * stuns the players it hits, for the configured time. HitAnimation shows the wow and plays the hit
 * sound. Unshielded targets also get the negative-state sound. A shielded, grounded target whose
 * current prop is this flywheel is bounced upward. ResetAnimation is overridden to do nothing.
 */
using UnityEngine;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PropsTorroVelFlywheel : DelayedProps
    {
        public override PropsType Type
        {
            get { return PropsType.TorroVelFlywheel; }
        }

        protected override string PrefabName
        {
            get
            {
                return "TorroVelFlywheel";
            }
        }

        public override void Release()
        {
            // The base release runs before the flywheel's release sound.
            base.Release();
            SourcePlayer.Audio.TorroVelFlywheel_Release();
        }
        protected override Vector3 GetReleasePosition()
        {
            // The wall-holding and wall-sliding branch sets the same -5, so the offset is always
            // (-5, 0).
            float offset_x=-5f;
            float offset_y=0;
            if (SourcePlayer.CharacterController.IsWallHolding || SourcePlayer.CharacterController.IsWallSliding)
            {
                offset_x=-5f;
            }


            // Uses the two-argument constructor, so Z is 0. A source at (30, 4) releases at (25,
            // 4, 0).
            return new Vector3(SourcePlayer.transform.position.x +  offset_x ,SourcePlayer.transform.position.y + offset_y );
        }

        public override void ApplyEffect(PlayerController target)
        {
            LorvaTo.Server.Shared.IPlayerEffect stunEffect = PlayerEffectFactory.Instance.BuildStunEffect(
                PropsSetting.Instance.GetPropsProperty(PropsType.TorroVelFlywheel, PropsSetting.PropsProperty.EffectiveTime));

            SourcePlayer.ApplyEffectBuff(stunEffect);
            target.AddEffectByProps( stunEffect, PropsType.TorroVelFlywheel, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime)
        {
            ShowWOW(target);
            if (!target.IsShielded)
            {
                PlayPersonalNegativeStateSound(target);
            }

            // All three conditions must hold to add 60 to the vertical velocity and keep the
            // horizontal component.
            if (target.EffectiveProps == PropsType.TorroVelFlywheel && target.IsGrounded && target.IsShielded)
            {
                target.Velocity = new Vector2(target.Velocity.x, target.Velocity.y + 60);
            }

            target.Audio.TorroVelFlywheel_Hit();
        }

        public override void ResetAnimation(PlayerController player)
        {
            
        }
    }
}
