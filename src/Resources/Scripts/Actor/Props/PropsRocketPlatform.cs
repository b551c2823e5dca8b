/*
 * Drives the visible rocket. On spawn it takes the source and target from the player list, may
 * attach a warning mark on the target's own client, and starts a coroutine that steers the rocket
 * toward the target each frame. When the rocket gets within range, or the target is gone or
 * finished, the target's local client applies the rocket effect through Props. The rocket then
 * returns itself to the pool, and its OnDespawned removes the Rocket entry from the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using PathologicalGames;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 火箭道具的平台, 也是火箭道具體.
    /// </summary>
    public class PropsRocketPlatform : PropsPlatform
    {        
        public Transform rocketHead;//控制火箭轉向
        public Transform rockbody;//控制火箭噴射動畫
        public PlayerController _sourcePlayer;//使用火箭的玩家.
        /// <summary>
        /// Units per second. MoveTowards caps each frame's step at Speed times the frame time, for
        /// example 100 × 0.016 s = 1.6 units.
        /// </summary>
        public float Speed = 100;//火箭移動速度

        private PlayerController _targetPlayer;//遭受火箭攻擊的玩家.
        private float offset = 1.0f;

        #region 基本操作
        public override void OnSpawned(List<PlayerController> players)
        {
            // Expects players[0] to be the shooter and players[1] the target.
            _sourcePlayer = players[0];
            _targetPlayer = players[1];

            if (_targetPlayer.IsMine)
            {
                float distance = _targetPlayer.transform.position.x - _sourcePlayer.transform.position.x;
                // The mark appears only when the target leads by at least 0.72 in x. With the
                // source at 10 and the target at 11, 1 / 2.4 ≈ 0.42, so it is shown; with the
                // target at 10.5 the result is about 0.21, so it is not.
                if (distance / 2.4f >= 0.3f)
                {
                    Transform warningMark = ResourceLoader.LoadPropsEffect("Props_WarningMark");
                    warningMark.parent = _targetPlayer.transform;
                    warningMark.localPosition = Vector3.zero;
                }
            }
            _sourcePlayer.Audio.Rocket_Release();
            RocketFlyForward();
        }

        public override void OnDespawned(SpawnPool pool)
        {
            transform.parent = pool.transform;
            transform.localPosition = Vector2.zero;
            _targetPlayer.Player.RemoveProps(PropsType.Rocket);            
        }

        public void RocketFlyForward() 
        {
            StartCoroutine(RocketFlying(_targetPlayer));
        }
        #endregion

        private bool isRocketArrived(PlayerController target) 
        {   
            // Arrival means the rocket's x lies between 5 units behind the target and 2 units past
            // it; y is not checked.
            if ((transform.position.x - target.transform.position.x >= -5)
                && (transform.position.x - target.transform.position.x) <= 2)  
            {
                return true;
            }
            return false;  
        }

        /// <summary>
        /// 火箭在飛行過程中不斷計算火箭和當前目標玩家之間的向量差值,用於計算火箭血條角度
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private IEnumerator RocketFlying(PlayerController target)
        {
            Vector3 v2 = Vector3.zero;
            Vector3 v1 = new Vector3(1, 0, 0);
            float angle = 0;
            while (target && !target.IsFinished && !isRocketArrived(target))
            {                
                v2 = target.transform.position - transform.position;
                // Vector3.Angle returns an unsigned 0–180 degree value, so the sign comes from
                // whether the target is below or above the rocket. With equal heights and
                // different x, the previous angle is kept.
                if (target.transform.position.y < transform.position.y)
                {
                    angle = -Vector3.Angle(v1, v2);
                }
                else if (target.transform.position.y > transform.position.y)
                {
                    angle = Vector3.Angle(v1, v2);
                }
                else if (target.transform.position.x == transform.position.x)
                {
                    angle = 0;
                }

                transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                transform.position = Vector3.MoveTowards(transform.position, target.transform.position, Speed * Time.deltaTime);
                yield return null;
            }

            // The effect is applied only on the client that controls the target, including when
            // the loop ended because the target finished.
            if (_targetPlayer != null && _targetPlayer.IsControlledLocally)
            {
                Props.ApplyEffect(_targetPlayer);
            }
            ResourceLoader.ResetPropsEffect(transform);
        }          
    }
}
