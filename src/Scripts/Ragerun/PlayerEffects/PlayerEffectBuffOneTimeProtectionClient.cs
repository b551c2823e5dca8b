/*
 * Shows the visuals of a one-time protection buff on a player. Apply spawns the SpecialSkill10_01
 * shield while the player has protection charges and RegisterPropsBlockEvent is set. Otherwise it
 * spawns PlayerbuffEffect_3 when the player's buff id is 3. Reset despawns whichever effect is
 * still spawned. On the shield path it also uses up one charge and plays SpecialSkill10_02 as a
 * short break effect.
 */
using UnityEngine;
using LorvaTo.Server.Shared;
using LorvaTo.Server.Shared.Effects;

namespace LorvaTo.Ragerun
{
    public class PlayerEffectBuffOneTimeProtectionClient : PlayerEffectBuffOneTimeProtection, IPlayerPropsEffect
    {

        Transform buff01effect;
        Transform Skill10Effect;
        /// <summary>
        /// Lifetime in seconds given to the SpecialSkill10_02 break effect spawned in Reset.
        /// </summary>
        float breaktime = 0.2f;

  

        public PlayerEffectBuffOneTimeProtectionClient(
								PlayerEffectType targetEffectType,
                                BufferEffectTrigger triggerType,
                                bool wholeGameEffect,
                                float effectiveTime,
                                float otherEffectTimeIncreasementPercentage,
                                float otherEffectTimeIncreasementSeconds)
			: base(  targetEffectType,  triggerType,  wholeGameEffect,  effectiveTime,  otherEffectTimeIncreasementPercentage,  otherEffectTimeIncreasementSeconds)
		{

		}

        public IProps SourceProps
        {
            get;
            private set;
        }

        public void SetSourceProps(IProps source)
        {
            SourceProps = source;
        }

		public void Apply(PlayerController player)
		{
            // Each spawned effect gets its lifetime from DeadTimeOnFinal.Dead and is parented to
            // the player at local origin so it moves with the player.
            if (player.RegisterPropsBlockEvent && player.HasBuffOneTimeProtectionCount > 0)
            {
                Skill10Effect = ResourceLoader.LoadSpecialSkill("SpecialSkill10_01");
                Skill10Effect.GetComponent<DeadTimeOnFinal>().Dead(FinalEffectiveTime);
                Skill10Effect.parent = player.transform;
                Skill10Effect.localPosition = Vector3.zero;
            }
            else if (player.PlayerData.Buff == 3)
			{	
				buff01effect= ResourceLoader.LoadSpecialSkill("PlayerbuffEffect_3");
                if (buff01effect != null)
                {
                    buff01effect.GetComponent<DeadTimeOnFinal>().Dead(FinalEffectiveTime);
                    buff01effect.parent = player.transform;
                    buff01effect.transform.localRotation = Quaternion.identity;
                    buff01effect.localPosition = Vector3.zero;
                }
			}



        }
        public void Reset(PlayerController player)
		{
            if (buff01effect != null)
            {
                if(ResourceLoader.IsSpawned(buff01effect))
                    ResourceLoader.ResetPropsEffect(buff01effect);
            }

            if (player.RegisterPropsBlockEvent && player.HasBuffOneTimeProtectionCount > 0 && Skill10Effect != null)
            {
                // The count is checked above zero first, so a count of 2 becomes 1 and a count of
                // 0 skips this block and never goes negative here.
                player.HasBuffOneTimeProtectionCount -= 1;
                
                if (ResourceLoader.IsSpawned(Skill10Effect))
                {
                    ResourceLoader.ResetPropsEffect(Skill10Effect);
                }
                Skill10Effect = null;

                // The shield is swapped for the break effect, which gets breaktime (0.2 s) as its
                // lifetime.
                Skill10Effect = ResourceLoader.LoadSpecialSkill("SpecialSkill10_02");
                Skill10Effect.GetComponent<DeadTimeOnFinal>().Dead(breaktime);
                Skill10Effect.parent = player.transform;
                Skill10Effect.localPosition = Vector3.zero;
            }   
                   
		}
	}
}
