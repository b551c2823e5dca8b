// Stand-in for NGUI's NGUITools and NGUIDebug helpers: hierarchy helpers and a debug log to the console.
using UnityEngine;

/// <summary>
/// Hierarchy and logging helpers. MarkParentAsChanged and NGUIDebug.Clear do nothing in this stub,
/// and NGUIDebug.Log writes only to the Unity console, where NGUI also shows the lines on screen.
/// </summary>
public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (var t = go.transform; t != null; t = t.parent)
		{
			var comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
	public static T FindInParents<T>(Transform trans) where T : Component { return trans == null ? null : FindInParents<T>(trans.gameObject); }

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, (GameObject)null); }
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (go != null && parent != null)
		{
			var t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		var go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static void SetActive(GameObject go, bool state, bool compatibilityMode) { SetActive(go, state); }
	public static void SetActiveChildren(GameObject go, bool state)
	{
		for (int i = 0; i < go.transform.childCount; ++i) go.transform.GetChild(i).gameObject.SetActive(state);
	}
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static void Destroy(Object obj)
	{
		var go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		if (obj != null) Object.Destroy(obj);
	}
	public static void DestroyImmediate(Object obj) { if (obj != null) Object.DestroyImmediate(obj); }
	public static void MarkParentAsChanged(GameObject go) { }
	public static GameObject GetRoot(GameObject go) { return go == null ? null : go.transform.root.gameObject; }
}

public static class NGUIDebug
{
	public static void Log(params object[] objs)
	{
		var text = new System.Text.StringBuilder();
		foreach (var o in objs) { if (text.Length > 0) text.Append(", "); text.Append(o); }
		Debug.Log(text.ToString());
	}
	public static void Clear() { }
}
