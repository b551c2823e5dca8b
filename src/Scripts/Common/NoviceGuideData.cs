using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One node of the novice guide: the prefab shown (under _UIResources/NoviceGuide), the event its click
/// executes (the number of the node that follows, 0 for the end of the guide), and the name of the UI object
/// (tagged "NG") whose presence opens it.
/// The nodes are read from the text asset _Config/NoviceGuideData: one node a line, "id,prefabId,eventId,relyObject".
/// </summary>
public class NoviceGuideData
{
	public string id;
	public string prefabId;
	public int eventId;
	public string relyObject;

	public static List<NoviceGuideData> LoadAll()
	{
		List<NoviceGuideData> list = new List<NoviceGuideData>();
		TextAsset text = Resources.Load("_Config/NoviceGuideData") as TextAsset;
		if(text == null)
		{
			return list;
		}
		foreach(string line in text.text.Split('\n'))
		{
			string one = line.Trim();
			if(one.Length == 0 || one.StartsWith("#"))
			{
				continue;
			}
			string[] parts = one.Split(',');
			if(parts.Length < 3)
			{
				continue;
			}
			NoviceGuideData data = new NoviceGuideData();
			data.id = parts[0].Trim();
			data.prefabId = parts[1].Trim();
			int.TryParse(parts[2].Trim(), out data.eventId);
			data.relyObject = parts.Length > 3 ? parts[3].Trim() : string.Empty;
			list.Add(data);
		}
		return list;
	}
}
