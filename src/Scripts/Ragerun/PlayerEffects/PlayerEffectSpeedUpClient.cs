/*
 * Client-side speed-up effect. Apply shows a ghost trail, shows the speed text for the local
 * player unless already speeding, raises speed and snaps horizontal velocity to max run speed.
 * Reset hides the ghost and falls back to any remaining boost. Both read CurrentExitingEffects,
 * where a fire-acceleration prop suppresses the animation and prop cleanup.
 */
using UnityEngine;
using System;
using LorvaTo.Server.Shared.Effects;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectSpeedUpClient : PlayerEffectSpeedUp, IPlayerPropsEffect
    {
        public PlayerEffectSpeedUpClient (float effectiveTime) : base(effectiveTime)
        {

        }

        public IProps SourceProps
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the largest of the argument and the Data of every effective Speed or Super
        /// effect. For example, argument 0 with active effects of Data 1.5 and 2 gives 2, and gives
        /// 0 when none are active.
        /// </summary>
        private float NewData (float timeOffset)
        {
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

        //Check should reset or animation when there are multi Effects of SpeedUp
        //如果有多个加速效果时检查
        private bool CheckShouldAnimationOrReset()
        {
            // An empty list returns true and leaves ShouldApplyAnimation unchanged.
            bool returnValue = true;
            if(CurrentExitingEffects.Count != 0)
            {
                foreach(IPlayerEffect effect in CurrentExitingEffects)
                {
                    IPlayerPropsEffect effectProps = effect as IPlayerPropsEffect;
                    if(effectProps != null && effectProps.SourceProps != null)
                    {
                        // The first FireAcceleration or GroupFireAcc source prop clears
                        // ShouldApplyAnimation and makes the result false.
                        if(effectProps.SourceProps.Type == PropsType.FireAcceleration ||
                            effectProps.SourceProps.Type == PropsType.GroupFireAcc)
                        {
                            ShouldApplyAnimation = false;
                            returnValue = false;
                            break;
                        }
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
            // Called here only for its side effect on ShouldApplyAnimation.
            CheckShouldAnimationOrReset();

            player.Animator.ShowGhost(FinalEffectiveTime);
            if(player.IsMine && !player.IsInSpeedEffect) {
                PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.SpeedUp_Txt);
            }
            // Keeps the stronger of this effect's Data and any boost still active.
            player.SpeedUp (NewData(Data));
            player.Velocity = new Vector2(player.MaxRunSpeed, player.Velocity.y);
            if(SourceProps != null)
            {
                player.Player.RemoveProps(SourceProps.Type);
                player.Player.RemoveProps(SourceProps.Type);
                player.Player.AddEffectiveProps(SourceProps.Type);
            }
        }


        public void Reset (PlayerController player)
        {
            player.Animator.HideGhost();
            // With 0 as the floor, speed drops to the highest remaining active boost, or 0 when
            // none remain.
            player.SpeedUp (NewData(0f));
            
            if(CheckShouldAnimationOrReset() && SourceProps != null)
            {
                player.Player.RemoveProps(SourceProps.Type);
                SourceProps.ResetAnimation(player);
            }

        }
    }
}
