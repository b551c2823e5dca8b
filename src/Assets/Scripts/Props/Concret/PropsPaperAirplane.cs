/*
 * Paper-airplane prop cast on the user that gives a gliding effect for the configured
 * EffectiveTime, but only while the user is airborne. ApplyEffect and HitAnimation both return
 * early when the target is grounded. HitAnimation spawns the prop with the target, attaches it to
 * the player and calls DisableGliding with the duration. ResetAnimation returns the prop if it is
 * still spawned.
 */
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun 
{
    public class PropsPaperAirplane : InstantProps 
    {
        private Transform paper;

        public override PropsType Type 
        {
            get { return PropsType.PaperAirplane; }
        }

        public override void Release() 
        {
            SourcePlayer.Audio.AirPlane_Release();
            base.Release();
        }

        public override void SelectTargets(IList<PlayerController> allPlayers) 
        {
            SelectMyself(allPlayers);
        }

        public override void ApplyEffect(PlayerController target) 
        {
            // A grounded use adds nothing, and HitAnimation skips the visual by the same check.
            if (target.IsGrounded) 
            {
                return;
            }
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildGlidingEffect(
                PropsSetting.Instance.GetPropsProperty(PropsType.PaperAirplane, PropsSetting.PropsProperty.EffectiveTime));
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.PaperAirplane, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime) 
        {
            if (target.IsGrounded) 
            {
                return;
            }
            // The spawned prop is kept in paper so ResetAnimation can return it.
            paper = ResourceLoader.LoadProps(PropsType.PaperAirplane, target.transform.position, null, target);
            paper.GetComponent<RotationFollow>().Parent = target.transform;
            paper.parent = target.transform;
            paper.localPosition = Vector3.zero;

            target.DisableGliding(effectiveTime);
        }

        public override void ResetAnimation(PlayerController player) 
        {
            if (paper != null && ResourceLoader.IsSpawned(paper)) 
            {
                ResourceLoader.ResetPropsEffect(paper);
            }
        }
    }
}
