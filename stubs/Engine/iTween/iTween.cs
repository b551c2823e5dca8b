// Stand-in for iTween: MoveTo, ScaleTo, RotateTo, ValueTo and the shakes, each an iTween component on the target
// that changes the value over its "time" and then sends "oncomplete" to "oncompletetarget" (the target by
// default). ValueTo sends "onupdate" with the value each frame. Stop removes the target's tweens.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutQuart, easeInOutSine, easeOutBack, spring, punch }
	public enum LoopType { none, loop, pingPong }

	Hashtable args = new Hashtable();
	string kind;
	float elapsed;
	object from;
	bool started;

	public static Hashtable Hash(params object[] pairs)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i].ToString().ToLowerInvariant()] = pairs[i + 1];
		return h;
	}
	static Hashtable Lower(Hashtable a)
	{
		var h = new Hashtable();
		foreach (DictionaryEntry e in a) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return h;
	}
	static void Launch(GameObject target, string kind, Hashtable a)
	{
		if (target == null) return;
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = Lower(a);
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, "move", Hash("position", position, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, "scale", Hash("scale", scale, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, "shake", args); }
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { Launch(target, "shake", Hash("amount", amount, "time", time)); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, "shake", args); }
	public static void ShakeScale(GameObject target, Vector3 amount, float time) { Launch(target, "shake", Hash("amount", amount, "time", time)); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, "shake", Hash("amount", amount, "time", time)); }
	public static void Stop(GameObject target) { if (target != null) foreach (var t in target.GetComponents<iTween>()) Destroy(t); }
	public static void Stop() { foreach (var t in FindObjectsOfType<iTween>()) Destroy(t); }

	float Get(string key, float def) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : def; }
	bool Local { get { return args.ContainsKey("islocal") && (bool)args["islocal"]; } }

	void Update()
	{
		float time = Get("time", 1f), delay = Get("delay", 0f);
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		// k always grows linearly with time because "easetype" is never read, unlike iTween, which
		// applies the ease type.
		float k = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
		if (!started)
		{
			started = true;
			from = kind == "move" ? (object)(Local ? transform.localPosition : transform.position) : kind == "scale" ? transform.localScale : kind == "rotate" ? (object)(Local ? transform.localEulerAngles : transform.eulerAngles) : args["from"];
			Notify("onstart", null);
		}
		// A shake has no case here, so it leaves the transform unchanged and only waits out its
		// time before oncomplete.
		switch (kind)
		{
			case "move": { var v = Vector3.Lerp((Vector3)from, (Vector3)args["position"], k); if (Local) transform.localPosition = v; else transform.position = v; break; }
			case "scale": transform.localScale = Vector3.Lerp((Vector3)from, (Vector3)args["scale"], k); break;
			case "rotate": { var v = Vector3.Lerp((Vector3)from, (Vector3)args["rotation"], k); if (Local) transform.localEulerAngles = v; else transform.eulerAngles = v; break; }
			case "value": Notify("onupdate", Interpolate(from, args["to"], k)); break;
		}
		// "looptype" is never read: every tween ends and removes itself once k reaches 1, unlike
		// iTween, where loop and pingPong repeat.
		if (k >= 1f)
		{
			Notify("oncomplete", args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null);
			Destroy(this);
		}
	}

	static object Interpolate(object a, object b, float k)
	{
		if (a is float fa && b is float fb) return fa + (fb - fa) * k;
		if (a is Vector3 va && b is Vector3 vb) return Vector3.Lerp(va, vb, k);
		if (a is Vector2 wa && b is Vector2 wb) return Vector2.Lerp(wa, wb, k);
		if (a is Color ca && b is Color cb) return Color.Lerp(ca, cb, k);
		return k >= 1f ? b : a;
	}

	void Notify(string key, object value)
	{
		if (!args.ContainsKey(key)) return;
		var target = args[key + "target"] as GameObject ?? gameObject;
		var method = args[key];
		if (method is string name) target.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
		else if (method is Action<object> act) act(value);
	}
}
