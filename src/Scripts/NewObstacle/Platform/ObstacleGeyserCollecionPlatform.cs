/*
 * Drives a geyser stage that rises once. The first contact of each character applies the prop's
 * effect. When the prop's hit animation calls GeyserWork, the stage starts moving up to
 * TargetPoint's height and every listed geyser starts its animation. isStart limits the rise and
 * geyser start to the first GeyserWork call, but the loop sound plays on every call for a locally
 * owned player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LorvaTo.Ragerun;

namespace LorvaTo.Ragerun
{
    public class ObstacleGeyserCollecionPlatform : PassivePropsPlatform
    {
        #region Properties (2) 
        /// <summary>
        /// the position of stage
        /// </summary>
        public Transform TargetPoint;
        /// <summary>
        /// the stage which will get up 
        /// </summary>
        public Transform MainStage;
        #endregion Properties

        public List<ObstacleGeyserPlatform> GeyserList = new List<ObstacleGeyserPlatform>();

        public List<RaycastCharacterController2D> PlayerList = new List<RaycastCharacterController2D>();

        private Vector3 stagetStartPos;
        private Vector3 targetPos;

        public bool isStart = true;
        private PlayerController targetplayer;

        public float Speed = 1000f;
        
        protected override void DoStart()
        {
            stagetStartPos = MainStage.transform.position;
            // The target keeps the stage's x, takes TargetPoint's y and sets z to 0.
            targetPos = new Vector3(MainStage.transform.position.x,TargetPoint.transform.position.y,0f);
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            // Each character triggers the effect only once because the list is never cleared here;
            // targetplayer ends up as the last character to arrive.
            if (!PlayerList.Contains(character))
            {
                PlayerList.Add(character);
                targetplayer = character.gameObject.GetComponent<PlayerController>();
                //apply  geyer peroperty
                Props.ApplyEffect(targetplayer);
            }
        }

        //execuete the action that will do
        public void GeyserWork()
        {
            if(targetplayer && targetplayer.IsMine)
            {
                targetplayer.Audio.PlaySoundLoop("abs_geysercollection");
            }

            if (isStart)
            {
                isStart = false;
                StartCoroutine(Move(MainStage, stagetStartPos, targetPos));
                for (int i = 0; i < GeyserList.Count; i++)
                {  
                    GeyserList[i].PlayGeyserAnimation();
                }
            }
        }

        //main stage gets up
        IEnumerator Move(Transform targetTransform, Vector3 from, Vector3 to)
        {
         float delta = 0f;
			// Distance from the fixed start equals elapsed time times Speed, and MoveTowards
			// clamps it at the target. With Speed 1000, the stage is 50 units up after 0.05 s. The
			// loop ends when y reaches to.y, and if the target is not above the start it never
			// runs.
			while (targetTransform.position.y < to.y)
			{
         delta += Time.deltaTime;
         targetTransform.position = Vector3.MoveTowards(from, to, delta * Speed);
         yield return null;
			}
        }

        public void GeyserReset()
        {

        }
    }
}
