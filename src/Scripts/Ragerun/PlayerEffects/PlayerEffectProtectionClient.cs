/*
 * Client-side protection effect. Apply plays the refine sound, shows the text for the local player
 * and a speed emoji lasting at least one second, then spawns one visual. With a one-time
 * protection charge it spawns the first-stage skill visual for FinalEffectiveTime and returns
 * early, leaving IsUsed as it was; otherwise a player with buff 3 gets the buff visual and IsUsed
 * is set. Reset returns the buff visual. When a charge and the skill visual exist, Reset also
 * spends one charge, returns that visual and spawns the break visual for breaktime seconds.
 */
using UnityEngine;
using LorvaTo.Server.Shared.Effects;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectProtectionClient : PlayerEffectProtection, IPlayerPropsEffect
    {
        public PlayerEffectProtectionClient (float effectiveTime) : base(effectiveTime)
        {
        }

        public IProps SourceProps
        {
            get;
            private set;
        }

        private Transform buff01effect;
        private Transform Skill10Effect;
        /// <summary>
        /// Lifetime in seconds of the break visual that Reset spawns.
        /// </summary>
        private float breaktime = 0.2f;

        public void Apply(PlayerController player)
        {
            if(player.IsMine)
            {
                PropsTextManager.Instance.ShowPropsAnimText(PropsTextManager.TextType.Refine_Txt);
            }

            player.Audio.Refine_Release();
            // Example: a FinalEffectiveTime of 0.4 shows the emoji for 1 second, while 3.5 shows
            // it for 3.5.
            if(FinalEffectiveTime > 1f) {
                player.Emoji.SpeedEffect(FinalEffectiveTime);
            }else
            {
                player.Emoji.SpeedEffect(1);
            }
            
            if(player.HasBuffOneTimeProtectionCount > 0)
            {
                Skill10Effect = ResourceLoader.LoadSpecialSkill("SpecialSkill10_01");
                Skill10Effect.GetComponent<DeadTimeOnFinal>().Dead(FinalEffectiveTime);
                Skill10Effect.parent = player.transform;
                Skill10Effect.localPosition = Vector3.zero;
                // Returning here skips both the buff visual and setting IsUsed.
                return ;
            }

            if(player.PlayerData.Buff == 3)
            {
                buff01effect = ResourceLoader.LoadSpecialSkill("PlayerbuffEffect_3");
                if(buff01effect != null)
                {
                   buff01effect.GetComponent<DeadTimeOnFinal>().Dead(FinalEffectiveTime);
                   buff01effect.parent = player.transform;
                   buff01effect.transform.localRotation = Quaternion.identity;
                   buff01effect.localPosition = Vector3.zero;
                }
            }

            IsUsed = true;
        }

        public void Reset(PlayerController player)
        {
            if(buff01effect != null && ResourceLoader.IsSpawned(buff01effect))
            {
                ResourceLoader.ResetPropsEffect(buff01effect);
            }

            if(player.HasBuffOneTimeProtectionCount > 0 && Skill10Effect != null)
            {
                player.HasBuffOneTimeProtectionCount --;
                if(ResourceLoader.IsSpawned(Skill10Effect))
                {
                    ResourceLoader.ResetPropsEffect(Skill10Effect);
                }

                Skill10Effect = null;

                Skill10Effect = ResourceLoader.LoadSpecialSkill("SpecialSkill10_02");
                Skill10Effect.GetComponent<DeadTimeOnFinal>().Dead(breaktime);
                Skill10Effect.parent = player.transform;
                Skill10Effect.localPosition = Vector3.zero;
            }
        }

        public void SetSourceProps(IProps source)
        {
            SourceProps = source;
        }
    }
}
