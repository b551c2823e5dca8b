/*
 * Base for spawned prop objects that sit on the map as non-moving 2D platforms and apply their
 * prop's effect to characters that touch them. The Props property builds the prop lazily from
 * PropsType through PropsFactory and hands it SourcePlayer, so SourcePlayer must be set before the
 * first read unless SetProps supplied an instance. Subclasses override DoAction, DoLaunch and the
 * spawn hooks.
 */
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun 
{
    public class PropsPlatform : Platform2D 
    {
        public bool TriggerEffect = true;

        public PropsType PropsType;

        public PlayerController SourcePlayer;

        public PlayerController TargetPlayer;

        public bool AttachToPlayer = false;

        private IProps props;

        public IProps Props 
        {
            get 
            {
                // The prop is built once, on the first read; SetProps avoids this by supplying an
                // instance.
                if (props == null) 
                {
                    BuildProps();
                }
                return props;
            }
        }

        public void SetProps(IProps props) 
        {
            PropsType = props.Type;
            this.props = props;
        }

        public void Launch(PlayerController target) 
        {
            TargetPlayer = target;
            DoLaunch();
        }

        public virtual void DoLaunch() 
        {
            return;
        }

        protected bool IsMyGroup(PlayerController player) 
        {
            // Both platforms' players and their Player objects must be set.
            return player.Player.Group == SourcePlayer.Player.Group;
        }

        protected override void Move() 
        {
            // Overridden to do nothing, so the platform stays where it was spawned.
            return;
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character) 
        {
            PlayerController player = character.gameObject.GetComponent<PlayerController>();
            // The base version applies the effect to any touching character, with no group or
            // repeat check.
            Props.ApplyEffect(player);
        }

        private void BuildProps() 
        {
            props = PropsFactory.Instance.BuildProps(PropsType);
            (props as PropsBase).SetSourcePlayer(SourcePlayer);
        }
    }
}
