// Stand-in for Unity's physics: 3D and 2D colliders as boxes in the world (from their transform, size and
// offset), rigidbodies that keep their velocity, raycasts against the colliders, and the trigger messages
// (OnTriggerEnter/Exit and OnTriggerEnter2D, OnCollisionEnter2D) sent when colliders start or stop touching.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public partial struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public partial struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public partial struct RaycastHit2D
	{
		public Vector2 point, normal, centroid;
		public float distance, fraction;
		public Collider2D collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public partial struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }
		/// <summary>
		/// A layer without a name gives "Layer" plus its number in this stub, and NameToLayer
		/// parses that form back, while Unity gives an empty string for unnamed layers and -1 for
		/// names it does not know.
		/// </summary>
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : "Layer" + layer; }
		public static int NameToLayer(string name)
		{
			int i = Array.IndexOf(names, name);
			if (i >= 0) return i;
			return name != null && name.StartsWith("Layer") && int.TryParse(name.Substring(5), out i) ? i : -1;
		}
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	/// <summary>What 3D and 2D colliders share: a box in the world and the trigger bookkeeping.</summary>
	public interface IWorldShape
	{
		Bounds WorldBounds { get; }
		bool Active { get; }
		bool Trigger { get; }
		bool Is2D { get; }
	}

	public partial class Collider : Component, IWorldShape
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		protected virtual Vector3 LocalSize { get { return Vector3.one; } }
		/// <summary>
		/// Every 3D collider is tested as an axis-aligned box: rotation only moves the centre, so
		/// spheres, capsules and rotated boxes are neither rounded nor turned as in Unity, and a
		/// capsule is always upright.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var size = Vector3.Scale(LocalSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(LocalCenter), size);
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			if (!PhysicsWorld.Intersect(bounds, ray.origin, ray.direction, maxDistance, false, out var d, out var n)) return false;
			hit = new RaycastHit { collider = this, distance = d, point = ray.origin + ray.direction * d, normal = n };
			return true;
		}
		public Vector3 ClosestPointOnBounds(Vector3 p) { var b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
		Bounds IWorldShape.WorldBounds { get { return bounds; } }
		bool IWorldShape.Active { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		bool IWorldShape.Trigger { get { return isTrigger; } }
		bool IWorldShape.Is2D { get { return false; } }
		internal override Component CloneFor(GameObject go) { var c = base.CloneFor(go); PhysicsWorld.Ensure(); return c; }
		protected Collider() { PhysicsWorld.Ensure(); }
	}
	public partial class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } }
	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize { get { return size; } }
	}
	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
	}
	public partial class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize { get { return new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f); } }
	}
	public partial class MeshCollider : Collider { }

	public partial class Collider2D : Behaviour, IWorldShape
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		protected virtual Vector2 LocalSize { get { return Vector2.one; } }
		protected virtual Vector2 LocalOffset { get { return offset; } }
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var size = new Vector3(LocalSize.x * Math.Abs(s.x), LocalSize.y * Math.Abs(s.y), 0f);
				return new Bounds(transform.TransformPoint(LocalOffset), size);
			}
		}
		public bool OverlapPoint(Vector2 point) { var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
		Bounds IWorldShape.WorldBounds { get { return bounds; } }
		bool IWorldShape.Active { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		bool IWorldShape.Trigger { get { return isTrigger; } }
		bool IWorldShape.Is2D { get { return true; } }
		internal override Component CloneFor(GameObject go) { var c = base.CloneFor(go); PhysicsWorld.Ensure(); return c; }
		protected Collider2D() { PhysicsWorld.Ensure(); }
	}
	public partial class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		/// <summary>Unity 4's name of the offset.</summary>
		public Vector2 center { get { return offset; } set { offset = value; } }
		protected override Vector2 LocalSize { get { return size; } }
	}
	public partial class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		public Vector2 center { get { return offset; } set { offset = value; } }
		protected override Vector2 LocalSize { get { return Vector2.one * radius * 2f; } }
	}
	public partial class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		/// <summary>
		/// Only one path exists in this stub: setting pathCount does nothing and the index is
		/// ignored, unlike Unity, which keeps several paths.
		/// </summary>
		public int pathCount { get { return 1; } set { } }
		public Vector2[] GetPath(int index) { return points; }
		public void SetPath(int index, Vector2[] path) { points = path; }
		protected override Vector2 LocalSize { get { return Extent(points, out _); } }
		protected override Vector2 LocalOffset { get { Extent(points, out var c); return offset + c; } }
		internal static Vector2 Extent(Vector2[] ps, out Vector2 center)
		{
			if (ps == null || ps.Length == 0) { center = Vector2.zero; return Vector2.zero; }
			float x0 = ps.Min(p => p.x), x1 = ps.Max(p => p.x), y0 = ps.Min(p => p.y), y1 = ps.Max(p => p.y);
			center = new Vector2((x0 + x1) * 0.5f, (y0 + y1) * 0.5f);
			return new Vector2(x1 - x0, y1 - y0);
		}
	}
	public partial class EdgeCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
		public int pointCount { get { return points.Length; } }
		protected override Vector2 LocalSize { get { return PolygonCollider2D.Extent(points, out _); } }
		protected override Vector2 LocalOffset { get { PolygonCollider2D.Extent(points, out var c); return offset + c; } }
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force / (mode == ForceMode.Impulse ? mass : 1f) : force * Time.deltaTime / (mode == ForceMode.Force ? mass : 1f); }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
	}
	public partial class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool fixedAngle { get; set; }
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.deltaTime / mass); }
		public void MovePosition(Vector2 p) { position = p; }
		public void AddTorque(float torque) { angularVelocity += torque * Time.deltaTime / mass; }
		public void Sleep() { velocity = Vector2.zero; }
		public void WakeUp() { }
		public bool IsSleeping() { return velocity == Vector2.zero; }
	}

	public partial struct ContactPoint2D { public Vector2 point, normal; public Collider2D collider, otherCollider; }
	public partial class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector2 relativeVelocity { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
	}
	public partial class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public static partial class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 1 << 2;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
		public static void IgnoreLayerCollision(int a, int b, bool ignore) { var k = (Math.Min(a, b), Math.Max(a, b)); if (ignore) ignored.Add(k); else ignored.Remove(k); }
		public static bool GetIgnoreLayerCollision(int a, int b) { return ignored.Contains((Math.Min(a, b), Math.Max(a, b))); }
		/// <summary>
		/// Both overloads do nothing in this stub; Unity stops the two colliders from touching or
		/// sending contact messages to each other.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out _, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, out _, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(origin, direction, out _, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			var all = RaycastAll(origin, direction, maxDistance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray.origin, ray.direction, out hit, maxDistance); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers); }
		/// <summary>Every non-trigger 3D collider on the layers that the ray crosses within maxDistance, the nearest first.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			var dir = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (var c in PhysicsWorld.Shapes<Collider>())
			{
				// Triggers are always skipped here, whereas Unity's 3D raycasts hit triggers by
				// default.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (PhysicsWorld.Intersect(c.bounds, origin, dir, maxDistance, false, out var d, out var n))
					hits.Add(new RaycastHit { collider = c, distance = d, point = origin + dir * d, normal = n });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var probe = new Bounds(position, Vector3.one * radius * 2f);
			return PhysicsWorld.Shapes<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Intersects(probe)).ToArray();
		}
	}

	public static partial class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		public static bool raycastsHitTriggers { get; set; } = true;
		public static void IgnoreLayerCollision(int a, int b) { Physics.IgnoreLayerCollision(a, b, true); }
		public static void IgnoreLayerCollision(int a, int b, bool ignore) { Physics.IgnoreLayerCollision(a, b, ignore); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var all = RaycastAll(origin, direction, distance, layerMask);
			return all.Length > 0 ? all[0] : new RaycastHit2D();
		}
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
		/// <summary>Every 2D collider on the layers that the ray crosses within distance (in the XY plane), the nearest first.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in PhysicsWorld.Shapes<Collider2D>())
			{
				if ((c.isTrigger && !raycastsHitTriggers) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (PhysicsWorld.Intersect(c.bounds, origin, dir, distance, true, out var d, out var n))
					hits.Add(new RaycastHit2D { collider = c, distance = d, fraction = float.IsInfinity(distance) ? 0f : d / distance, point = origin + dir * d, normal = n });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, AllLayers); }
		public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return PhysicsWorld.Shapes<Collider2D>().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point)); }
		public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircle(point, radius, AllLayers); }
		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			// The circle is tested as its enclosing square against each collider's box.
			var probe = new Bounds(point, new Vector3(radius * 2f, radius * 2f, float.MaxValue));
			return PhysicsWorld.Shapes<Collider2D>().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && PhysicsWorld.Overlap2D(c.bounds, probe));
		}
	}

	/// <summary>
	/// Runs the physics step once per frame (in FixedUpdate): rigidbodies move by their velocity, and colliders that
	/// start or stop touching get Unity's trigger and collision messages. It lives on a hidden object kept across
	/// scenes, made when the first collider is.
	/// </summary>
	public sealed partial class PhysicsWorld : MonoBehaviour
	{
		static PhysicsWorld instance;
		readonly HashSet<(IWorldShape, IWorldShape)> touching = new HashSet<(IWorldShape, IWorldShape)>();

		internal static void Ensure()
		{
			if (instance != null || creating) return;
			creating = true;
			try
			{
				var go = new GameObject("(physics)");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<PhysicsWorld>();
			}
			finally { creating = false; }
		}
		static bool creating;

		internal static IEnumerable<T> Shapes<T>() where T : Component
		{
			foreach (var go in Host.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.GetComponents<T>())
					if (c is IWorldShape s && s.Active) yield return c;
			}
		}

		/// <summary>Slab test of a ray against a box; in 2D the z axis is ignored. A ray starting inside hits at 0.</summary>
		internal static bool Intersect(Bounds b, Vector3 origin, Vector3 dir, float maxDistance, bool flat, out float distance, out Vector3 normal)
		{
			float tmin = 0f, tmax = maxDistance;
			normal = Vector3.zero;
			distance = 0f;
			for (int axis = 0; axis < (flat ? 2 : 3); axis++)
			{
				float o = origin[axis], d = dir[axis], lo = b.min[axis], hi = b.max[axis];
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				var n = Vector3.zero; n[axis] = d > 0 ? -1f : 1f;
				if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; normal = n; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}
		internal static bool Overlap2D(Bounds a, Bounds b) { return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y; }

		void FixedUpdate() { Step(); }

		/// <summary>One physics step: move the rigidbodies, then send the enter/exit messages of the touching pairs.</summary>
		public static void Step()
		{
			if (instance == null) return;
			// Bodies only fall and drift by their velocity: no contact response, drag or rotation
			// is applied, so they pass through each other, unlike Unity.
			foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
				if (!rb.isKinematic)
				{
					rb.velocity += Physics2D.gravity * rb.gravityScale * Time.deltaTime;
					rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
				}
			foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
				if (!rb.isKinematic)
				{
					if (rb.useGravity) rb.velocity += Physics.gravity * Time.deltaTime;
					rb.transform.position += rb.velocity * Time.deltaTime;
				}
			instance.Contacts();
		}

		void Contacts()
		{
			var shapes = Shapes<Component>().OfType<IWorldShape>().ToList();
			var now = new HashSet<(IWorldShape, IWorldShape)>();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count; j++)
				{
					IWorldShape a = shapes[i], b = shapes[j];
					// Pairs of 3D colliders need a trigger; solid 3D pairs get no OnCollisionEnter
					// as in Unity, and no pair here needs a Rigidbody, which Unity requires for
					// contact messages.
					if (a.Is2D != b.Is2D || !(a.Trigger || b.Trigger || a.Is2D)) continue;
					var ga = ((Component)a).gameObject; var gb = ((Component)b).gameObject;
					if (ga == gb || ga.transform.IsChildOf(gb.transform) || gb.transform.IsChildOf(ga.transform)) continue;
					if (Physics.GetIgnoreLayerCollision(ga.layer, gb.layer)) continue;
					bool overlap = a.Is2D ? Overlap2D(a.WorldBounds, b.WorldBounds) : a.WorldBounds.Intersects(b.WorldBounds);
					if (overlap) now.Add((a, b));
				}
			foreach (var pair in now)
				if (!touching.Contains(pair)) Send(pair.Item1, pair.Item2, true);
			foreach (var pair in touching)
				if (!now.Contains(pair) && pair.Item1 is Component ca && ca && pair.Item2 is Component cb && cb) Send(pair.Item1, pair.Item2, false);
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(IWorldShape a, IWorldShape b, bool enter)
		{
			if (a.Is2D)
			{
				bool trigger = a.Trigger || b.Trigger;
				if (trigger)
				{
					Deliver(a, enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", b);
					Deliver(b, enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", a);
				}
				else
				{
					// Collision2D carries only the other collider here: contacts stay empty and
					// relativeVelocity stays zero.
					Deliver(a, enter ? "OnCollisionEnter2D" : "OnCollisionExit2D", new Collision2D { collider = (Collider2D)b });
					Deliver(b, enter ? "OnCollisionEnter2D" : "OnCollisionExit2D", new Collision2D { collider = (Collider2D)a });
				}
			}
			else
			{
				Deliver(a, enter ? "OnTriggerEnter" : "OnTriggerExit", b);
				Deliver(b, enter ? "OnTriggerEnter" : "OnTriggerExit", a);
			}
		}

		static void Deliver(IWorldShape to, string message, object arg)
		{
			var go = ((Component)to).gameObject;
			if (go == null || !go.activeInHierarchy) return;
			foreach (var mb in go.GetComponents<MonoBehaviour>())
				if (mb.enabled) Messages.Invoke(mb, message, arg);
		}
	}
}
