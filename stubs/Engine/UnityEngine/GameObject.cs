// Stand-in for Unity's GameObject: hierarchy, names, tags, active state, components, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool activeSelfValue = true;
		Transform transformValue;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transformValue = new Transform();
			transformValue.Attach(this);
			components.Add(transformValue);
			Host.Register(this);
			foreach (var t in types) AddComponent(t);
		}
		internal GameObject(string name, bool bare) { this.name = name; }

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (var t = transformValue; t != null; t = t.parent) if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (was != now) transformValue.PropagateActive(now);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform c in transform) c.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transformValue;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (rt != null && GetComponent(rt) == null && !rt.IsAbstract) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(type, true);
			Serialization.FillDefaults(c, 0);
			c.Attach(this);
			components.Add(c);
			if (activeInHierarchy) Host.OnComponentAdded(c);
			return c;
		}

		internal IEnumerable<Component> Live { get { return components.Where(c => !c.destroyed); } }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return Live.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return Live.Where(type.IsInstanceOfType).ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return Descendants(includeInactive).SelectMany(g => g.Live).FirstOrDefault(type.IsInstanceOfType);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Descendants(includeInactive).SelectMany(g => g.Live).OfType<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Descendants(includeInactive).SelectMany(g => g.Live).Where(type.IsInstanceOfType).ToArray(); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		/// <summary>
		/// Parents are searched whether they are active or not, while Unity returns only components
		/// on active objects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		/// <summary>
		/// includeInactive is never read, so every ancestor's components are gathered. Unity leaves
		/// out inactive ones when it is false.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var d in child.gameObject.Descendants(includeInactive)) yield return d;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (!activeInHierarchy) return; // as in Unity, inactive objects get no messages
			foreach (var c in Live.OfType<MonoBehaviour>().ToArray())
				received |= Messages.Invoke(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// options is ignored and each object gets the message without a required receiver, so no
		/// error is logged when nothing answers. Unity logs one under RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (var t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		/// <summary>
		/// options is ignored here as well, so the error Unity logs under RequireReceiver when
		/// nothing receives never appears.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			foreach (var go in Descendants(false).ToArray()) go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.Contains("/"))
			{
				var path = name.TrimStart('/');
				var first = path.Split('/')[0];
				foreach (var root in Host.Roots().Where(r => r.name == first && r.activeInHierarchy))
				{
					var rest = path.Length > first.Length ? path.Substring(first.Length + 1) : "";
					var t = rest == "" ? root.transform : root.transform.Find(rest);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Host.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return Host.AllGameObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.AllGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
		/// <summary>
		/// Only an empty object named after the type is made, while Unity also adds a mesh, a
		/// renderer and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }

		internal GameObject CloneHierarchy(Dictionary<object, object> map, Transform parent)
		{
			var copy = new GameObject(name, true);
			map[this] = copy;
			copy.tag = tag; copy.layer = layer; copy.activeSelfValue = activeSelfValue;
			foreach (var c in Live)
			{
				var cc = c.CloneFor(copy);
				map[c] = cc;
				copy.components.Add(cc);
				if (cc is Transform ct) copy.transformValue = ct;
			}
			copy.transformValue.ResetHierarchy(parent);
			Host.Register(copy);
			foreach (var child in transform.children.ToArray()) child.gameObject.CloneHierarchy(map, copy.transformValue);
			return copy;
		}
		internal void ActivateClone() { if (activeInHierarchy) transformValue.PropagateActive(true); }
	}

	/// <summary>As Unity's serializer leaves a new component: serialized strings, arrays, lists and [Serializable]
	/// objects that the class leaves unset are empty, never null.</summary>
	static class Serialization
	{
		public static void FillDefaults(object target, int depth)
		{
			const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
			for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(flags))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(target) != null) continue;
					var ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(target, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
					else if (depth < 3 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						var v = Activator.CreateInstance(ft);
						FillDefaults(v, depth + 1);
						f.SetValue(target, v);
					}
				}
		}
	}
}
