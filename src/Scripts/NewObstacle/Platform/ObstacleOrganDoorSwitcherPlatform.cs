/*
 * Rotates a switch lever about the z axis between 60 degrees (closed) and -60 degrees (open), and
 * starts it open when the linked door starts open. The switcher prop calls OpenSwitcherDoor and
 * CloseDoorSwitcher, while DoAction does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvaTo.Ragerun;


namespace LorvaTo.Ragerun
{
    public class ObstacleOrganDoorSwitcherPlatform : PassivePropsPlatform
    {
        [Tooltip("door panel")]
        public ObstacleOrganDoorPlatform oodp;
        public Transform Switcher;

        public GameObject wowPoint;

        public float Speed = 10f;

        float doorCloseAngle = 60f;
        float doorOpenAngle = -60f;

        protected override void DoStart()
        {
            if (oodp != null)
            {
                if (oodp.Open)
                    OpenSwitcherDoor();
            }
        }


        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
        }

        public void CloseDoorSwitcher()
        {
            StartCoroutine(DoorSwitcherClose(doorOpenAngle,doorCloseAngle));
        }

        public void OpenSwitcherDoor()
        {
            StartCoroutine(DoorSwitcherOpen(doorCloseAngle,doorOpenAngle));
        }

        IEnumerator DoorSwitcherOpen(float startAngle,float endAngle)
        {
            float delta = 0f;
            float deltaAngle = 0f;
            // deltaAngle starts at 0, which is above -60, so the loop runs at least once. With
            // Speed 10 the lerp from 60 to -60 finishes in about 0.1 s, and the last frame lands
            // exactly on -60.
            while (deltaAngle > endAngle)
            {
               delta += Time.deltaTime * Speed;
                deltaAngle = Mathf.Lerp(startAngle,endAngle,delta);

                Switcher.localRotation = Quaternion.AngleAxis(deltaAngle,Vector3.forward);
                yield return null;
            }
        }

        IEnumerator DoorSwitcherClose(float startAngle, float endAngle)
        {
            float delta = 0f;
            float deltaAngle = 0f;
            // Closing advances t by elapsed time alone, so the lever swings back over about one
            // second.
            while (deltaAngle < endAngle)
            {
                delta += Time.deltaTime;
                deltaAngle = Mathf.Lerp(startAngle, endAngle, delta);

                Switcher.localRotation = Quaternion.AngleAxis(deltaAngle, Vector3.forward);
                yield return null;
            }
            
        }

    }
}
