// Stand-in for PathologicalGames PoolManager: named SpawnPools that spawn a prefab by instantiating it (or
// reusing a despawned instance) under the pool, send OnSpawned, and despawn by deactivating (after a delay if
// given) and sending OnDespawned. The project's Spawn(name, source, target) hands the two players to the
// spawned object's OnSpawned(List<...>) as a list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict : IEnumerable<KeyValuePair<string, SpawnPool>>
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
		public SpawnPool this[string name]
		{
			get
			{
				if (pools.TryGetValue(name, out var p) && p != null) return p;
				throw new KeyNotFoundException("A pool with the name '" + name + "' not found.");
			}
		}
		public bool ContainsKey(string name) { return pools.TryGetValue(name, out var p) && p != null; }
		public bool TryGetValue(string name, out SpawnPool pool) { return pools.TryGetValue(name, out pool) && pool != null; }
		public int Count { get { return pools.Values.Count(p => p != null); } }
		internal void Add(SpawnPool pool) { pools[pool.poolName] = pool; }
		internal void Remove(SpawnPool pool) { if (pools.TryGetValue(pool.poolName, out var p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName); }
		public SpawnPool Create(string name) { var go = new GameObject(name + "Pool"); var p = go.AddComponent<SpawnPool>(); p.poolName = name; Add(p); return p; }
		public IEnumerator<KeyValuePair<string, SpawnPool>> GetEnumerator() { return pools.Where(p => p.Value != null).GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class PrefabPool
	{
		public Transform prefab;
		public PrefabPool() { }
		public PrefabPool(Transform prefab) { this.prefab = prefab; }
	}

	public class SpawnPool : MonoBehaviour, IEnumerable<Transform>
	{
		public string poolName = "";
		public bool dontDestroyOnLoad;
		/// <summary>The prefabs the pool spawns, by name (set up in the inspector).</summary>
		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
		readonly List<Transform> spawned = new List<Transform>();
		readonly List<Transform> despawned = new List<Transform>();

		void Awake()
		{
			// An empty poolName becomes the object's whole name in this stub, because both arms of
			// the test give gameObject.name. PoolManager's SpawnPool instead takes the group's
			// name with "Pool" removed.
			if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "") == "" ? gameObject.name : gameObject.name;
			if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
			PoolManager.Pools.Add(this);
		}
		void OnDestroy() { PoolManager.Pools.Remove(this); }

		public Dictionary<string, Transform> prefabs { get { return _perPrefabPoolOptions.Where(p => p.prefab != null).GroupBy(p => p.prefab.name).ToDictionary(g => g.Key, g => g.First().prefab); } }
		public int Count { get { return spawned.Count; } }
		public Transform group { get { return transform; } }
		public void CreatePrefabPool(PrefabPool pool) { _perPrefabPoolOptions.Add(pool); }
		public void Add(Transform prefab) { CreatePrefabPool(new PrefabPool(prefab)); }
		public bool IsSpawned(Transform instance) { return instance != null && spawned.Contains(instance); }

		Transform FindPrefab(string name)
		{
			var p = _perPrefabPoolOptions.FirstOrDefault(o => o.prefab != null && o.prefab.name == name);
			if (p != null) return p.prefab;
			var go = Resources.Load<GameObject>(name);
			return go == null ? null : go.transform;
		}

		public Transform Spawn(string prefabName) { return Spawn(prefabName, null, null); }
		public Transform Spawn(Transform prefab) { return Spawn(prefab, prefab.position, prefab.rotation); }
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			var t = Take(prefab);
			t.position = pos; t.rotation = rot;
			Announce(t, null, null);
			return t;
		}
		/// <summary>The project's spawn: the object's OnSpawned receives the source and the target player.</summary>
		public Transform Spawn(string prefabName, Component source, Component target)
		{
			var prefab = FindPrefab(prefabName);
			if (prefab == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": prefab '" + prefabName + "' not found.");
				return null;
			}
			var t = Take(prefab);
			Announce(t, source, target);
			return t;
		}

		Transform Take(Transform prefab)
		{
			string cloneName = prefab.name + "(Clone)";
			var t = despawned.FirstOrDefault(d => d != null && d.name == cloneName);
			if (t != null)
			{
				despawned.Remove(t);
				t.gameObject.SetActive(true);
			}
			else
			{
				t = ((GameObject)Instantiate(prefab.gameObject)).transform;
				t.name = cloneName;
				t.parent = transform;
			}
			spawned.Add(t);
			return t;
		}

		/// <summary>
		/// PoolManager broadcasts OnSpawned with the SpawnPool as its argument. This stub calls
		/// OnSpawned on each MonoBehaviour that has it and chooses the argument by parameter type:
		/// a new list holding source then target for a generic list, the enclosing pool for a
		/// SpawnPool, and null otherwise.
		/// </summary>
		static void Announce(Transform t, Component source, Component target)
		{
			foreach (var mb in t.GetComponentsInChildren<MonoBehaviour>())
			{
				var m = Messages.Find(mb.GetType(), "OnSpawned", true);
				if (m == null) continue;
				var ps = m.GetParameters();
				object arg = null;
				if (ps.Length == 1 && typeof(IList).IsAssignableFrom(ps[0].ParameterType) && ps[0].ParameterType.IsGenericType)
				{
					var list = (IList)Activator.CreateInstance(ps[0].ParameterType);
					list.Add(source); list.Add(target);
					arg = list;
				}
				else if (ps.Length == 1 && ps[0].ParameterType == typeof(SpawnPool)) arg = t.GetComponentInParent<SpawnPool>();
				Messages.Invoke(mb, "OnSpawned", arg);
			}
		}

		public void Despawn(Transform instance)
		{
			// This stub silently ignores an instance it did not spawn, or one already despawned.
			// PoolManager logs an error that the instance was not found in the pool.
			if (instance == null || !spawned.Remove(instance)) return;
			foreach (var mb in instance.GetComponentsInChildren<MonoBehaviour>())
				if (Messages.Find(mb.GetType(), "OnDespawned", true) != null) Messages.Invoke(mb, "OnDespawned", this);
			instance.gameObject.SetActive(false);
			if (instance.parent != transform) instance.parent = transform;
			despawned.Add(instance);
		}
		public void Despawn(Transform instance, float seconds)
		{
			if (seconds <= 0f) { Despawn(instance); return; }
			StartCoroutine(DespawnLater(instance, seconds));
		}
		IEnumerator DespawnLater(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Despawn(instance);
		}
		public void DespawnAll() { foreach (var t in spawned.ToArray()) Despawn(t); }

		public IEnumerator<Transform> GetEnumerator() { return spawned.ToList().GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
