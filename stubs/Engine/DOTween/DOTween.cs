// Stand-in for DOTween: tweens that move a transform over the frames (DOMove), with OnComplete, Play, Pause and
// Kill, and DOTweenAnimation (a tween set up in the inspector, played by DOPlay). A hidden runner object, kept
// across scenes, advances the tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, OutBack }
	public enum LoopType { Restart, Yoyo, Incremental }

	public class Tween
	{
		internal Action<float> apply;
		internal float duration, elapsed, delay;
		internal bool playing = true, killed, completed;
		internal int loops = 1, doneLoops;
		internal LoopType loopType;
		internal TweenCallback onComplete;
		public object target { get; internal set; }
		public bool IsPlaying() { return playing && !killed && !completed; }
		public bool IsComplete() { return completed; }
		public bool IsActive() { return !killed; }
		public float Duration() { return duration; }
		public float Elapsed() { return elapsed; }
		public void Play() { if (!killed) playing = true; }
		public void Pause() { playing = false; }
		public void Restart() { elapsed = 0f; doneLoops = 0; completed = false; playing = true; apply(0f); }
		public void Kill() { Kill(false); }
		public void Kill(bool complete) { if (complete && !completed) Finish(); killed = true; }
		public void Complete() { Finish(); }
		internal void Finish()
		{
			apply(1f);
			completed = true;
			if (onComplete != null) onComplete();
		}
		/// <summary>One frame of the tween.</summary>
		internal void Step(float dt)
		{
			if (!playing || killed || completed) return;
			if (delay > 0f) { delay -= dt; return; }
			elapsed += dt;
			if (duration <= 0f || elapsed >= duration)
			{
				doneLoops++;
				if (loops < 0 || doneLoops < loops)
				{
					// Incremental loops are handled like Restart in this stub, whereas DOTween
					// adds the change again on each loop.
					apply(loopType == LoopType.Yoyo && doneLoops % 2 == 1 ? 0f : 1f);
					elapsed = 0f;
					return;
				}
				Finish();
				return;
			}
			float t = elapsed / duration;
			apply(loopType == LoopType.Yoyo && doneLoops % 2 == 1 ? 1f - t : t);
		}
	}
	public class Tweener : Tween { }
	public class Sequence : Tween { }

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenRunner runner;
		internal static T Add<T>(T t) where T : Tween
		{
			if (runner == null)
			{
				var go = new GameObject("(tweens)");
				go.hideFlags = HideFlags.HideAndDontSave;
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenRunner>();
				tweens.Clear();
			}
			tweens.Add(t);
			return t;
		}
		internal static void StepAll(float dt)
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.target is UnityEngine.Object o && o == null) t.killed = true;
				t.Step(dt);
				if (t.killed || t.completed) tweens.Remove(t);
			}
		}
		public static int Kill(object target) { return Kill(target, false); }
		public static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (var t in tweens.ToArray()) if (Equals(t.target, target)) { t.Kill(complete); n++; }
			return n;
		}
		public static void KillAll() { foreach (var t in tweens.ToArray()) t.Kill(); tweens.Clear(); }
		public static int TotalPlayingTweens() { int n = 0; foreach (var t in tweens) if (t.IsPlaying()) n++; return n; }
		public static Sequence Sequence() { return Add(new Sequence { apply = _ => { } }); }
	}

	/// <summary>Advances the tweens once per frame.</summary>
	public sealed class DOTweenRunner : MonoBehaviour
	{
		void Update() { DOTween.StepAll(Time.deltaTime); }
	}

	public static class ShortcutExtensions
	{
		static Tweener Vector(Transform t, Func<Vector3> from, Vector3 to, float duration, Action<Vector3> set)
		{
			Vector3 start = Vector3.zero; bool started = false;
			var tw = new Tweener { duration = duration, target = t };
			tw.apply = k => { if (!started) { start = from(); started = true; } set(Vector3.LerpUnclamped(start, to, k)); };
			return DOTween.Add(tw);
		}
		public static Tweener DOMove(this Transform t, Vector3 to, float duration) { return DOMove(t, to, duration, false); }
		/// <summary>
		/// The snapping argument is ignored here; in DOTween it rounds the tweened values to whole
		/// numbers.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 to, float duration, bool snapping) { return Vector(t, () => t.position, to, duration, v => t.position = v); }
		/// <summary>
		/// This stub fixes y and z at their values when DOMoveX is called and tweens all three
		/// axes, so later changes to y or z are overwritten. DOTween tweens only x.
		/// </summary>
		public static Tweener DOMoveX(this Transform t, float to, float duration) { return Vector(t, () => t.position, new Vector3(to, t.position.y, t.position.z), duration, v => t.position = v); }
		public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration) { return Vector(t, () => t.localPosition, to, duration, v => t.localPosition = v); }
		public static Tweener DOScale(this Transform t, Vector3 to, float duration) { return Vector(t, () => t.localScale, to, duration, v => t.localScale = v); }
		public static Tweener DOScale(this Transform t, float to, float duration) { return DOScale(t, Vector3.one * to, duration); }
		public static Tweener DORotate(this Transform t, Vector3 to, float duration) { return Vector(t, () => t.eulerAngles, to, duration, v => t.eulerAngles = v); }
		public static int DOKill(this Component c) { return DOTween.Kill(c.transform); }
		public static int DOKill(this Component c, bool complete) { return DOTween.Kill(c.transform, complete); }
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType type) where T : Tween { t.loops = loops; t.loopType = type; return t; }
		/// <summary>
		/// Ease is ignored, so every tween in this stub moves linearly, while DOTween eases with
		/// OutQuad by default.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
		/// <summary>
		/// autoKill is ignored: StepAll always removes a finished tween. In DOTween, a tween with
		/// autoKill off stays alive after it completes so it can be played again.
		/// </summary>
		public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { return t; }
	}

	public enum DOTweenAnimationType { None, Move, LocalMove, Scale }

	/// <summary>A tween set up on the object (in the inspector): it plays when DOPlay is called or, with autoPlay, on Start.</summary>
	public class DOTweenAnimation : MonoBehaviour
	{
		public DOTweenAnimationType animationType = DOTweenAnimationType.LocalMove;
		public Vector3 endValueV3;
		public float duration = 1f;
		public float delay;
		public int loops = 1;
		public LoopType loopType;
		public bool autoPlay;
		public bool autoKill = true;
		public bool isRelative;
		public Tween tween;

		void Start() { if (autoPlay) DOPlay(); }

		void Create()
		{
			var target = isRelative ? (animationType == DOTweenAnimationType.Move ? transform.position : animationType == DOTweenAnimationType.Scale ? transform.localScale : transform.localPosition) + endValueV3 : endValueV3;
			switch (animationType)
			{
				case DOTweenAnimationType.Move: tween = transform.DOMove(target, duration); break;
				case DOTweenAnimationType.Scale: tween = transform.DOScale(target, duration); break;
				default: tween = transform.DOLocalMove(target, duration); break;
			}
			tween.SetDelay(delay).SetLoops(loops, loopType);
		}
		public void DOPlay()
		{
			if (tween == null || tween.killed || tween.completed) Create();
			else tween.Play();
		}
		public void DOPause() { if (tween != null) tween.Pause(); }
		public void DORestart() { if (tween == null || tween.killed) Create(); else tween.Restart(); }
		public void DOComplete() { if (tween != null) tween.Complete(); }
		public void DOKill() { if (tween != null) tween.Kill(); tween = null; }
	}
}
