// Stand-in for Unity's UnityEngine.Object: names, instantiation as a deep copy of a hierarchy, destruction at the
// end of the frame, and Unity's "destroyed objects compare equal to null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }

	public partial class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { var o = other as Object; if (other != null && ReferenceEquals(o, null)) return false; return CompareBaseObjects(this, o); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		static bool CompareBaseObjects(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var copy = Instantiate(original);
			var t = TransformOf(copy);
			if (t != null) t.SetParent(parent, false);
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = Instantiate(original);
			var t = TransformOf(copy);
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// Assets that are neither GameObject nor Component get a shallow field copy here,
				// so lists and other reference fields stay shared with the original, whereas Unity
				// copies their serialized data.
				var plain = (Object)original.MemberwiseClone();
				plain.destroyed = false;
				return plain;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = go.CloneHierarchy(map, null);
			root.name = go.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Value is Component c) Cloner.RemapFields(c, map);
			root.ActivateClone();
			return original is Component ? (Object)map[original] : root;
		}

		static Transform TransformOf(Object o) { return o is GameObject g ? g.transform : (o as Component)?.transform; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (t > 0f) { Host.Schedule(Time.time + t, () => Destroy(obj)); return; }
			Host.QueueDestroy(obj);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub; Unity refuses to destroy an asset unless
		/// it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Any object in a hierarchy marks its root as kept across loads in this stub; Unity
			// only accepts root GameObjects and warns otherwise.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Host.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	/// <summary>Deep copy of component fields: references into the copied hierarchy point at the copies.</summary>
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static IEnumerable<FieldInfo> AllFields(Type t)
		{
			for (; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly)) yield return f;
		}

		public static void RemapFields(object target, Dictionary<object, object> map)
		{
			foreach (var f in AllFields(target.GetType()))
			{
				if (f.IsInitOnly && f.FieldType.IsValueType) continue;
				var v = f.GetValue(target);
				var nv = Copy(v, map, 0);
				if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
			}
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array arr)
			{
				var na = (Array)arr.Clone();
				map[v] = na;
				for (int i = 0; i < na.Length; i++) na.SetValue(Copy(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(Copy(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType || t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t))
			{
				var clone = t.IsValueType ? v : typeof(object).GetMethod("MemberwiseClone", Fields).Invoke(v, null);
				if (!t.IsValueType) map[v] = clone;
				else clone = RuntimeHelpers_Box(v);
				foreach (var f in t.GetFields(Fields))
				{
					var fv = f.GetValue(clone);
					var nfv = Copy(fv, map, depth + 1);
					if (!ReferenceEquals(fv, nfv)) f.SetValue(clone, nfv);
				}
				return clone;
			}
			return v;
		}
		static object RuntimeHelpers_Box(object v) { return typeof(object).GetMethod("MemberwiseClone", Fields).Invoke(v, null); }
	}
}
