/*
 * Drives one player's marker in the race status display: head sprite and background, rank sprite,
 * and marks for the local player and for a player who has left. Name and distance are written to
 * both a left and a right label pair. Callers pick the visible side with ToggleLeftInfo and
 * ToggleRightInfo.
 */
using UnityEngine;
using LorvaTo.Server.Shared;

public class PlayerStatusItem : MonoBehaviour {
	
	public tk2dBaseSprite UserHead;
	
	public GameObject HeadsRange;
	
	public tk2dBaseSprite UserHeadBK;
	
	public GameObject HeadMask;
	
	public TextMesh PlayerNameLeft;
	public TextMesh DistanceLeft;
	public TextMesh PlayerNameRight;
	public TextMesh DistanceRight;
	
	public GameObject RightInfo;
	public GameObject LeftInfo;
	
	public tk2dSprite MyRank;
	public GameObject MyFlag;
	
	private void Awake()
	{
		// The right distance label starts hidden, though SetPlayerDistance still writes its text.
		DistanceRight.gameObject.SetActive(false);
	}
	
	public void SetHead(string userHeadName)
	{
		// Activates the head if the prefab left it hidden, so the first SetHead also shows it.
		if(!UserHead.gameObject.activeSelf){UserHead.gameObject.SetActive(true);}
		UserHead.SetSprite(userHeadName);
	}
	
	public void SetHeadsRange()
	{
		// Skips SetActive when the state already matches.
		if(HeadsRange.activeSelf) return;
		HeadsRange.SetActive(true);		
	}
	
	public void DisableHeadsRange()
	{
		if(!HeadsRange.activeSelf) return;
		HeadsRange.SetActive(false);		
	}
	
	public void SetRedHeadBackGround()
	{
		UserHeadBK.SetSprite("mine");		
	}
	
	public void SetBlueHeadBackGround()
	{
		UserHeadBK.SetSprite("diren");	
	}
	
	public void SetMyRank(string rank)
	{
		MyRank.SetSprite(rank);
	}
	
	public void SetPlayerName(string _playerName)
	{
		PlayerNameLeft.text = _playerName;
		PlayerNameRight.text = _playerName;
	}
	
	public void SetPlayerDistance(string _distance)
	{
		DistanceLeft.text = _distance;
		DistanceRight.text = _distance;
	}
	
	public void SetNameColor(Color color)
	{
		PlayerNameLeft.color = color;
		PlayerNameRight.color = color;
	}
	
	public void SetDistanceColor(Color color)
	{
		DistanceLeft.color = color;
		DistanceRight.color = color;
	}
	
	/// <summary>
	/// Unlike SetNameColor and SetDistanceColor, colours only the left labels.
	/// </summary>
	public void SetTextColor(Color color)
	{
		DistanceLeft.color = color;
		PlayerNameLeft.color = color;
	}
	
	public void SetItemState(bool flag)
	{
		gameObject.SetActive(flag);
	}
	
	public void ToggleLeftInfo(bool flag)
	{
		ToggleInfoText(LeftInfo, flag);
	}
	
	public void ToggleRightInfo(bool flag)
	{
		ToggleInfoText(RightInfo, flag);
	}
	
	private void ToggleInfoText(GameObject go, bool flag)
	{
		go.SetActive(flag);
	}
	
	public void SetUserLeftState()
	{
		HeadMask.SetActive(true);
		// Darkens the head to black at 110/255 (about 43%) opacity, together with the mask.
		UserHead.color = new Color(0.0f,0.0f,0.0f,0.43137255f);
	}
	
	public void SetFlag2User()
	{
		MyFlag.SetActive(true);
	}
}
