/*
 * Holds the widgets of one row in the in-race rank list: background group colour, player name,
 * prop icons and offline look.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Server.Shared;

public class PlayerRankItem : MonoBehaviour {
	[Tooltip("the rank background")]
	public tk2dSlicedSprite RankBG;
	[Tooltip("the current prop of this player")]
	public tk2dSprite[] PlayerProps;
	public TextMesh PlayerName;
	public DG.Tweening.DOTweenAnimation TweenPosition;
	public bool HasTweened;
	public bool HasLeft;
	
	public void SetItemState(bool flag)
	{
		gameObject.SetActive(flag);
	}
	
	public void SetBlueRankBG()
	{
		RankBG.SetSprite("blueGroup");
	}
	
	public void SetRedRankBG()
	{
		RankBG.SetSprite("redGroup");
	}
	
	public void SetPlayerName(Player player)
	{
		PlayerName.text = player.PlayerName;
	}
	
	/// <summary>
	/// Turns on one prop slot per list entry, index for index, and names each sprite after the
	/// prop's enum value. The list must have no more entries than PlayerProps has slots; slots past
	/// the list keep their state.
	/// </summary>
	public void SetPlayerProps(List<PropsType> propsList)
	{
		int count = 0;
		for(int i = 0; i < propsList.Count; i++,count++)
		{
			PlayerProps[i].gameObject.SetActive(true);
			PlayerProps[i].SetSprite((propsList[count]).ToString());
		}
	}
	
	public void SetPlayerOffLine()
	{
		// Shows the player as offline by tinting the background black.
		RankBG.color = Color.black;	
	}
}
