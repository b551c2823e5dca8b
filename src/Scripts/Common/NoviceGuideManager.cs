using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The novice guide: shows its nodes one at a time under the UI root, and keeps the node reached in PlayerPrefs,
/// so a guide that was ended is not shown again.
/// </summary>
public static class NoviceGuideManager
{
	private const string ProgressKey = "NoviceGuide.Progress";

	private static GameObject ngCamera;
	private static Transform baseRoot;
	private static List<NoviceGuideData> datas = new List<NoviceGuideData>();
	private static NoviceGuideNode currentNode;

	/// <summary>The number of the node reached (1 for the first one, 0 once the guide is over).</summary>
	public static int Progress
	{
		get { return PlayerPrefs.GetInt(ProgressKey, 1); }
		private set
		{
			PlayerPrefs.SetInt(ProgressKey, value);
			PlayerPrefs.Save();
		}
	}

	public static NoviceGuideData CurrentData
	{
		get
		{
			int index = Progress - 1;
			if(index < 0 || index >= datas.Count)
			{
				return null;
			}
			return datas[index];
		}
	}

	public static bool isInNG
	{
		get { return CurrentData != null; }
	}

	public static void Init(GameObject _ngCamera)
	{
		ngCamera = _ngCamera;
		datas = NoviceGuideData.LoadAll();
	}

	public static void SetBaseRoot(Transform _root)
	{
		baseRoot = _root;
	}

	/// <summary>Shows the node reached, in place of the one shown before.</summary>
	public static void StartOneNode()
	{
		if(currentNode != null)
		{
			GameObject.Destroy(currentNode.pGameObject);
			currentNode = null;
		}
		NoviceGuideData data = CurrentData;
		if(data == null || baseRoot == null)
		{
			return;
		}
		currentNode = NoviceGuideNode.CreatOneNode(baseRoot, data);
	}

	/// <summary>A node was clicked: its event names the node that follows (0 ends the guide).</summary>
	public static void OnExecutiveEvent(int _event)
	{
		currentNode = null;
		Progress = _event > 0 && _event <= datas.Count ? _event : 0;
		StartOneNode();
	}

	/// <summary>A UI object that the guide points at has come up: the node of that id follows it.</summary>
	public static void OnOutsideTrigger(string _id, Transform _t)
	{
		NoviceGuideData data = CurrentData;
		if(currentNode == null || data == null || !data.id.Equals(_id))
		{
			return;
		}
		currentNode.OnOpenMessageCome(_t);
	}
}
