/*
 * Client-side slow effect. Apply shows the slow text for the local player, passes the effect's
 * Data to player.Slow, shows the slow emoji and marks the source item as effective. Reset checks
 * CurrentExitingEffects first. If any listed effect comes from a Bubble or GroupBubble item, it
 * turns off this effect's animation and leaves the slow in place. Otherwise it clears the item
 * mark, restarts the animation and sets the slow to the strongest value still in effect.
 */
using UnityEngine;
using System;
using LorvaTo.Server.Shared.Effects;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectSlowClient : PlayerEffectSlow, IPlayerPropsEffect
    {
        public PlayerEffectSlowClient(float effectiveTime) : base(effectiveTime)
        {

        }

        public IProps SourceProps
        {
            get;
            private set;
        }

        public void SetSourceProps(IProps source)
        {
            SourceProps = source;
        }

        public void Apply(PlayerController player)
        {
            if(player.IsMine)
            {
                PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.Slow_Txt);
            }

            player.Slow(Data);
            player.Emoji.SlowEffect(FinalEffectiveTime);

            if(SourceProps != null)
            {
                player.Player.AddEffectiveProps(SourceProps.Type);
            }
        }

        public void Reset(PlayerController player)
        {
            if(CheckShouldAnimationOrReset())
            {
                if(SourceProps != null)
                {
                    player.Player.RemoveProps(SourceProps.Type);
                    SourceProps.ResetAnimation(player);
                }

                player.Slow(NewData(0f));
            }
        }

        //Check should reset or animation when there are multi Effects of Slow
        //如果有多个减速效果时检查
        private bool CheckShouldAnimationOrReset()
        {
            // Returns false at the first listed effect whose source item is Bubble or GroupBubble,
            // also clearing ShouldApplyAnimation; an empty list, or one with no such item, returns
            // true.
            bool returnValue = true;
            if(CurrentExitingEffects.Count != 0)
            {
                foreach(IPlayerEffect effect in CurrentExitingEffects)
                {
                    IPlayerPropsEffect effectProps = effect as IPlayerPropsEffect;
                    if(effectProps != null && effectProps.SourceProps != null)
                    {
                        if(effectProps.SourceProps.Type == PropsType.Bubble ||
                            effectProps.SourceProps.Type == PropsType.GroupBubble)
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

        private float NewData (float timeOffset)
        {
            // Starts at timeOffset and raises it to the largest Data among listed Slow effects
            // that are still effective. Example: an offset of 0 with effective slows of 0.3 and
            // 0.5 gives 0.5; with none it stays 0, which Reset passes to Slow.
            var originalSpeed = timeOffset;
            if(CurrentExitingEffects.Count != 0)
            {
                foreach(var e in CurrentExitingEffects)
                {
                    if(e.Type == PlayerEffectType.Slow)
                    {
                        if(e.IsEffective)
                        {
                            if(originalSpeed < e.Data)
                            {
                                originalSpeed = e.Data;
                            }
                        }
                    }

                }
            }

            return originalSpeed;
        }
    }
}
