/*
 * Base for AI controllers that live on the same GameObject as a PlayerController. Start fetches
 * that controller and subscribes the virtual handlers to its events, and OnDestroy unsubscribes
 * them. Subclasses override the handlers and DoUpdate, which Update forwards each frame. A rank
 * change also checks whether the race leader's Id differs from the one last seen and calls
 * On1StPlayerRankChanged when it does.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun.AI
{
    public class PlayerAI : MonoBehaviour
    {
        /// <summary>
        /// Parameterless callback type used by DelayDoAction.
        /// </summary>
        public delegate void DoAction();
        
        protected PlayerController AIPlayer;
        /// <summary>
        /// Starts empty, so the first leader Id seen counts as a change unless that Id is itself
        /// empty.
        /// </summary>
        private string previousPlayerID = string.Empty;

        private void Start()
        {
            AIPlayer = GetComponent<PlayerController>();

            // Subscribes only after AIPlayer is set. Handlers cannot fire before Start has run.
            AIEventRegister();
        }
        
        protected virtual void OnTriggerEnter(Collider other)
        {
            
        }

        protected virtual void OnPlayerPickUpProps(PropsType propsType)
        {

        }

        protected virtual void On1StPlayerRankChanged()
        {
            
        }

        protected virtual void OnPlayerHasEffect(PlayerEffectType type, float effectiveTime)
        {
            
        }

        protected virtual void OnPlayerRankChanaged(PlayerController playercontroller)
        {
            // Every rank change of this player triggers the leader check.
            FirstPlayerRankChange();           
        }

        protected virtual void OnPlayerSpecialSkillCanBeUsed()
        {
            
        }

        protected virtual void OnAiPlayerTriggeredOnItem(JumpPoint[] jps,float normalSpeed, float miniSpeed)
        {
        }

        protected virtual void DoUpdate()
        {
        }

        private void Update()
        {
            DoUpdate();
        }

        private void FirstPlayerRankChange()
        {
            // Index 0 of GameManager.Instance.PlayerRanks is treated as the leader. The handler
            // fires only when that Id differs from the stored one.
            if (!previousPlayerID.Equals(GameManager.Instance.PlayerRanks[0].Id))
            {
                previousPlayerID = GameManager.Instance.PlayerRanks[0].Id;
                On1StPlayerRankChanged();
            }
        }

        /// <summary>
        /// Coroutine helper: runs the action after delayTime seconds. It does nothing unless
        /// started with StartCoroutine.
        /// </summary>
        protected IEnumerator DelayDoAction(float delayTime, DoAction delayDoAction)
        {
            yield return new WaitForSeconds(delayTime);

            delayDoAction();
        }

        private void AIEventRegister()
        {
            AIPlayer.PlayerPickUpProps += OnPlayerPickUpProps;
            AIPlayer.PlayerEffect += OnPlayerHasEffect;  
            AIPlayer.OnRankChanged += OnPlayerRankChanaged;
            AIPlayer.PlayerSpecialSkillCDEffect.OnPlayerSpecialSkillCanBeUsedEvent += OnPlayerSpecialSkillCanBeUsed; 
            AIPlayer.OnPlayerTriggeredOnItemEvent += OnAiPlayerTriggeredOnItem;
        }

        void OnDestroy()
        {
            // AIPlayer is null when Start never ran, and there is nothing to unsubscribe in that
            // case.
            if (AIPlayer == null)
                return;
            AIPlayer.PlayerPickUpProps -= OnPlayerPickUpProps;
            AIPlayer.PlayerEffect -= OnPlayerHasEffect;
            AIPlayer.OnRankChanged -= OnPlayerRankChanaged;
            AIPlayer.PlayerSpecialSkillCDEffect.OnPlayerSpecialSkillCanBeUsedEvent -= OnPlayerSpecialSkillCanBeUsed;
            AIPlayer.OnPlayerTriggeredOnItemEvent -= OnAiPlayerTriggeredOnItem;
        }
    }
}
