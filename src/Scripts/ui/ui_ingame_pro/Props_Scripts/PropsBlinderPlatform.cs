/*
 * Animates the blinder overlay sprite over the blind's lifetime. On spawn the scale jumps to 20×20
 * and shrinks toward 5×5. After the configured effect time minus 2 seconds it grows back to 20×20.
 * Both coroutines start together, and the second one simply waits before it acts. The blend factor
 * accumulates each frame, so each transition finishes within a few frames at the default Speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Server.Shared;

namespace LorvaTo.Ragerun
{
    public class PropsBlinderPlatform : PropsPlatform
    {
        public tk2dSprite tkSprite;

        private Vector3 initScale;
        private Vector3 endScale;

        private float effectTime;

        public float Speed = 10f;

        public override void OnSpawned(List<PlayerController> players)
        {
            effectTime = PropsSetting.Instance.GetPropsProperty(PropsType.Blinder, PropsSetting.PropsProperty.EffectiveTime);

            initScale = new Vector3(20, 20, 1);
            endScale = new Vector3(5, 5, 1);

            tkSprite.scale = initScale;
            StartCoroutine(BlinderFadeIn(endScale));
            // Starting the fade-out two seconds early gives the growth time to finish before the
            // blind ends.
            StartCoroutine(BlinderFadeOut(initScale, effectTime - 2));
        }

        private IEnumerator BlinderFadeIn(Vector3 end)
        {
            float delta = 0;

            while (tkSprite.scale.magnitude > end.magnitude)
            {
                // With Speed 10 at 60 fps, delta is about 0.17 after one frame and 1 after about
                // six frames. From 20 the first frame gives about 17.5. Once delta reaches 1, Lerp
                // returns end exactly and the loop exits.
                delta += Time.deltaTime * Speed;
                tkSprite.scale = Vector3.Lerp(tkSprite.scale, end, delta);
                yield return null;
            }

            // Snaps to the exact end value after the loop.
            tkSprite.scale = end;
        }

        private IEnumerator BlinderFadeOut(Vector3 end, float time)
        {
            yield return new WaitForSeconds(time);

            float delta = 0;

            // The magnitude test mirrors the fade-in: the loop runs until the scale is no longer
            // smaller than the target.
            while (tkSprite.scale.magnitude < end.magnitude)
            {
                delta += Time.deltaTime * Speed;
                tkSprite.scale = Vector3.Lerp(tkSprite.scale, end, delta);
                yield return null;
            }

            tkSprite.scale = end;
        }
    }
}
