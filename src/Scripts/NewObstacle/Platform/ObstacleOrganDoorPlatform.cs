/*
 * Opens and closes a level door in one of three ways chosen by MapDoorType. The Map01 door shrinks
 * its y scale to 0 and back. The Map02 door plays Spine open or close animations and toggles its
 * box collider. The Map06 door slides along x between ClosePosition and OpenPosition, with its
 * polygon collider and fence sprites following. OrganDoorOpen and OrganDoorClose only start the
 * matching coroutine or animation and do not change Open. DoStart must run before any Map06 call,
 * since it caches the close position, sprites and collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Ragerun;

namespace LorvaTo.Ragerun
{
    public class ObstacleOrganDoorPlatform : PassivePropsPlatform
    {
        public enum DoorType
        {
            Map01_Door,
            Map02_Door,
            Map06_Door
        }


        public DoorType MapDoorType = DoorType.Map01_Door;

        /// <summary>
        /// whether the organ door open
        /// </summary>
        public bool Open = false;

        [Tooltip("Map01 door")]
        public Transform DoorForMap01;


        [Tooltip("Map02 door")]
        public SkeletonAnimationHelper DoorForMap02;

        [Tooltip("Map06 door")]
        public Transform DoorForMap06;

        [Tooltip("close state position for map 06")]
        public Transform ClosePosition;
        [Tooltip("open state position for map 06")]
        public Transform OpenPosition;
        [Tooltip("06 door close state img")]
        public Transform DoorFenceCloseState;

        /// <summary>
        /// Multiplier on animation progress. Map01 opening and both Map06 slides finish after about
        /// 1 / Speed seconds (0.1 s at 10), while Map01 closing ignores it and takes about one
        /// second.
        /// </summary>
        public float Speed = 10f;


        public bool FaceRightMap06 = false;

        private tk2dSprite FenceSprite;
        private tk2dSprite Fence2Sprite;

        /// <summary>
        /// Full and flattened scales for the Map01 door; opening lerps from the first to the
        /// second.
        /// </summary>
        private Vector3 init_Scale = new Vector3(1f,1f,1f);
        private Vector3 end_Scale = new Vector3(1f,0,1f);
        /// <summary>
        /// Map06 door close position
        /// </summary>
        private Vector3 Door06ClosePos;

        public bool isOpen = false;
        public bool isClose = false;

        private PolygonCollider2D polyCollider2DOnMap06;

        /// <summary>
        /// Puts both fence sprites on the named sorting layer. The Map06 open sets Mask and the
        /// close restores Default.
        /// </summary>
        private void SetFenceLayer2D(string layername)
        {
            Fence2Sprite.renderer.sortingLayerName = layername;
            FenceSprite.renderer.sortingLayerName = layername;
        }

        protected override void DoStart()
        {
            // Only Map06 needs these references; for the other types they stay null.
            if (MapDoorType == DoorType.Map06_Door)
            {
                Door06ClosePos = ClosePosition.position;
                FenceSprite = DoorFenceCloseState.GetComponent<tk2dSprite>();
                // Fence2Sprite is the child named "fence" under ClosePosition.
                Fence2Sprite = ClosePosition.FindChild("fence").GetComponent<tk2dSprite>();
                polyCollider2DOnMap06 = DoorForMap06.GetComponent<PolygonCollider2D>();
            }

            // A door set Open in the inspector runs its opening animation at start.
            if(Open)
            {
                OrganDoorOpen();
            }
        }

        

        public void OrganDoorOpen()
        {
            if (MapDoorType == DoorType.Map01_Door)
            {
                StartCoroutine(DoorScaleOpen(init_Scale,end_Scale));
            }
            else if (MapDoorType == DoorType.Map02_Door)
            {
                DoorForMap02.gameObject.SetActive(true);
                DoorForMap02.PlaySpineAnimationOnce("open");
                // The Map02 door's collider is disabled as soon as opening starts, not when the
                // animation ends.
                DoorForMap02.GetComponent<BoxCollider2D>().enabled = false;
            }
            else if (MapDoorType == DoorType.Map06_Door)
            {
                StartCoroutine(Door06Open());
            }
        }

        public void OrganDoorClose()
        {
            if (MapDoorType == DoorType.Map01_Door)
            {
                StartCoroutine(DoorScaleClose(end_Scale,init_Scale));
            }
            else if (MapDoorType == DoorType.Map02_Door)
            {
                DoorForMap02.PlaySpineAnimationOnce("close");
                DoorForMap02.GetComponent<BoxCollider2D>().enabled = true;
            }
            else if (MapDoorType == DoorType.Map06_Door)
            {
                StartCoroutine(Door06Close());
            }
        }

        //Map01 for close 
        IEnumerator DoorScaleClose(Vector3 start,Vector3 end)
        {
            float delta = 0f;
            // Lerp clamps t to 1, so scale y ends at exactly 1 and the loop stops. A door already
            // at full height skips the loop.
            while (DoorForMap01.localScale.y < 1f)
            {
                delta += Time.deltaTime;
                DoorForMap01.localScale = Vector3.Lerp(start, end, delta);
                yield return null;
            }
        }
        IEnumerator DoorScaleOpen(Vector3 start, Vector3 end)
        {
            float delta = 0f;
            // Example: Speed 10 and 0.02 s frames add 0.2 to t per frame, so y goes 0.8, 0.6 and
            // so on down to 0 in five frames.
            while (DoorForMap01.localScale.y > 0f)
            {
                delta += Time.deltaTime * Speed;
                DoorForMap01.localScale = Vector3.Lerp(start, end, delta);
                yield return null;
            }
        }


        //Map06 for close
        IEnumerator Door06Close()
        {
            // The closed fence image appears as soon as the slide starts.
            DoorFenceCloseState.gameObject.SetActive(true);
            float delta = 0f;
            
            // FaceRightMap06 tells which side the open position lies on. True means open is right
            // of closed, so closing moves left.
            if (FaceRightMap06)
            {
                while (DoorForMap06.position.x > Door06ClosePos.x)
                {
                    delta += Time.deltaTime * Speed;
                    // Lerps from OpenPosition's current position to the close position cached in
                    // DoStart, whereas the open slide reads ClosePosition live.
                    DoorForMap06.position = Vector3.Lerp(OpenPosition.position, Door06ClosePos, delta);
                    yield return null;
                }
            }
            else
            {
                while (DoorForMap06.position.x < Door06ClosePos.x)
                {
                    delta += Time.deltaTime * Speed;
                    DoorForMap06.position = Vector3.Lerp(OpenPosition.position, Door06ClosePos, delta);
                    yield return null;
                }
            }

            // The collider and the Default layer are restored only after the slide finishes.
            polyCollider2DOnMap06.enabled = true;
            SetFenceLayer2D("Default");
        }

        IEnumerator Door06Open()
        {

            SetFenceLayer2D("Mask");
            DoorFenceCloseState.gameObject.SetActive(false);
            float delta = 0f;
            if (FaceRightMap06)
            {
                while (DoorForMap06.position.x < OpenPosition.position.x)
                {
                    delta += Time.deltaTime * Speed;
                    DoorForMap06.position = Vector3.Lerp(ClosePosition.position, OpenPosition.position, delta);
                    yield return null;
                }
            }
            else
            {
                while (DoorForMap06.position.x > OpenPosition.position.x)
                {
                    delta += Time.deltaTime * Speed;
                    DoorForMap06.position = Vector3.Lerp(ClosePosition.position, OpenPosition.position, delta);
                    yield return null;
                }
            }

            // The collider is turned off only after the door has fully slid open.
            polyCollider2DOnMap06.enabled = false;
        }

    }
}
