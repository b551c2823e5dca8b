/*
 * Launches a player from a spring seat. DoAction applies the prop effect for a locally controlled
 * player. The spring prop's hit animation then calls SpringNow, which sets the player's velocity
 * to (X_Speed, Y_Speed), faces the animator along x, and plays a Spine animation and a sound
 * chosen by map series. A Normal seat uses the inspector speeds. A Special seat derives its speeds
 * from TargetPoint's offset in DoStart, again on every SpringNow, and in the editor gizmo preview.
 */
using System;
using UnityEngine;
using LorvaTo.Ragerun;

namespace LorvaTo.Ragerun
{
    public class ObstacleSpringSeatPlatform : PassivePropsPlatform
    {
        /// <summary>
        /// Spring seat type
        /// </summary>
        public enum SpringSeatType
        {
            Normal,
            Special
        }
        /// <summary>
        /// Spring seat audio type
        /// </summary>
        public enum SpringSeatAudioType
        {
            Normal,
            Special
        }

        //推力类型
        [Tooltip("Spring seat type")]
        public SpringSeatType SpringType = SpringSeatType.Normal;

        [Tooltip("audio of current spring seat")]
        public SpringSeatAudioType AudioToPlay = SpringSeatAudioType.Normal;

        public SkeletonAnimationHelper SkeletonHelper;
        
        private PlayerController targetplayer;


        [Tooltip("if SpringType == Normal,please ingnore this property")]
        public Transform TargetPoint;

        public float X_Speed = 35f;

        public float Y_Speed = 150f;

        float gravity_x = 25f;
        float gravity_y = -100f;
        /// <summary>
        /// Flight time used only by the gizmo preview; OnDrawGizmos replaces it with JumpTime.
        /// </summary>
        float jumpTime = 0.165f;

        protected override void DoStart()
        {
            if (SpringType == SpringSeatType.Normal)
            {
                return;
            }

            // Special seats need TargetPoint assigned, since these speeds come from its position.
            X_Speed = GetPlayerJumpVelocity().x;
            Y_Speed = GetPlayerJumpVelocity().y;

        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            // No per-character list here: every contact reapplies the effect for a local player
            // and replaces targetplayer, which CheckDirection later uses.
            targetplayer = character.gameObject.GetComponent<PlayerController>();
            if (targetplayer.IsControlledLocally)
            {
                Props.ApplyEffect(targetplayer);
            }
        }

        void PlayAudio(PlayerController player)
        {
            if (player != null)
            {
                string audioName = "abs_springseat";
                // The special clip needs both map series "04" and the Special audio type.
                if (Global.CurrentMapSeries.Equals("04")
                   && AudioToPlay == SpringSeatAudioType.Special)
                    audioName = "abs_springseat_special";

                player.Audio.PlayMapItemSound(player.transform.position,audioName);
            }
        }

        public void SpringNow(PlayerController player)
        {
            if (player)
            {
                if (SpringType == SpringSeatType.Special)
                {
                    X_Speed = GetPlayerJumpVelocity().x;
                    Y_Speed = GetPlayerJumpVelocity().y;
                }

                player.Velocity = new Vector2(X_Speed, Y_Speed);
                CheckDirection();

                // Map series "04" sets animation "reddapao" on Spine track 1 directly; other maps
                // play "hold" once.
                if (Global.CurrentMapSeries.Equals("04"))
                {
                    if (SkeletonHelper)
                    {
                        SkeletonHelper.skeletonAnimation.state.SetAnimation(1, "reddapao",false);
                    }
                }
                else
                {
                    if (SkeletonHelper)
                    {
                        SkeletonHelper.PlaySpineAnimationOnce("hold");
                    }
                }

                PlayAudio(player);
            }
        }

        private void CheckDirection()
        {
            if (targetplayer == null)
                return;

            // Faces the stored targetplayer, not necessarily the player passed to SpringNow. A
            // zero X_Speed leaves the scale unchanged.
            if (X_Speed > 0)
            {
                targetplayer.Animator.transform.localScale = Vector3.one;
            }
            else if (X_Speed < 0)
            {
                targetplayer.Animator.transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        /// <summary>
        /// Editor preview. The first line, in the current gizmo color, runs to TargetPoint; red
        /// shows where the computed jump reaches after jumpTime; green shows the gap from there to
        /// the target. It also overwrites X_Speed and Y_Speed.
        /// </summary>
        void OnDrawGizmos()
        {
            if (SpringType == SpringSeatType.Special)
            {
                X_Speed = GetPlayerJumpVelocity().x;
                Y_Speed = GetPlayerJumpVelocity().y;
                jumpTime = JumpTime;

                Gizmos.DrawLine(transform.position, TargetPoint.position);
                Gizmos.color = Color.red;
                Gizmos.DrawLine(transform.position, Cal_ReachPoint());
                Gizmos.color = Color.green;
                Gizmos.DrawLine(Cal_ReachPoint(), TargetPoint.position);
            }
        }

        protected Vector3 Cal_ReachPoint()
        {
            float x, y;
            x = transform.position.x + Cal_Distance(X_Speed, gravity_x);
            // Vertical gravity is doubled here. Example: Y_Speed 44.72 gives JumpTime 0.2236, so y
            // rises 44.72 × 0.2236 − 0.5 × 200 × 0.05 ≈ 10 − 5 = 5 units.
            y = transform.position.y + Cal_Distance(Y_Speed, gravity_y * 2);

            return new Vector3(x, y, 0);
        }

        float JumpTime
        {
            // Half the time Y_Speed takes to vanish under gravity_y, for example 0.5 × 44.72 / 100
            // ≈ 0.2236 s.
            get { return Mathf.Abs(0.5f * Y_Speed / gravity_y); }
        }

        float Cal_Distance(float speed, float gravity)
        {
            // Constant-acceleration displacement, s = v·t + ½·g·t².
            float distance = speed * jumpTime + 0.5f * gravity * Mathf.Pow(jumpTime, 2);

            return distance;
        }

        protected Vector2 GetPlayerJumpVelocity()
        {
            float x = CalAbsVelocity(TargetPoint.position.x, transform.position.x, gravity_x),
                    y = CalAbsVelocity(TargetPoint.position.y, transform.position.y, gravity_y);

            return new Vector2(x, y);
        }

        private float CalAbsVelocity(float target_p1, float start_p1, float gravity)
        {
            float distance = CalDisntance(target_p1, start_p1);
            // The speed that covers the distance under the given acceleration, v = √|2·g·d|, made
            // negative when the target lies below or left. Example: a target 10 units up with
            // gravity_y −100 gives √2000 ≈ 44.72, and a target 5 units left with gravity_x 25
            // gives −√250 ≈ −15.81.
            float vt = Mathf.Sqrt(Mathf.Abs(2 * gravity * distance));
            if (target_p1 < start_p1)
                vt *= -1;

            return vt;
        }

        private float CalDisntance(float target_p1, float start_p1)
        {
            return (target_p1 - start_p1);
        }

    }
}
