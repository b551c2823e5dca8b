/*
 * Fills settlement rows by finishing order. ShowSettlement activates the row at a rank index and
 * colours its name. ShowResult fills in that row's amounts and marks it failed when needed.
 * Indexes outside the Settlements array are ignored.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Server.Shared;
using LorvaTo.Ragerun;

public class RaceSettlementManager : MonoBehaviour {

	public GameObject TextSucc;
	public GameObject TextFail;
	
	public SettlementItem[] Settlements;
	
	public void ShowPlayerSuccText()
	{
		TextSucc.SetActive(true);
	}
	
	public void ShowPlayerFailText()
	{
		TextFail.SetActive(true);
	}
	
	public void ShowSettlement(int rank, Player player)
	{
		if (IsValidRankIndex(rank))
		{
			Settlements[rank].gameObject.SetActive(true);
			Settlements[rank].SetInfo(player);
		}
	}
	
	public void ShowResult(int index, MomoPlayerGameResult result)
	{
		if(IsValidRankIndex(index))
		{
			Settlements[index].SetResult(result);
			Settlements[index].ShowUpEffect(result);
			// Looks the controller up by result.Rank, not by the index argument.
			PlayerController playerController = GameManager.Instance.GetPlayerByRank(result.Rank);

			// An AI player fails only if it has not crossed the finish line and its behaviour is
			// disabled. Everyone else, including when no controller is found, fails on any status
			// other than Completed.
			if(playerController != null && playerController.IsAI)
			{
				if (!playerController.HasPassedFinishingLine && playerController.HasDisableBehaviour)
				{
					Settlements[index].ShowItemFailedText();
				}
			}
			else 
			{
				if(result.Status != MomoPlayerGameStatus.Completed)
				{
					Settlements[index].ShowItemFailedText();
				}
			}
		}
	}
	
	private bool IsValidRankIndex(int rank)
	{
		return rank >= 0 && rank < Settlements.Length;
	}
}
