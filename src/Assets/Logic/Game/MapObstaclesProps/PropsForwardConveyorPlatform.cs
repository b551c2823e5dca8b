/*
 * A conveyor that pushes characters forward. DoStart uses the ForwardConveyor value stored under
 * EffectiveTime as EffectiveSpeed and runs the non-null visual layers forward at that speed.
 * DoAction adds the speed to each character's x velocity at most once per frame and plays the
 * conveyor sound through player when it is set. Update clears the per-frame set.
 */
using System.Collections.Generic;
using DG.Tweening;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsForwardConveyorPlatform : Platform2D
    {
        [HideInInspector]
        public float EffectiveSpeed;
        private bool AppliedVelocityInThisFrame = false;
        private readonly HashSet<RaycastCharacterController2D> charactersAppliedInThisFrame = new HashSet<RaycastCharacterController2D>();
        [SerializeField]
        public ConveyorLayer[] conveyorLayers;


        PlayerController player;



        protected override void DoStart()
        {

            // On map series "02" the polygon collider becomes a trigger, so it no longer blocks
            // characters.
            if (Global.CurrentMapSeries.Equals("02"))
            {
                var mCollider = GetComponent<PolygonCollider2D>();
                if (mCollider)
                {
                    mCollider.isTrigger = true;
                }
            }
            EffectiveSpeed = PropsSetting.Instance.GetPassivePropsProperty(PropsType.ForwardConveyor, PropsSetting.PropsProperty.EffectiveTime);
            if (conveyorLayers.Length > 0)
            {
                for (int i = 0; i < conveyorLayers.Length; i++)
                {
                    // Null layer slots are skipped, so empty array entries don't stop the setup.
                    if (conveyorLayers[i] == null)
                        continue;
                    conveyorLayers[i].Speed = EffectiveSpeed;
                    conveyorLayers[i].isForward = true;
                }
            }
        }
        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (player == null || !player.IsMine)
            {
                character.GetComponent<PlayerController>();
            }
            // HashSet.Add returns false for a character already pushed this frame, so repeated
            // contacts count once.
            if (charactersAppliedInThisFrame.Add(character))
            {
                // The sound goes through the cached player field and plays only while it holds a
                // live object.
                if (player)
                {
                    player.Audio.PlaySoundByOrder("abs_conveyor");
                }

                character.ApplyExtraVelocityX(EffectiveSpeed);
                AppliedVelocityInThisFrame = true;
            }

        }

        void Update()
        {
            AppliedVelocityInThisFrame = false;
            // Clearing once per frame lets each character be pushed again on the next frame.
            charactersAppliedInThisFrame.Clear();
        }


    }
}
