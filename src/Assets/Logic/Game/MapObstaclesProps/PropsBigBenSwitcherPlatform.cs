/*
 * A switch platform that passes the first contact on as the switch props effect.
 */
namespace LorvaTo.Ragerun
{
    public class PropsBigBenSwitcherPlatform : PassivePropsPlatform
    {

        public PropsBigBenPlatform BigBenPlatform;
        private bool isAction = true;

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (isAction)
            {
                // The latch is spent by the first contact of any player. A remote player's contact
                // uses it up without applying the effect here.
                isAction = false;
                PlayerController targetplayer = character.gameObject.GetComponent<PlayerController>();
                if (targetplayer.IsControlledLocally)
                {
                    Props.ApplyEffect(targetplayer);
                }
            }
        }

    }
}
