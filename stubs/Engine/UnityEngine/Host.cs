// Stand-in for the Unity player's frame loop. Not part of Unity's API: the start and the tests call it to do the
// host's part (register scene builders, run frames). It calls each MonoBehaviour's messages as Unity does:
// Awake and OnEnable when the component becomes active, Start before its first Update, then FixedUpdate, Update,
// coroutines, Invoke, LateUpdate, end-of-frame coroutines and the destroy queue; each frame begins with the callbacks
// of the BestHTTP requests that have ended.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Finds and calls Unity messages by name: any visibility, most-derived declaration first.</summary>
	public static partial class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static MethodInfo Find(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			if (cache.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(Flags).Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToArray();
				m = (withArgument ? ms.FirstOrDefault(x => x.GetParameters().Length == 1) : null)
					?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
					?? ms.FirstOrDefault(x => x.GetParameters().Length == 1);
				if (m != null) break;
			}
			cache[key] = m;
			return m;
		}

		/// <summary>Calls the message and returns what it returned (an IEnumerator method is not started).</summary>
		public static object Call(object target, string name, object arg)
		{
			var m = Find(target.GetType(), name, arg != null);
			if (m == null) return null;
			var ps = m.GetParameters();
			var args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Calls a message as Unity does: a method returning IEnumerator runs as a coroutine.</summary>
		public static bool Invoke(object target, string name, object arg = null)
		{
			var m = Find(target.GetType(), name, arg != null);
			if (m == null) return false;
			var result = Call(target, name, arg);
			if (result is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			return true;
		}
	}

	public static partial class Host
	{
		class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; public Action action; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> live = new List<Behaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Seconds of game time that one frame lasts.</summary>
		public static float FrameTime = 1f / 30f;
		public static int FrameCount { get; private set; }
		public static string LoadedScene { get; internal set; } = "";
		public static readonly List<string> SceneOrder = new List<string>();

		// ---- the host's part -----------------------------------------------------------------------------------
		/// <summary>Registers the builder that creates a scene's root objects when Application.LoadLevel loads it.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; if (!SceneOrder.Contains(name)) SceneOrder.Add(name); }
		public static bool HasScene(string name) { return scenes.ContainsKey(name); }
		/// <summary>Makes an asset (a prefab built as the editor would hold it, or data) answer Resources.Load(path).</summary>
		public static void AddResource(string path, Object asset) { assets[path] = asset; if (asset is GameObject g) { g.keepOnLoad = true; g.SetActive(g.activeSelf); } }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameTime)); }
		/// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		/// <summary>Destroys every object and clears the loop, the scenes and the assets: a fresh player.</summary>
		public static void Reset()
		{
			// OnDestroy handlers may create objects (a singleton asked for again): destroy those too.
			for (int pass = 0; pass < 10 && objects.Any(o => !o.destroyed); pass++)
				foreach (var go in objects.ToArray()) if (!go.destroyed) DestroyNow(go);
			objects.Clear(); live.Clear(); destroyQueue.Clear(); invokes.Clear(); scenes.Clear(); assets.Clear(); SceneOrder.Clear();
			FrameCount = 0; LoadedScene = ""; pendingScene = null;
			Time.Reset();
		}

		public static void Frame()
		{
			FrameCount++;
			Time.Advance(FrameTime);
			BestHTTP.HTTPManager.OnUpdate();
			var snapshot = live.ToArray();
			foreach (var b in snapshot)
				if (!b.started && Runs(b)) { b.started = true; Messages.Invoke(b, "Start"); }
			foreach (var b in snapshot) if (Runs(b) && b.started) Messages.Invoke(b, "FixedUpdate");
			foreach (var b in snapshot) if (Runs(b) && b.started) Messages.Invoke(b, "Update");
			foreach (var mb in snapshot.OfType<MonoBehaviour>())
				foreach (var co in mb.coroutines.ToArray()) co.Resume(Coroutine.Phase.Update);
			RunInvokes();
			foreach (var b in snapshot) if (Runs(b) && b.started) Messages.Invoke(b, "LateUpdate");
			foreach (var mb in live.OfType<MonoBehaviour>().ToArray())
				foreach (var co in mb.coroutines.ToArray()) co.Resume(Coroutine.Phase.EndOfFrame);
			FlushDestroyed();
			if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
		}

		static bool Runs(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject != null && b.gameObject.activeInHierarchy; }

		// ---- objects -------------------------------------------------------------------------------------------
		internal static void Register(GameObject go) { objects.Add(go); }
		public static IEnumerable<GameObject> AllGameObjects() { return objects.Where(o => !o.destroyed).ToArray(); }
		public static IEnumerable<GameObject> Roots() { return AllGameObjects().Where(o => o.transform.parent == null && !assets.Values.Contains(o)); }

		internal static void OnComponentAdded(Component c)
		{
			if (!(c is Behaviour b) || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				if (!live.Contains(b)) live.Add(b);
				Messages.Invoke(b, "Awake");
				if (b.destroyed || !b.gameObject.activeInHierarchy) return;
			}
			if (b.enabled) CallEnable(b);
		}
		internal static void OnDeactivated(Behaviour b)
		{
			if (b.enabled && b.enabledCalled) CallDisable(b);
			if (b is MonoBehaviour mb) mb.StopAllCoroutines();
		}
		internal static void CallEnable(Behaviour b)
		{
			if (b.enabledCalled) return;
			b.enabledCalled = true;
			Messages.Invoke(b, "OnEnable");
		}
		internal static void CallDisable(Behaviour b)
		{
			if (!b.enabledCalled) return;
			b.enabledCalled = false;
			Messages.Invoke(b, "OnDisable");
		}

		internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				var batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in batch) if (!o.destroyed) DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				// as in Unity, every component's OnDestroy runs while the object still holds its components; then they go
				var components = go.components.Where(c => !(c is Transform)).ToArray();
				foreach (var b in components.OfType<Behaviour>()) if (!b.destroyed) Dismiss(b);
				foreach (var c in components) Remove(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				go.transform.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c)
			{
				if (c is Behaviour b) Dismiss(b);
				Remove(c);
			}
			else o.destroyed = true;
		}
		static void Dismiss(Behaviour b)
		{
			if (b.gameObject.activeInHierarchy && b.enabledCalled) CallDisable(b);
			if (b.awoken) Messages.Invoke(b, "OnDestroy");
			if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); CancelInvoke(mb, null); }
			live.Remove(b);
		}
		static void Remove(Component c)
		{
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		// ---- invoke and timers ---------------------------------------------------------------------------------
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{ invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, repeat = repeat }); }
		internal static void Schedule(float at, Action action) { invokes.Add(new Invocation { at = at, repeat = -1f, action = action }); }
		internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method)); }
		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (i.owner != null && i.owner.destroyed) { invokes.Remove(i); continue; } // as in Unity, an inactive object's invokes still run
				if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
				if (i.action != null) i.action();
				else Messages.Invoke(i.owner, i.method);
			}
		}

		// ---- scenes --------------------------------------------------------------------------------------------
		static string pendingScene;
		internal static void RequestLoad(string name) { pendingScene = name; }
		internal static void LoadNow(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it."); return; }
			foreach (var go in Roots().ToArray()) if (!go.keepOnLoad) DestroyNow(go);
			LoadedScene = name;
			build();
			int index = SceneOrder.IndexOf(name);
			foreach (var go in Roots().ToArray())
				if (go.keepOnLoad) foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>()) Messages.Invoke(mb, "OnLevelWasLoaded", index);
		}
	}
}
