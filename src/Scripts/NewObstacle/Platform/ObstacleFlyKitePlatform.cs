/*
 * Moves a kite platform up and down. While no character rests on it, it bobs between
 * FloatPointBotton and FloatPointTop. Once a registered character is parented to it, it sinks
 * toward DownPoint and stays there. DoAction registers characters that land from above. DoUpdate
 * runs the current motion, then re-derives Falling and Floating from PlayersStandOn at the end of
 * every frame, so flags set elsewhere only steer motion until that final check. DoStart reads the
 * bound heights once from the four point transforms, so all four must be assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LorvaTo.Ragerun;

namespace LorvaTo.Ragerun
{
    [RequireComponent(typeof(StaticObject))]
    public class ObstacleFlyKitePlatform : Platform2D
    {
        //whether it is falling.
        public bool Falling = false;

        //whether it is floating.
        public bool Floating = true;

        /// <summary>
        /// Direction of the bob, where false moves down first; it flips only when the kite reaches
        /// the matching bound.
        /// </summary>
        private bool floatUp = false;

        //point when it floats.
        public Transform FloatPointTop;
        public Transform FloatPointBotton;

        //point when it returns to the top.
        public Transform TopPoint;

        //point when it falls down.
        public Transform DownPoint;

        /// <summary>
        /// Characters that have ever landed on the kite. Entries are not removed here, so
        /// PlayersStandOn decides standing by each entry's MyParent rather than by membership.
        /// </summary>
        private List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();

        public float FallingSpeed;

        public float FloatingSpeed;

        private float Speed;

        //where it starts falling.
        float FallingMaxY;

        //where it stops falling.
        float FallingMinY;

        float FloatingMaxY;

        float FloatingMinY;

        public bool DemoInEditor = false;

        protected override void DoStart()
        {
            // Heights are cached once, so moving the point transforms after start does not change
            // the bounds.
            FallingMaxY = TopPoint.position.y;
            FallingMinY = DownPoint.position.y;

            FloatingMaxY = FloatPointTop.position.y;
            FloatingMinY = FloatPointBotton.position.y;
        }

        protected override void DoUpdate()
        {
            if (Floating)
            {
                if (floatUp)
                {
                    KiteFloatingUp();
                }
                else
                {
                    KiteFloatingDown();
                }
            }
            if (Falling)
            {
                FlyKiteFalling();
            }
            else
            {
                Floating = true;
            }

            // This final check wins. With no registered character parented here the kite returns
            // to floating, otherwise it falls, so the motion follows standing state from the next
            // frame on.
            if(!PlayersStandOn())
            {
                Falling = false;
                Floating = true;
            }
            else
            {
                Falling = true;
                Floating = false;
            }
        }

        bool PlayersStandOn()
        {
            bool ret = false;

            if(playerList.Count != 0)
            {
                foreach(RaycastCharacterController2D character in playerList)
                {
                    if(character.MyParent == this)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            // Only a contact on the character's downward-facing collider counts, and only when the
            // character is already parented to this platform.
            if (RC_Direction.DOWN == collider.direction)
            {
                if(character.MyParent == this)
                {
                    if(!playerList.Contains(character))
                    {
                        playerList.Add(character);
                    }
                    Falling = true;
                    Floating = false;
                }
            }
        }

        /// <summary>
        /// Hands the base class's cached transform to the controller as the parent for a standing
        /// character.
        /// </summary>
        public override Transform ParentOnStand(RaycastCharacterController2D character)
        {
            return myTransform;
        }

        void KiteFloatingDown()
        {
            // Example: with FloatingSpeed 2 and a 0.02 s frame the kite drops 0.04 units per
            // frame, and once at or below FloatingMinY floatUp flips. After a fall to a DownPoint
            // below that bound, the first floating frame flips straight to rising.
            if (transform.position.y > FloatingMinY)
            {
                transform.Translate(0f, -FloatingSpeed * Time.deltaTime, 0f);
            }
            else
            {
                floatUp = true;
            }
        }

        void KiteFloatingUp()
        {
            if (transform.position.y < FloatingMaxY)
            {
                transform.Translate(0f, FloatingSpeed * Time.deltaTime, 0f);
            }
            else
            {
                floatUp = false;
            }
        }

        void FlyKiteFalling()
        {
            if (this.transform.position.y > FallingMinY)
            {
                this.transform.Translate(0f, -FallingSpeed * Time.deltaTime, 0f);
            }
            else
            {
                // Snaps to DownPoint's full position, x and z included, so the kite rests exactly
                // there while characters stay on it.
                this.transform.position = DownPoint.position;
            }
        }

        void FlyKiteFlyUp()
        {
            if (this.transform.position.y < FallingMaxY)
            {
                this.transform.Translate(0f, FallingSpeed * Time.deltaTime, 0f);
            }
            else
            {
                this.transform.position = TopPoint.position;
            }
        }
    }
}
