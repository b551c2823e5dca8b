/*
 * A conveyor that pushes characters backward. DoStart negates the BackwardConveyor value stored
 * under EffectiveTime into EffectiveSpeed and runs the visual layers backward at its magnitude.
 * DoAction adds that x velocity to each character at most once per frame, and Update clears the
 * guard set.
 */
using System.Collections.Generic;
using DG.Tweening;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PropsBackwardConveyorPlatform : Platform2D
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

            // For example, a setting of 3 gives EffectiveSpeed -3 for characters and layer Speed 3
            // with isForward false.
            EffectiveSpeed = -PropsSetting.Instance.GetPassivePropsProperty(PropsType.BackwardConveyor, PropsSetting.PropsProperty.EffectiveTime);
            if (conveyorLayers.Length > 0)
            {
                for (int i = 0; i < conveyorLayers.Length; i++)
                {
                    conveyorLayers[i].Speed = -EffectiveSpeed;
                    conveyorLayers[i].isForward = false;
                }
            }

        }
        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            // Caches only the first character's controller; later characters don't replace it.
            if (!player)
            {
                player = character.GetComponent<PlayerController>();
            }
            // HashSet.Add returns false for a character already pushed this frame, so repeated
            // contacts add the speed only once.
            if (charactersAppliedInThisFrame.Add(character))
            {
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
