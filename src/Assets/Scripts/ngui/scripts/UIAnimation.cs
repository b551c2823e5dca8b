/*
 * Adds a 0.25 second TweenScale or TweenPosition from From to To at start and replays it each time
 * the object is enabled. When animations are turned off in GameSettings, it jumps straight to To
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using LorvaTo.Ragerun;
using UnityEngine;

namespace UI{

	public class UIAnimation:MonoManager{
		
		public bool UseBuffer = true;
		public Vector3 From;
		public Vector3 To;
		public eUIAnimation AniType;

		UITweener tweener;
		
		protected override void fcStart()
		{
			base.fcStart();
			
			switch(AniType)
			{
			case eUIAnimation.Scale:
				fcSetScale();
				break;
			case eUIAnimation.Position:
				fcSetPosition();
				break;
			}
		}

		protected override void fcOnEnable()
		{
			base.fcOnEnable();
			if (GameSettings.IsAnimationOn!=true)
			{
				switch(AniType)
				{
				case eUIAnimation.Scale:
					pTransform.localScale = To;
					break;
				case eUIAnimation.Position:
					pTransform.localPosition = To;
					break;
				}
				return;
			}
			
			// tweener stays null until fcStart has created it.
			if (tweener)
			{
				tweener.ResetToBeginning();
				tweener.Play();
			}
		}
		
		/// <summary>
		/// Called by name through the tween's onFinished delegate. The nudge runs only while the
		/// object is active in the hierarchy, because the coroutine needs an active object.
		/// </summary>
		void fcPosition()
		{
			if (!pGameObject.activeInHierarchy) return;
			
			StartCoroutine(fcErrorElimination());
		}
		
		//不知道为什么{ 播放一遍tween ,会导致ePosition的的位置与设定的位置会偏差1pixel
		//我这只能先挽救一下。。。。。。
		
		IEnumerator fcErrorElimination()
		{
			// Offsets z by -1, then by +1, over two frames, then restores the saved position.
			int count = 0;
			Vector3 _v3 = pTransform.localPosition;
			while(count < 2)
			{
				count+=1;
				int i = count%2!=0?-1:1;
				pTransform.localPosition = _v3 + new Vector3(0,0,i);
				yield return new WaitForEndOfFrame();
			}
			pTransform.localPosition = _v3;
		}
		
		void fcSet(UITweener _t)
		{
			_t.ignoreTimeScale = false;
			
			if (UseBuffer)
			{
			}
			
			tweener = _t;
			tweener.enabled = GameSettings.IsAnimationOn;

			tweener.onFinished.Add(new EventDelegate(this, "fcPosition"));
		}
		
		void fcSetScale()
		{
			TweenScale _t = gameObject.AddComponent<TweenScale>();
			_t.from = From;
			_t.to = To;
			_t.duration = 0.25f;
			
			fcSet(_t);
		}
		
		void fcSetPosition()
		{
			TweenPosition _t = gameObject.AddComponent<TweenPosition>();
			_t.from = From;
			_t.to = To;
			_t.duration = 0.25f;
			
			fcSet(_t);
		}
	}
}
