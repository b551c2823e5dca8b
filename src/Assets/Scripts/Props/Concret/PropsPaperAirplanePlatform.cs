/*
 * Spawned paper-airplane prop that ends the target's gliding when the target lands. OnSpawned
 * takes players[1] as the target, sets the prop's lifetime to the PaperAirplane EffectiveTime and
 * subscribes to the target's character animation event; OnDespawned unsubscribes. On each
 * animation change the prop checks IsGrounded, and if the target is grounded it returns this prop
 * to the loader and resets the target's Gliding effect.
 */
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsPaperAirplanePlatform : PropsPlatform
    {
        private PlayerController targetPlayer;
        private CharacterState currentState;
        private bool isStart;
        private float effcttive;

        private void SetState(bool flag)
        {
            // The prop is returned first; the gliding reset follows only when flag is false and a
            // target exists.
            ResourceLoader.ResetPropsEffect(transform);
            if (!flag && targetPlayer != null)
            {
                targetPlayer.ResetPlayerEffect(PlayerEffectType.Gliding, PropsType.PaperAirplane);
            }
        }

        public override void OnSpawned(List<PlayerController> players)
        {
            targetPlayer = players[1];
            effcttive = PropsSetting.Instance.GetPropsProperty(PropsType.PaperAirplane, PropsSetting.PropsProperty.EffectiveTime);
            GetComponent<DeadTimeOnFinal>().Dead(effcttive);

            isStart = true;
            if (targetPlayer != null)
            {
                // This subscription is paired with the unsubscribe in OnDespawned; without it, a
                // pooled instance would keep reacting to a past target.
                targetPlayer.gameObject.GetComponent<RaycastCharacterController2D>().CharacterAnimationEvent += OnCharacterAnimationChanged;
            }
            else
            {
                Debug.LogError("The target is null!");
            }
        }

        public override void OnDespawned(PathologicalGames.SpawnPool pool)
        {
            if (targetPlayer != null)
            {
                targetPlayer.gameObject.GetComponent<RaycastCharacterController2D>().CharacterAnimationEvent -= OnCharacterAnimationChanged;
            }
        }

        public void OnCharacterAnimationChanged(CharacterState state, CharacterState previousState)
        {
            // Any animation state change while grounded, such as landing, ends the glide.
            if (targetPlayer.IsGrounded)
            {
                SetState(false);
            }
        }
    }
}
