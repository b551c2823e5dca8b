/*
 * A spinning 2D platform. On start it picks a horizontal direction from Right, begins a two-second
 * guard and runs a short flying coroutine. Move adds torque each time it is called. Once the guard
 * ends, a touch from the locally controlled player runs the stop path and records that player in
 * playerList. The guard flag selfProtected is the only state that DoStart's coroutine and DoAction
 * share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace LorvaTo.Ragerun
{
    public class DoubleFlyWheelPlatform : Platform2D
    {
        public bool Right = true;
        public float spd = 100;

        private Vector3 direction;
        private float startTime;
        private bool selfProtected = true;
        private bool speedApplied;
        private List<PlayerController> playerList = new List<PlayerController>();

        protected override void DoStart()
        {
            // Right sets the sign of the x component: +5 when true, -5 when false. The
            // two-argument Vector3 constructor leaves z at 0.
            if (Right == true)
            {
                this.direction = new Vector3(5f, 0);
            }
            else
            {
                this.direction = new Vector3(-5f, 0);
            }

            // Every contact is ignored until this coroutine clears selfProtected, 2 seconds of
            // scaled game time later.
            this.StartCoroutine(DisableSelfProtection());

            flyForwords();
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            PlayerController player = character.gameObject.GetComponent<PlayerController>();
            // Only the player this client controls reacts to the platform. Remote players and
            // characters without a PlayerController fall through and nothing happens.
            if (player != null && player.IsControlledLocally)
            {
                if (selfProtected)
                    return;
                flyBack();

                {
                    // store it in the list
                    bool sameHandle = object.ReferenceEquals(this.playerList, player);
                    // The Contains check means a player who touches the platform many times is
                    // added only once.
                    bool containsHandle = this.playerList.Contains(player);
                    if (!sameHandle && !containsHandle)
                        this.playerList.Add(player);
                }
            }
        }

        private void flyForwords()
        {
            this.StartCoroutine(flying());
        }

        private void flyBack()
        {
            stopFlying();
        }

        private void stopFlying()
        {
            this.StopCoroutine("flying");
        }

        System.Collections.IEnumerator DisableSelfProtection()
        {
            yield return new WaitForSeconds(2f);
            this.selfProtected = false;
        }

        IEnumerator flying()
        {
            yield return null;
            yield return null;
        }

        protected override void Move()
        {
            // Each call adds another torque of 100 to the attached 2D rigidbody.
            rigidbody2D.AddTorque(100);

        }

        void FixedUpdate()
        {
            if (!this.speedApplied)
            {

            }
        }

      
    }
}
