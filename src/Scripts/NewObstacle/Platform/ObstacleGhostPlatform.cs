/*
 * Moves a ghost back and forth between LeftPoint and RightPoint and curses characters that touch
 * it. DoUpdate steps TransToMove toward the bound in the FaceRight direction, and on reaching it
 * reverses direction and mirrors the scale. DoAction handles each character's first contact: for a
 * locally controlled, unshielded player it attaches a short-lived ghost effect object and applies
 * the Ghost prop's effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTo.Ragerun;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class ObstacleGhostPlatform : PassivePropsPlatform
    {
		/// <summary>
		/// Direction of face right
		/// </summary>
		[Tooltip("是否面向右边?")]
		public bool FaceRight;

		/// <summary>
		/// Speed of obstacle
		/// </summary>
		public float Speed;
		/// <summary>
		/// The object which need to be moved;
		/// </summary>
		public Transform TransToMove;
		/// <summary>
		/// right postion
		/// </summary>
		[Tooltip("右边界点")]
		public Transform RightPoint;

		/// <summary>
		/// left postion
		/// </summary>
		[Tooltip("左边界点")]
		public Transform LeftPoint;

		private PlayerController targetplayer;

        public List<RaycastCharacterController2D> PlayerList = new List<RaycastCharacterController2D>();

        /// <summary>
        /// Moving right uses an x scale of -1 to mirror the object. _faceLeft converts from
        /// Vector2.one, so its z is 0.
        /// </summary>
        Vector3 _faceRight = new Vector3(-1f, 1f, 1f);
        Vector3 _faceLeft = Vector2.one;

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            // A character is added before the shield check, so a shielded first touch uses up that
            // character's only trigger on this platform.
            if (!PlayerList.Contains(character))
            {
                PlayerList.Add(character);
                targetplayer = null;
                targetplayer = character.gameObject.GetComponent<PlayerController>();
                if (targetplayer.IsControlledLocally)
                {
                    if (targetplayer.IsShielded)
                        return;
                    Transform trans = ResourceLoader.LoadPropsEffect("GhostEffect");
                    // Calls Dead(0.334f) on the spawned object's DeadTimeOnFinal component, then
                    // parents the object to the player at the player's origin.
                    trans.GetComponent<DeadTimeOnFinal>().Dead(0.334f);
                    trans.parent = targetplayer.transform;
                    trans.localPosition = Vector3.zero;
                    Props.ApplyEffect(targetplayer);
                }
            }
        }

        protected override void DoUpdate()
        {
            if (FaceRight)
            {
                MoveRight();
            }
            else
            {
                MoveLeft();
            }
        }

        void MoveRight()
        {
            Vector3 pos = TransToMove.position;
            // Example: Speed 3 and a 0.02 s frame move the ghost 0.06 units right per frame. The
            // frame after x reaches RightPoint only flips direction and scale, without moving.
            if (pos.x < RightPoint.position.x)
            {
                TransToMove.Translate(Speed * Time.deltaTime, 0f, 0f);
            }
            else
            {
                FaceRight = false;
                TransToMove.localScale = _faceLeft;
            }

        }

        void MoveLeft()
        {
            Vector3 pos = TransToMove.position;
            if (pos.x > LeftPoint.position.x)
            {
                TransToMove.Translate(-Speed * Time.deltaTime, 0f, 0f);
            }
            else
            {
                FaceRight = true;
                TransToMove.localScale = _faceRight;
            }
        }
    }
}
