/*
 * NimaMace prop that the user casts on itself to fill the special-skill charge at once, with a
 * short visual and no timed effect.
 */
using System.Collections.Generic;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun 
{
    public class PropsNimaMace : InstantProps 
    {
        public override PropsType Type 
        {
            get { return PropsType.NimaMace; }
        }

        public override void Release() 
        {
            SourcePlayer.Audio.NiMaMace_Release();
            base.Release();
        }

        public override void SelectTargets(IList<PlayerController> allPlayers) 
        {
            SelectMyself(allPlayers);
        }

        public override void ApplyEffect(PlayerController target) 
        {
            // PowerFull runs first, and the visual that follows is removed after 0.66 seconds.
            target.PlayerSpecialSkillCDEffect.PowerFull();
            var gameObj = ResourceLoader.LoadPropsEffect(PropsType.NimaMace.ToString(), target, null);
            gameObj.parent = target.transform;
            gameObj.localPosition = Vector3.zero;
            gameObj.GetComponent<DeadTimeOnFinal>().Dead(0.66f);
        }

        /// <summary>
        /// There is no hit visual, because ApplyEffect already spawns one.
        /// </summary>
        public override void HitAnimation(PlayerController target, float effectiveTime) 
        {

        }
    }
}
