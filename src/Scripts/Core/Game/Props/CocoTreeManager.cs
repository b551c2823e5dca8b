/*
 * Coconut tree passive platform. When CocoShaker reports a finished shake, it plays the platform
 * audio and spawns a clone of the Coco prototype at the prototype's position. The clone is
 * destroyed DestroyTime seconds later.
 */
namespace LorvaTo.Ragerun
{
    using UnityEngine;
    using LorvaTo.Server.Shared;

    public class CocoTreeManager : PassivePropsPlatform
    {
        /// <summary>
        /// 椰子原型
        /// </summary>
        public GameObject Coco;

        GameObject _coco;

        public ClockShakeEffect CocoShaker;

        AudioSource audioSource;

        /// <summary>
        /// 椰子生成频率
        /// </summary>
        [Tooltip("椰子生成频率")]
        public float HZ = 10;

        /// <summary>
        /// 椰子销毁时间
        /// </summary>
        [Tooltip("椰子销毁时间")]
        public float DestroyTime = 5;

        protected override void DoStart()
        {
            audioSource = GetComponent<AudioSource>();
            CocoShaker.OnObjectShakeFinishEvent += CocoShaker_OnObjectShakeFinishEvent;
        }

        void CocoShaker_OnObjectShakeFinishEvent()
        {
            PlayPlatformAudio(audioSource);
            CocoFall();
        }

        /// <summary>
        /// Unhooks the shake handler and unregisters this platform from PassivePropsManager.
        /// </summary>
        void OnDestroy()
        {
            CocoShaker.OnObjectShakeFinishEvent -= CocoShaker_OnObjectShakeFinishEvent;
            PassivePropsManager.UnregisterPassivePropsPlatform(this);
        }

        void CocoFall()
        {
            // Only the latest clone is kept in _coco; earlier ones still expire on their own
            // timers.
            _coco = Instantiate(Coco) as GameObject;

            _coco.transform.position = Coco.transform.position;

            // The clone copies the prototype's active state, so it is switched on explicitly.
            _coco.SetActive(true);

            Destroy(_coco, DestroyTime);
        }
    }
}
