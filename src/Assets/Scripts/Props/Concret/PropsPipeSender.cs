/*
 * PipeSender prop that spawns its platform at the user's position; it adds no player effect and no
 * hit visual, so all of its behaviour is in PropsPipeSenderPlatform.
 */
using LorvaTo.Server.Shared;
using PathologicalGames;
using UnityEngine;

namespace LorvaTo.Ragerun 
{
    public class PropsPipeSender : DelayedProps 
    {
        public override PropsType Type
        {
            get { return PropsType.PipeSender; }
        }

        protected override string PrefabName 
        {
            get { return "PipeSender"; }
        }

        public override void Release() 
        {
            // Release spawns the platform directly with no target and skips base.Release.
            SourcePlayer.ReleasePropsAt(PropsType.PipeSender, SourcePlayer.transform.position, this, null);
        }

        public override void ApplyEffect(PlayerController target) 
        {
        }

        public override void HitAnimation(PlayerController target, float effectiveTime) 
        {
        }
    }
}
