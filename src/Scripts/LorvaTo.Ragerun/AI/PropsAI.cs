/*
 * Decides when an AI player fires its two prop slots and when it jumps. Picking up a prop runs
 * four checks. Each check can fire at most one slot, preferring slot 1, and one of them also
 * schedules a fallback shot after 20 seconds. Dropping to a worse rank, a change of race leader
 * and the special skill becoming ready each trigger their own rules. Update runs the jump logic
 * every frame, and that logic also fires trap props as the player jumps.
 */
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun.AI
{
    public class PropsAI : PlayerAI
    {
        public const int MAXIMUM_DISTANCE = 200;

        /// <summary>
        /// Starts at -1, so the first rank reported (0 or more) always counts as falling behind.
        /// After that it holds the largest rank that fired.
        /// </summary>
        protected int AIPlayerRank = -1;

        protected override void OnPlayerPickUpProps(PropsType propsType)
        {
            // All four checks run in sequence, so a single pickup can fire up to four times if the
            // slots still qualify after each shot.
            UseProps_Condition_One();
            UseProps_Condition_Two();
            UseProps_Condition_Three();
            UseProps_Condition_Four();
        }

        protected override void OnPlayerHasEffect(PlayerEffectType type, float effectiveTime)
        {
        }

        protected override void OnPlayerRankChanaged(PlayerController playercontroller)
        {
            base.OnPlayerRankChanaged(playercontroller);

            // Uses the rank from the controller passed with the event.
            AiPlayerLagBehind(playercontroller.Player.Rank);
            
        }

        protected override void On1StPlayerRankChanged()
        {
            The1stPlayerHasChanged();
        }

        protected override void OnPlayerSpecialSkillCanBeUsed()
        {
            BaseAIPlayerDoSpecialSkill();
        }

        protected void UseProps_Condition_One()
        {
            // Once the player has finished, a pending delayed shot is cancelled and nothing new is
            // scheduled.
            if (AIPlayer.IsFinished && IsInvoking("UsePropsInternal"))
            {
                CancelInvoke("UsePropsInternal");
                return;
            }
 
            if (!AIPlayer.HasProps)
            {
                return;
            }

            // Each pickup that leaves props queues another delayed shot by name. Twenty seconds
            // later, whichever slot holds props is fired.
            Invoke("UsePropsInternal", 20f);
        }

        private void UsePropsInternal()
        {
            // Slot 1 is fired whenever it holds a prop; otherwise slot 2 is used.
            if (AIPlayer.HasPropsInSlot1)
            {
                AIPlayer.DoFireSlot1();
            }
            else
            {
                AIPlayer.DoFireSlot2();
            }
        }

        /// <summary>
        /// At most one slot fires. Slot 1 wins when both match, and nothing fires when neither
        /// does.
        /// </summary>
        private void UsePropsInternal(bool slot1, bool slot2)
        {
            if (slot1)
            {
                AIPlayer.DoFireSlot1();
            }
            else if (slot2)
            {
                AIPlayer.DoFireSlot2();
            }
        }

        protected void AiPlayerLagBehind(int currentRank)
        {
            // A larger rank number means further behind. Example: stored 3, new 5 fires and stores
            // 5. A later 4 neither fires nor lowers the stored value, so a return to 5 does not
            // fire again.
            if (currentRank > AIPlayerRank)
            {
                bool slot1Condition =
                           this.AIPlayer.PropsInSlot1 == PropsType.Rocket
                        || this.AIPlayer.PropsInSlot1 == PropsType.Thunder
                        || this.AIPlayer.PropsInSlot1 == PropsType.Bubble
                        || this.AIPlayer.PropsInSlot1 == PropsType.Magnet
                        || this.AIPlayer.PropsInSlot1 == PropsType.TorroVelFlywheel
                        || this.AIPlayer.PropsInSlot1 == PropsType.FireAcceleration;

                bool slot2Condition =
                       this.AIPlayer.PropsInSlot2 == PropsType.Rocket
                        || this.AIPlayer.PropsInSlot2 == PropsType.Thunder
                        || this.AIPlayer.PropsInSlot2 == PropsType.Bubble
                        || this.AIPlayer.PropsInSlot2 == PropsType.Magnet
                        || this.AIPlayer.PropsInSlot2 == PropsType.TorroVelFlywheel
                        || this.AIPlayer.PropsInSlot2 == PropsType.FireAcceleration;

                UsePropsInternal(slot1Condition, slot2Condition);

                AIPlayerRank = currentRank;
            }
        }

        private void The1stPlayerHasChanged()
        {
            // A new race leader fires NiMaEmperor or Thunder if either slot holds one.
            bool slot1Condition = this.AIPlayer.PropsInSlot1 == PropsType.NiMaEmperor || this.AIPlayer.PropsInSlot1 == PropsType.Thunder;
            bool slot2Condition = this.AIPlayer.PropsInSlot2 == PropsType.NiMaEmperor || this.AIPlayer.PropsInSlot2 == PropsType.Thunder;

            UsePropsInternal(slot1Condition, slot2Condition);
        }

        protected void AiPlayerJump()
        {
            // Trap props are dropped at the moment BaseAiPlayerJump decides to jump.
            bool slot1JumpCondition = this.AIPlayer.PropsInSlot1 == PropsType.SpiderNet || this.AIPlayer.PropsInSlot1 == PropsType.Oil;
            bool slot2JumpCondition = this.AIPlayer.PropsInSlot2 == PropsType.SpiderNet || this.AIPlayer.PropsInSlot2 == PropsType.Oil;
            
            UsePropsInternal(slot1JumpCondition, slot2JumpCondition);
        }

        private void UseProps_Condition_Two()
        {
            // These four prop types fire immediately on pickup, with no further condition.
            bool slot1Condition =
                this.AIPlayer.PropsInSlot1 == PropsType.SupperPotion
                || this.AIPlayer.PropsInSlot1 == PropsType.Blinder
                || this.AIPlayer.PropsInSlot1 == PropsType.IronBallChain
                || this.AIPlayer.PropsInSlot1 == PropsType.MentalDisturbance;

            bool slot2Condition =
                this.AIPlayer.PropsInSlot2 == PropsType.SupperPotion
                || this.AIPlayer.PropsInSlot2 == PropsType.Blinder
                || this.AIPlayer.PropsInSlot2 == PropsType.IronBallChain
                || this.AIPlayer.PropsInSlot2 == PropsType.MentalDisturbance;

            UsePropsInternal(slot1Condition, slot2Condition);
        }

        private void UseProps_Condition_Three()
        {
            bool slot1Condition = this.AIPlayer.PropsInSlot1 == PropsType.Thunder;
            bool slot2Condition = this.AIPlayer.PropsInSlot2 == PropsType.Thunder;

            // Thunder fires only while another player is nearby. A Thunder prop picked up with no
            // one in range waits for a later trigger.
            if (HasPlayersInThunderRange)
            {
                UsePropsInternal(slot1Condition, slot2Condition);
            }
        }

        private bool HasPlayersInThunderRange
        {
            get
            {
                bool result = false;

                foreach (PlayerController item in GameManager.Instance.Players)
                {
                    if (item == AIPlayer)
                    {
                        continue;
                    }

                    // Only the horizontal gap is measured, within ±200, the same value as
                    // MAXIMUM_DISTANCE written as a literal. Vertical distance is ignored, and the
                    // first player found in range ends the search.
                    float deltat_x = item.transform.position.x - AIPlayer.transform.position.x;
                    if (deltat_x >= -200 && deltat_x <= 200)
                    {
                        result = true;
                        break;
                    }
                }

                return result;
            }
        }

        protected void UseProps_Condition_Four()
        {
            bool slot1Condition = this.AIPlayer.PropsInSlot1 == PropsType.NimaMace;
            bool slot2Condition = this.AIPlayer.PropsInSlot2 == PropsType.NimaMace;
            // NimaMace fires only if the special skill is already usable at pickup time.
            if (SpecialSkillCanBeUsed)
            {

                UsePropsInternal(slot1Condition, slot2Condition);

            }
        }

        private bool SpecialSkillCanBeUsed
        {
            get
            {
                return AIPlayer.PlayerSpecialSkillCDEffect.isCanBeUsed;
            }
        }

        protected void BaseAIPlayerDoSpecialSkill()
        {
            // The special skill is used as soon as the event reports it ready.
            AIPlayer.DoSpecialSkill();          
        }

        protected void PlayerHasEffect_Condition_One()
        {
            // Refine fires only while the player is slowed or stunned.
            if (AIPlayer.IsInSlowEffect || AIPlayer.IsStunned)
            {
                bool slot1Condition = this.AIPlayer.PropsInSlot1 == PropsType.Refine;
                bool slot2Condition = this.AIPlayer.PropsInSlot2 == PropsType.Refine;

                UsePropsInternal(slot1Condition, slot2Condition);
            }
        }

        /// <summary>
        /// Each frame, while the race is not finished, a jump is decided when the wall-jump
        /// direction is RIGHT or the character is wall sliding and is not rising. Mental
        /// disturbance and blindness make the jump a random chance instead of certain. After the
        /// race is finished, the jump input is cleared.
        /// </summary>
        protected void BaseAiPlayerJump()
        {
         
            // Cancel jump if finished
            if (!AIPlayer.CharacterInput._finish)
            {
                // Jump;

                if ((AIPlayer.CharacterInput.RayCastController.wallJumpDirection == RC_Direction.RIGHT)
                    || (AIPlayer.CharacterInput.RayCastController.State == CharacterState.WALL_SLIDING))
                {
                    // A vertical velocity of 0 or below means the player is not rising, so jumps
                    // are not stacked while ascending.
                    if (AIPlayer.CharacterInput.RayCastController.Velocity.y <= 0)
                    {
                        //use props
                        AiPlayerJump();

                        if (AIPlayer.IsMentalDisturbed)
                        {
                            // A 72% chance to press jump while mentally disturbed, checked before
                            // blindness, so having both effects uses 72.
                            AIPlayer.CharacterInput.jumpButtonClicked = RandomPlayerCanJump(72);
                        }
                        else if (AIPlayer.IsBlinded)
                        {
                            AIPlayer.CharacterInput.jumpButtonClicked = RandomPlayerCanJump(50);
                        }
                        else
                        {
                            AIPlayer.CharacterInput.jumpButtonClicked = true;
                        }

                        if (AIPlayer.CharacterInput.RayCastController.wallJumpDirection == RC_Direction.RIGHT)
                        {
                            // Switching RIGHT to UP stops the RIGHT branch from matching again on
                            // later frames until something sets RIGHT back. Wall sliding can still
                            // match.
                            AIPlayer.CharacterInput.RayCastController.wallJumpDirection = RC_Direction.UP;
                        }
                    }

                }
            }
            else
            {
                AIPlayer.CharacterInput.jumpButtonClicked = false;
            }
        }

        int tempRandom = 0;

        private bool RandomPlayerCanJump(int probility)
        {
            // Range(0, 100) on ints yields 0 to 99. A probility of 72 is true for 72 of the 100
            // values, and 0 is never true.
            tempRandom = UnityEngine.Random.Range(0, 100);
            if (tempRandom >= 0 && tempRandom < probility)
            {
                return true;
            }
            return false;
        }

        private void Update()
        {
            // Runs the jump decision every frame.
            BaseAiPlayerJump();
        }
    }
}
