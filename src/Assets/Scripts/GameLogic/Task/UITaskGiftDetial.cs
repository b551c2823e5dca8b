/*
 * Shows the reward preview for a score gift. On the first open, the "TaskScroeGiftReward" config
 * is split on ';' into groups and each group on ',' into icon names, so "a,b;c" gives [[a,b],[c]].
 * OnOpenDe then clears the grid, clones the template once per icon, loads each icon and enlarges
 * it to 80, and lays out the grid.
 */
using UnityEngine;

using LorvaTo.Client;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;

namespace UI
{
public class UITaskGiftDetial : MonoManager
{
	[SerializeField]
	private GameObject mode;
	[SerializeField]
	private UIGrid grid;
	
	//读取数据
	System.Collections.Generic.List<string[]> rewards = new System.Collections.Generic.List<string[]>();
	

	
	public void OnOpenDe(int _count)
	{
		if(rewards.Count == 0)
		{
			// Loaded only on first use, and again only if the list is still empty.
			InitDatas();
		}
		
		// An index outside the parsed groups returns before the panel opens.
		if(_count < 0 || _count >= rewards.Count)
		{
			return;
		}
		
		pGameObject.SetActive(true);
		
		
		// Old icons are removed so that a second open does not stack them.
		Global.DestroyChild(grid.transform);
		
		string[] rewardsCurrent = rewards[_count];
		for(int i = 0; i < rewardsCurrent.Length; i++)
		{
			GameObject go = Instantiate(mode) as GameObject;
			go.SetActive(true);
			go.transform.parent = grid.transform;
			// Scale is reset after re-parenting.
			go.transform.localScale = Vector3.one;
			
			UISprite ico = go.GetComponent<UISprite>();
			UIUtilities.LoadIcon(ico, rewardsCurrent[i]);
			UIUtilities.EnlargeUIWidgetIn(ico, 80);
		}
		
		grid.Reposition();
	}
	
	public void OnCloseDe()
	{
		pGameObject.SetActive(false);
	}
	
	private void InitDatas()
	{
		string rewardsPath = Config.Systems.GetSystemConfig("TaskScroeGiftReward");
		string[] rs = rewardsPath.Split(';');
		for(int i = 0; i < rs.Length; i++)
		{
			rewards.Add( rs[i].Split(','));
		}
	}
}
}
