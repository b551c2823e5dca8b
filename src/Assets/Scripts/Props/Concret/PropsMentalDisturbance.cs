/*
 * Mental-disturbance prop that hits every player except the user with a button-switch effect for
 * the configured EffectiveTime. Release plays a sound, defers to the base release and, on the
 * user's own client, increments a group-prop usage counter. ApplyEffect skips shielded targets.
 * HitAnimation attaches a timed visual to the target, and ResetAnimation returns that visual while
 * it is still spawned.
 */
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun 
{
    public class PropsMentalDisturbance : InstantProps 
    {
        /// <summary>
        /// Static, so all instances share it; SelectTargets clears it before each use.
        /// </summary>
        private static bool isShowned = false;

        private Transform MentalDisturbanceEffect;

        public override PropsType Type 
        {
            get { return PropsType.MentalDisturbance; }
        }

        public override void SelectTargets(IList<PlayerController> allPlayers) 
        {
            isShowned = false;
            SelectAllExceptMyself(allPlayers);
        }

        public override void Release() 
        {
            SourcePlayer.Audio.MentalDisturbance_Release();
            base.Release();

            // Only the client where IsMine holds increments the counter.
            if(SourcePlayer.IsMine)
            {
                Global.IncreaseGroupPropsUsage();
            }
        }

        public override void ApplyEffect(PlayerController target) 
        {
            // Shielded targets get no effect, but HitAnimation has no shield check, so the visual
            // still plays on them.
            if (target.IsShielded) 
            {    
                return;
            }
            IPlayerEffect effect = PlayerEffectFactory.Instance.BuildButtonSwitchEffect(
                PropsSetting.Instance.GetPropsProperty(PropsType.MentalDisturbance, PropsSetting.PropsProperty.EffectiveTime));
            // The effect is flagged as a multiplayer effect before it is queued and added to the
            // target.
            effect.IsMultiplayerEffect = true;
            SourcePlayer.ApplyEffectBuff(effect);
            target.AddEffectByProps(effect, PropsType.MentalDisturbance, SourcePlayer);
        }

        public override void HitAnimation(PlayerController target, float effectiveTime) 
        {
            // The hit sound plays only on the client that both owns and locally controls the
            // target.
            if(target.IsMine && target.IsControlledLocally)
            {
                target.Audio.MentalDisturbance_Hit();
            }

            ShowWOW(target);
            MentalDisturbanceEffect = ResourceLoader.LoadPropsEffect("MentalDisturbance_Effect");
            MentalDisturbanceEffect.parent = target.transform;
            MentalDisturbanceEffect.GetComponent<RotationFollow>().Parent = target.transform;
            MentalDisturbanceEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
            MentalDisturbanceEffect.localPosition = Vector3.zero;
        }

        public override void ResetAnimation(PlayerController player) 
        {
            if (MentalDisturbanceEffect != null && ResourceLoader.IsSpawned(MentalDisturbanceEffect)) 
            {
                ResourceLoader.ResetPropsEffect(MentalDisturbanceEffect);
            }
        }
    }
}
