// Stand-in for Unity's Component, Behaviour and MonoBehaviour: components of a GameObject, enabled state,
// coroutines, Invoke and messages. The stand-in's Host runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Component : Object
	{
		GameObject owner;
		internal void Attach(GameObject go) { owner = go; }
		internal virtual Component CloneFor(GameObject go)
		{
			// as in Unity, the copy is constructed (its initializers and constructor run) and takes the original's
			// data; what only the constructor makes (readonly fields, helper objects of types that are not
			// serializable) stays the copy's own instead of being shared with the original
			var c = (Component)Activator.CreateInstance(GetType(), true);
			for (var t = GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && IsData(f.FieldType)) f.SetValue(c, f.GetValue(this));
			c.destroyed = false;
			c.owner = go;
			if (c is Behaviour b) b.ResetLifecycle();
			return c;
		}

		static bool IsData(Type t)
		{
			if (t.IsValueType || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return true;
			if (typeof(IEnumerable).IsAssignableFrom(t)) return false; // other collections are not serialized: the copy keeps its own
			return typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsSerializable;
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string t) { return owner.tag == t; }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return owner.GetComponentInParent(type); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }
	}

	public partial class Behaviour : Component
	{
		bool enabledValue = true;
		internal bool awoken, started, enabledCalled;
		internal void ResetLifecycle() { awoken = started = enabledCalled = false; }

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (gameObject != null && gameObject.activeInHierarchy && awoken)
				{
					if (value) Host.CallEnable(this); else Host.CallDisable(this);
				}
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var co = new Coroutine(this, routine);
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			co.Step(Coroutine.Phase.Update);
			return co;
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = Messages.Call(this, methodName, value) as IEnumerator;
			if (routine == null) return null;
			var co = StartCoroutine(routine);
			co.methodName = methodName;
			return co;
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName)) c.done = c.stopped = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.Root == routine)) c.done = c.stopped = true; }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = routine.stopped = true; }
		public void StopAllCoroutines() { foreach (var c in coroutines) c.done = c.stopped = true; coroutines.Clear(); }

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Host.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Host.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public partial class YieldInstruction { }
	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForFixedUpdate : YieldInstruction { }
	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress jumps from 0 to 1 when isDone is set, while Unity reports the values in
		/// between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	/// <summary>A running coroutine: a stack of iterators resumed by the frame loop.</summary>
	public sealed partial class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, EndOfFrame }
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly IEnumerator Root;
		internal string methodName;
		internal bool done;
		// stopped before its end (by a stop or its owner's destruction): a coroutine waiting on it never resumes
		internal bool stopped;
		object waitingFor;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; Root = routine; stack.Push(routine); }

		bool Ready(Phase phase)
		{
			switch (waitingFor)
			{
				case null: return phase == Phase.Update;
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case WaitForSeconds _: return phase == Phase.Update && Time.time >= resumeAt;
				case Coroutine c: return c.done && !c.stopped && phase == Phase.Update;
				case AsyncOperation a: return a.isDone && phase == Phase.Update;
				case WWW w: return w.isDone && phase == Phase.Update;
				case CustomYieldInstruction y: return !y.keepWaiting && phase == Phase.Update;
				// WaitForFixedUpdate lands here and resumes at the next Update, while Unity
				// resumes it after the next fixed physics step.
				default: return phase == Phase.Update;
			}
		}

		internal void Resume(Phase phase)
		{
			if (done || !Ready(phase)) return;
			Step(phase);
		}

		internal void Step(Phase phase)
		{
			waitingFor = null;
			while (!done)
			{
				if (stack.Count == 0) { done = true; break; }
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; break; }
				if (!more) { stack.Pop(); continue; }
				var current = top.Current;
				if (current is CustomYieldInstruction cy) { if (cy.keepWaiting) { waitingFor = cy; return; } continue; }
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				if (current is Coroutine c && c.done) continue;
				if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				waitingFor = current ?? (object)null;
				return;
			}
			owner.coroutines.Remove(this);
		}
	}
}
