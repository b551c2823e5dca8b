/*
 * Spawned PipeSender platform that keeps its effect object hidden for DelayTime seconds. After
 * that it shows the object and schedules its end after the PipeSender EffectiveTime, which is read
 * in DoStart.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using LorvaTo.Server.Shared;
using UnityEngine;

namespace LorvaTo.Ragerun
{
	public class PropsPipeSenderPlatform : PropsPlatform
    {
		public float FinalEffectiveTime;
		public float DelayTime = 3.0f;
		public GameObject EffectObj;

		protected override void DoStart()
		{
            FinalEffectiveTime = PropsSetting.Instance.GetPropsProperty(PropsType.PipeSender, PropsSetting.PropsProperty.EffectiveTime);
        }

        public override void OnSpawned(List<PlayerController> players)
        {
			// The object is hidden first so a pooled instance starts with the effect off; with the
			// default 3 s delay it appears at t=3, and only then is the lifetime timer set.
			EffectObj.SetActive(false);
			StartCoroutine(DelayDoAction(DelayTime));
        }

		private IEnumerator DelayDoAction(float delayTime)
		{
			yield return new WaitForSeconds(delayTime);
			InitFogEffect();
		}

        private void InitFogEffect()
        {
			EffectObj.SetActive(true);
			GetComponent<DeadTimeOnFinal>().Dead(FinalEffectiveTime);
		}
	}
}
