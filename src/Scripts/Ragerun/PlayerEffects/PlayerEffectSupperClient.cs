/*
 * Client-side super effect, built like the speed-up effect but keyed on the SupperPotion item.
 * Apply shows the potion text for the local player and applies the largest speed among its own
 * Data and the other effective Speed or Super effects. It also shows the speed emoji and ghost
 * trail for FinalEffectiveTime and marks the source item as effective. Reset hides the ghost and
 * recomputes speed from 0. It clears the item mark and animation only when no listed effect came
 * from a SupperPotion item.
 */
using UnityEngine;
using System;
using LorvaTo.Server.Shared.Effects;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectSupperClient : PlayerEffectSupper, IPlayerPropsEffect
    {
        public PlayerEffectSupperClient (float effectiveTime) : base(effectiveTime)
        {

        }

        public IProps SourceProps
        {
            get;
            private set;
        }

        private float NewData (float timeOffset)
        {
            // Takes the maximum of timeOffset and the Data of every effective Speed or Super
            // effect in CurrentExitingEffects. Example: Data 1.5 with another effective Speed
            // effect at 2 gives 2.
            float originalSpeed = timeOffset;
            if (CurrentExitingEffects.Count != 0) {
                foreach (var e in CurrentExitingEffects) {
                    if (e.Type == PlayerEffectType.Speed || e.Type == PlayerEffectType.Super) {
                        if(e.IsEffective) {
                            if(originalSpeed < e.Data){
                                originalSpeed = e.Data;
                            }
                        }
                    }
                }
            }

            return originalSpeed;
        }

        //Check should reset or animation when there are multi Effects of Super
        //如果有多个超级加速效果时检查
        private bool CheckShouldAnimationOrReset()
        {
            // Returns false and clears ShouldApplyAnimation at the first listed effect from a
            // SupperPotion item; an empty list returns true.
            bool returnValue = true;
            if(CurrentExitingEffects.Count != 0)
            {
                foreach(IPlayerEffect effect in CurrentExitingEffects)
                {
                    IPlayerPropsEffect effectProps = effect as IPlayerPropsEffect;
                    if(effectProps != null && effectProps.SourceProps != null &&
                        effectProps.SourceProps.Type == PropsType.SupperPotion)
                    {
                        ShouldApplyAnimation = false;
                        returnValue = false;
                        break;
                    }
                }
            }

            return returnValue;
        }

        public void SetSourceProps(IProps source)
        {
            SourceProps = source;
        }


        public void Apply (PlayerController player)
        {
            // The result is ignored; only the ShouldApplyAnimation side effect matters here.
            CheckShouldAnimationOrReset();

            if(player.IsMine) {
                PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.SupperPotion_Txt);
            }
            player.SpeedUp (NewData(Data));
            player.Emoji.SpeedEffect(FinalEffectiveTime);
            player.Animator.ShowGhost(FinalEffectiveTime);
            if(SourceProps != null)
            {
                player.Player.AddEffectiveProps(SourceProps.Type);
            }
        }


        public void Reset (PlayerController player)
        {
            player.Animator.HideGhost();
            player.SpeedUp (NewData(0f));
            if(CheckShouldAnimationOrReset() && SourceProps != null)
            {
                player.Player.RemoveProps(SourceProps.Type);
                SourceProps.ResetAnimation(player);
            }
        }
    }
}
