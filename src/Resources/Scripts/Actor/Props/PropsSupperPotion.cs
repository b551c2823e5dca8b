/*
 * Implements the potion as an instant item that targets its own user. ApplyEffect takes one of two
 * paths. On the local target it plays the buff sound and gives the source player a timed boost
 * effect; for any other target it stuns that target, which is how PropsSupperPotionPlatform.DoWork
 * hits enemies. HitAnimation attaches a new potion visual to the target or reuses an existing one,
 * and ResetAnimation returns it to the pool.
 */
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;
using UnityEngine;
using System;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 道具「神速藥水」
    /// </summary>
    public class PropsSupperPotion : InstantProps
    {
        //the circle behind the player; this is the effect be displayed;
        private Transform supperPotion;

        public override PropsType Type
        {
            get { return PropsType.SupperPotion; }
        }

        public override void SelectTargets(System.Collections.Generic.IList<PlayerController> allPlayers)
        {
            this.SelectMyself(allPlayers);
        }

        //道具釋放時的音效
        public override void Release()
        {
            SourcePlayer.Audio.SupperPotion_Release();
            base.Release();
            if (SourcePlayer.IsMine)
            {
                Global.IncreaseBuffPropsUsage();
            }
        }

        public override void ApplyEffect(PlayerController target)
        {
            if (target.IsMine)
            {
                PlayPersonalBuffSound(target);
                IPlayerEffect effect =  PlayerEffectFactory.Instance.BuildSupperEffect(PropsSetting.Instance.GetPropsProperty(PropsType.SupperPotion, PropsSetting.PropsProperty.EffectiveTime));
                effect.Data = 1f;
                SourcePlayer.ApplyEffectBuff(effect);
                SourcePlayer.AddEffectByProps(effect, PropsType.SupperPotion, SourcePlayer);
            }
            else
            {
                // The stun length is read from column 5 of the single-mode row, whatever the game
                // mode.
                IPlayerEffect effect = PlayerEffectFactory.Instance.BuildStunEffect(PropsSetting.Instance.GetPropsProperty(PropsType.SupperPotion)[5]);
                target.ApplyEffectBuff(effect);
                target.AddEffectByProps(effect, PropsType.SupperPotion, SourcePlayer);
            }
        }

        public override void HitAnimation(PlayerController target, float effectiveTime, IPlayerEffect effect)
        {
            if (effect.ShouldApplyAnimation)
            {
                // A new visual is spawned only when the effect asks for animation; otherwise the
                // one already on the target is reused.
                supperPotion = ResourceLoader.LoadPropsEffect(PropsType.SupperPotion.ToString(), SourcePlayer, null);
                supperPotion.parent = target.transform;
                supperPotion.localPosition = Vector3.zero;
                supperPotion.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                // Finds the earlier visual by name, which works because
                // PropsSupperPotionPlatform.OnSpawned renames its object to SupperPotion. If none
                // is found, the field keeps its previous value.
                var existingPotion = target.transform.FindChild("SupperPotion");
                if (existingPotion)
                {
                    supperPotion = existingPotion;
                }
            }
        }

        public override void ResetAnimation(PlayerController player)
        {
            if (supperPotion != null && ResourceLoader.IsSpawned(supperPotion))
            {
                ResourceLoader.ResetPropsEffect(supperPotion);
            }
        }
    }
}
