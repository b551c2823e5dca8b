/*
 * Opens the platform once, on the first contact by a locally controlled character. DoAction
 * records each character on its first contact. The first local one sets isOpen and starts
 * BeiKeOpen. After 0.3 seconds, BeiKeOpen plays the PBox tween, turns off the top edge collider
 * and plays the non-looping Spine "open" animation on track 0. isOpen is never cleared, so the
 * opening runs at most once per instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using Spine;

namespace LorvaTo.Ragerun
{
    public class ObstacleBeiKePlatform : Platform2D
    {

        public SkeletonAnimation beikeAnimation;

        public DG.Tweening.DOTweenAnimation PBox;
        public EdgeCollider2D BeiKeTopCollider2D;
        bool isOpen = false;

        List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();
        void Start()
        {
            if (beikeAnimation == null)
            {
                beikeAnimation = this.GetComponent<SkeletonAnimation>();
            }
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (!playerList.Contains(character))
            {
                // Remote characters are recorded too, so each later contact by the same character
                // is ignored.
                playerList.Add(character);
                PlayerController player = character.GetComponent<PlayerController>();
                if (!isOpen && player.IsControlledLocally)
                {
                    isOpen = true;
                    StartCoroutine(BeiKeOpen());
                }
            }
        }

        IEnumerator BeiKeOpen()
        {
            yield return new WaitForSeconds(0.3f);

            PBox.DOPlay();
            BeiKeTopCollider2D.enabled = false;
            beikeAnimation.state.SetAnimation(0, "open", false);
        }
    }
}
