/*
 * A 2D platform that carries one passive prop of the configured PropsType. The prop is built on
 * first access to Props through PropsFactory. In Awake the platform registers itself with
 * PassivePropsManager under PlatformId, and in OnDestroy it unregisters. The id must therefore be
 * non-negative and unique among live platforms. When a character touches the platform, the effect
 * is applied only by the player that is controlled locally.
 */
using LorvaTo.Server.Shared;

using UnityEngine;

namespace LorvaTo.Ragerun
{
    public class PassivePropsPlatform : Platform2D
    {
        public PropsType PropsType;
		public int PlatformId;
		
		private PassiveProps props;
		
		/// <summary>
		/// Built lazily, so the PropsType set in the inspector is read at first use rather than at
		/// load.
		/// </summary>
		public PassiveProps Props
		{
			get
			{
				if (null == props)
				{
					BuildProps();
				}
				
				return props;
			}
		}
		
		private void Awake()
		{
			PassivePropsManager.RegisterPassivePropsPlatform(this);
		}
        
        private void Destroy()
        {
            PassivePropsManager.UnregisterPassivePropsPlatform(this);
        }

        private void OnDestroy()
        {
            Destroy();
        }

		public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
		{
            PlayerController p = character.gameObject.GetComponent<PlayerController>();
            // Only the locally controlled player applies the effect, so each client handles its
            // own player.
            if (p.IsControlledLocally)
            {
                Props.ApplyEffect(p);
            }
		}
		
		public virtual void Hit(PlayerController target)
		{

		}
		
		private void BuildProps()
		{
			props = PropsFactory.Instance.BuildPassiveProps(PropsType, this);
		}

        public void PlayPlatformAudio(AudioSource audioSource)
        {
            if (audioSource != null)
            {
                // A null source or muted game audio both result in no sound.
                if (!GameSettings.IsAudioOn)
                    return;

                audioSource.Play();
            }
        }
    }
}
