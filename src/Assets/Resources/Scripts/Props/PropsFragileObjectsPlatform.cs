/*
 * Breakable platform. On the first character contact it latches isAction off and passes that
 * character's PlayerController, if it has one, to Props.ApplyEffect. When FragileObjectBreak runs,
 * it removes the colliders and destroys the FragileObject visual. It then starts DelayDoAction,
 * which plays a sound for the local player and either a Spine or a tk2d break animation. After
 * 0.251 seconds DelayDoAction destroys the whole GameObject. targetplayer is the state the two
 * phases share: it is set on contact and read when the break plays.
 */
namespace LorvaTo.Ragerun
{
    using System.Collections;

    using UnityEngine;

    public class PropsFragileObjectsPlatform : PassivePropsPlatform
    {
        public GameObject FragileObject;
        public tk2dSpriteAnimator tkanim;

        public bool useSpineAnimation;
        public SkeletonAnimation spineEffectAnim;
        public string spineAnimName;

        PlayerController targetplayer;

        private BoxCollider2D bc2d;
        private CircleCollider2D cc2d;
        private PolygonCollider2D pc2d;

        /// <summary>
        /// Cleared on the first contact and never set back here, so later contacts never reach
        /// ApplyEffect.
        /// </summary>
        private bool isAction = true;

        protected override void DoStart()
        {
            // Caches whichever of the three collider types are present; a missing one stays null
            // and DestoryCollider2D skips it.
            cc2d = GetComponent<CircleCollider2D>();
            pc2d = GetComponent<PolygonCollider2D>();
            bc2d = GetComponent<BoxCollider2D>();
        }

        public override void DoAction(RaycastCollider2D collider, RaycastCharacterController2D character)
        {
            if (isAction)
            {
                isAction = false;
                // The latch is already closed at this point, so a character without a
                // PlayerController uses up the one trigger without an effect.
                targetplayer = character.gameObject.GetComponent<PlayerController>();
                if (targetplayer != null)
                {
                    Props.ApplyEffect(targetplayer);
                }
            }
        }

        private string audioTypeAndName;

        public void FragileObjectBreak()
        {
            // Removing the colliders first stops the object from being touched again during the
            // animation delay.
            DestoryCollider2D();

            if (FragileObject != null)
            {
                Destroy(FragileObject.gameObject);

            }

            // Unity cannot start a coroutine on an inactive object, so in that case neither the
            // sound, the animation nor the final Destroy happens.
            if (gameObject.activeSelf)
            {
                StartCoroutine(this.DelayDoAction());
            }
        }

        IEnumerator DelayDoAction()
        {

            if (targetplayer != null && targetplayer.IsControlledLocally)
            {
                targetplayer.Audio.PlayMapItemSound(targetplayer.transform.position, "abs_fragileobject");
            }

            if (useSpineAnimation)
            {
                spineEffectAnim.state.SetAnimation(0, spineAnimName, false);
            }
            else {
                // The tk2d renderer is enabled here before Play, so the break animation becomes
                // visible.
                tkanim.GetComponent<MeshRenderer>().enabled = true;
                tkanim.Play();
            }


            yield return new WaitForSeconds(0.251f);
            Destroy(gameObject);
        }

        private void DestoryCollider2D()
        {
            if (bc2d != null)
            {
                Destroy(bc2d);
            }
            if (cc2d != null)
            {
                Destroy(cc2d);
            }

            if (pc2d != null)
            {
                Destroy(pc2d);
            }
        }
    }
}
