/*
 * Platform2D with an empty DoAction, so contacts trigger nothing.
 */
using UnityEngine;


namespace LorvaTo.Ragerun
{
    public class PropsUnilateralStepPlatform : Platform2D
    {
        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
        }
    }
}
