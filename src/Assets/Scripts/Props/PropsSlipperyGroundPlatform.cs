/*
 * Slippery ground platform. DoStart replaces the inspector EffectiveTime with the configured
 * value. DoAction remembers the last touching character and applies the prop effect once per
 * character per spawn, for local, unshielded players only. SlowPlayer turns the distance to
 * EndPoint and the character's horizontal speed into a slide time and adds EffectiveTime. For that
 * total it disables input, shows a stun and attaches a PlayerVelocityController that runs a timer.
 */
namespace LorvaTo.Ragerun
{
    using System.Collections.Generic;

    using UnityEngine;

    public class PropsSlipperyGroundPlatform : PassivePropsPlatform
    {
        public float EffectiveTime;
        public GameObject EndPoint;

        /// <summary>
        /// Last character from DoAction; SlowPlayer hands it to the velocity controller and
        /// CalSlipperyTime reads its speed.
        /// </summary>
        RaycastCharacterController2D player;
        PlayerController targetplayer;

        private List<RaycastCharacterController2D> playerList = new List<RaycastCharacterController2D>();

        private float sliderTime;
        private float finalEffectiveTime;

        protected override void DoStart()
        {
            // Overrides whatever was set in the inspector.
            EffectiveTime = PropsSetting.Instance.GetPassivePropsProperty(LorvaTo.Server.Shared.PropsType.SlipperyGround,PropsSetting.PropsProperty.EffectiveTime);
        }

        public override void OnSpawned(System.Collections.Generic.List<PlayerController> players)
        {
            playerList.Clear();
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            // Set before the duplicate check, so every contact updates it, repeats included.
            player = character;

            if (!playerList.Contains(character))
            {
                playerList.Add(character);
                targetplayer = character.gameObject.GetComponent<PlayerController>();
                if (targetplayer.IsControlledLocally && !targetplayer.IsShielded)
                {
                    Props.ApplyEffect(targetplayer);

                }
            }
        }

        public void SlowPlayer(PlayerController thePlayer)
        {
            if (thePlayer != null)
            {
                PlayerVelocityController player;
                // The first argument is the player's transform and the second is EndPoint, so the
                // length is the player's x minus the EndPoint x.
                sliderTime = CalSlipperyTime(thePlayer.transform, EndPoint.transform);
                finalEffectiveTime = sliderTime + EffectiveTime;

                thePlayer.SetInputEnabled(false);
                
                thePlayer.Emoji.StunEffect(finalEffectiveTime);
                player = thePlayer.gameObject.AddComponent<PlayerVelocityController>();
                player.CurrentPlayer = this.player;
                player.isUpdate = true;
                player.playerController = thePlayer;
                // Started on this platform, so the timer ends if the platform's GameObject is
                // destroyed or deactivated.
                StartCoroutine(player.TimerLooperCoroutine(finalEffectiveTime));
            }
    
        }

        private float CalSlipperyTime(Transform targetPos, Transform startPos)
        {
            // 30 is used when there is no character or its x velocity is 0. Example: player at x =
            // 10, EndPoint at x = 40, velocity 15 gives |−30 / 15| = 2 s, and with EffectiveTime 3
            // the stun lasts 5 s. With no character, length stays 0 and only EffectiveTime counts.
            float speed = 30;
            float length = 0;

            if (player != null)
            {
                Vector3 _targetPos = targetPos.position;

                length = _targetPos.x - startPos.position.x;
                if (player.Velocity.x != 0f)
                {
                    speed = player.Velocity.x;
                }
            }

            return Mathf.Abs(length / speed);
        }
    }
}
