// Stand-in for NGUI's EventDelegate: a callback (a delegate, or a method named on a MonoBehaviour) that NGUI's
// controls and tweens call. Calling by name goes through Unity's message dispatch (any visibility).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Callbacks that the controls and tweens call in turn. Execute over a list walks a copy taken
/// before the first call, so entries added during the pass wait for the next one. An exception from
/// one callback stops the rest of the list, where NGUI logs the exception and goes on.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	Callback callback;
	MonoBehaviour target;
	string methodName;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour Target { get { return target; } }
	public string methodNameValue { get { return methodName; } }
	public bool isValid { get { return callback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

	public void Set(Callback call) { callback = call; target = null; methodName = null; }
	public void Set(MonoBehaviour target, string methodName) { callback = null; this.target = target; this.methodName = methodName; }

	public bool Execute()
	{
		if (callback != null) { callback(); return true; }
		if (target != null && !string.IsNullOrEmpty(methodName)) return Messages.Invoke(target, methodName);
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray())
		{
			if (d == null) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (var d in list) if (d != null && d.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var d = new EventDelegate(callback);
		list.Clear();
		list.Add(d);
		return d;
	}
	public static void Set(List<EventDelegate> list, EventDelegate del) { if (list == null) return; list.Clear(); list.Add(del); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		var d = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(d);
		return d;
	}
	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		return list.RemoveAll(d => d != null && d.callback == callback) > 0;
	}
	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }
}
