/*
 * Door platform that reacts to the first locally controlled contact by clearing isOpen and
 * applying its prop effect. The door prop's HitAnimation calls CollsionDoorWork. That starts a
 * coroutine which swings the door from identity to -90 degrees on z while pinning the player to
 * StandPoint.
 */
using UnityEngine;
using LorvaTo.Server.Shared;
using System.Collections;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// 被动道具平台
    /// </summary>
    public class ObstacleCollisionDoorPlatform : PassivePropsPlatform
    {
        public Transform StandPoint;

        public float RotationSpeed = 1.0f;

        bool isOpen = true;

        Quaternion EndRoation = Quaternion.Euler(new Vector3(0, 0, -90));

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            PlayerController player = character.gameObject.GetComponent<PlayerController>();

            // isOpen is never set back to true, so the door reacts once per instance.
            if (player.IsControlledLocally && isOpen)
            {
                isOpen = false;
                
                Props.ApplyEffect(player);
            }
        }

        public void CollsionDoorWork(PlayerController theTargetPlayer)
        {
            CollisionDoorDoAction(theTargetPlayer.transform);
        }

        void CollisionDoorDoAction(Transform player)
        {
            StartCoroutine(RotationDoor(player));
        }

        IEnumerator RotationDoor(Transform player)
        {
            float delta = 0;

            // delta adds each frame's time, so the swing lasts about one second, roughly 60 frames
            // at 60 fps. Quaternion.Lerp clamps t, so a last step past 1 still lands on -90
            // degrees.
            while (delta < 1)
            {
                delta += Time.deltaTime;

                transform.rotation = Quaternion.Lerp(Quaternion.identity, EndRoation, delta);
                // The player is held at StandPoint every frame while the door turns.
                player.transform.position = StandPoint.position;
                yield return null;
            }

            Debug.LogError("-90.0.");
            player.transform.position = player.transform.position;
        }
    }
}
