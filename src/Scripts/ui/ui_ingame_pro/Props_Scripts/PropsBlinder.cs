/*
 * An instant prop that blinds every unfinished player outside the source's group. SelectTargets
 * clears the static isShowned flag, so the result banner appears once per use even though
 * HitAnimation runs for each target. ApplyEffect builds a blind effect lasting the configured
 * time, marks it as multiplayer, and hands it to both source and target. HitAnimation spawns a
 * timed effect on each hit player and, on the local client's own unshielded player that has not
 * finished, a screen overlay. ResetAnimation returns both to the ResourceLoader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
	public class PropsBlinder : InstantProps
	{
        public override PropsType Type {	get { return PropsType.Blinder; } }
		
        /// <summary>
        /// Static, so the once-per-use banner flag is shared by all Blinder instances.
        /// </summary>
        private static bool isShowned = false;
        
        private Transform blinder_ScreenEffect;
        private Transform blinder_PlayerEffect;
        
        override public void SelectTargets (IList<PlayerController> allPlayers)
        {
            isShowned = false;
            SelectAllExceptMyself(allPlayers);
        }

        /// <summary>
        /// Order: release sound, then the base release, then the group-prop usage count, which is
        /// counted only for the local player.
        /// </summary>
        public override void Release()
        {
            SourcePlayer.Audio.Blinder_Release();
            base.Release();
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseGroupPropsUsage();
            }
		}
		
		public override void ApplyEffect(PlayerController target)
		{
            LorvaTo.Server.Shared.IPlayerEffect blindEffect = PlayerEffectFactory.Instance.BuildBlindEffect(
				PropsSetting.Instance.GetPropsProperty(PropsType.Blinder, PropsSetting.PropsProperty.EffectiveTime));
            blindEffect.IsMultiplayerEffect = true;
            SourcePlayer.ApplyEffectBuff(blindEffect);
            // ** This is a multiplayer buff. this.TargetPlayer does not matter
            // since we are not sending any packet.
			target.AddEffectByProps( blindEffect, PropsType.Blinder, SourcePlayer);
		}

		

        public override void HitAnimation(PlayerController target, float effectiveTime, LorvaTo.Server.Shared.IPlayerEffect effect)
		{
            // An effect that is not effective shows nothing, and no visuals or sounds are created.
            if (effect.IsEffective)
            {
                // Shielded targets still get the result, the wow and the player effect, but no hit
                // sound.
                if (!target.IsShielded)
                {
                    PlayPersonalNegativeStateSound(target);
                    target.Audio.Blinder_Hit();
                }

                if (!isShowned)
                {
                    isShowned = true;
                    GameManager.ShowResult(SourcePlayer.Player, PropsType.Blinder);
                }
                ShowWOW(target);


                // Each hit overwrites these fields, so they hold only the most recently spawned
                // effects for ResetAnimation.
                blinder_PlayerEffect = ResourceLoader.LoadPropsEffect("Blinder_Effect");
                // The effect is timed with the same duration as the blind.
                blinder_PlayerEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
                blinder_PlayerEffect.parent = target.transform;
                blinder_PlayerEffect.GetComponent<RotationFollow>().Parent = target.transform;
                blinder_PlayerEffect.localPosition = Vector3.zero;

                // The screen overlay is only for the local client's own player, and only while it
                // has not passed the finish line and is not shielded.
                if (target.IsMine && !target.HasPassedFinishingLine && !target.IsShielded)
                {
                    blinder_ScreenEffect = ResourceLoader.LoadPropsEffect("Blinder");
                    blinder_ScreenEffect.GetComponent<DeadTimeOnFinal>().Dead(effectiveTime);
                    blinder_ScreenEffect.parent = target.transform;
                    blinder_ScreenEffect.localPosition = Vector3.zero;
                }
            }
        }

        public override void ResetAnimation(PlayerController player)
        {
            // Both effects are checked with IsSpawned before they are returned to the loader, then
            // the fields are cleared.
            if (blinder_PlayerEffect != null && ResourceLoader.IsSpawned(blinder_PlayerEffect))
            {
                ResourceLoader.ResetPropsEffect(blinder_PlayerEffect);
                blinder_PlayerEffect = null;
            }
            
            if (blinder_ScreenEffect != null && ResourceLoader.IsSpawned(blinder_ScreenEffect))
            {
                ResourceLoader.ResetPropsEffect(blinder_ScreenEffect);
                blinder_ScreenEffect = null;
            }
        }
    }
}
