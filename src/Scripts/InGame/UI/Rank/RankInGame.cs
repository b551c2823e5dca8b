/*
 * Shows the local player's current rank, rewriting the text only when the rank changes.
 */
using UnityEngine;

public class RankInGame : FrameRateMonoBehaviour {

	public GameManager Manager;
	public TextMesh RankText;
	/// <summary>
	/// Starts at -1, so the first DoUpdate with a player present writes the text unless the rank is
	/// itself -1.
	/// </summary>
	private int LastRank = -1;
	
	void Start () {
		if(Manager == null)
		{
			// Searches for the GameManager when none is assigned, and logs an error only if that
			// fails too.
			Manager = GameManager.FindGameManager();
		}
		if(Manager == null)
		{
			Debug.LogError("GameManager is not set!");
		}
	}
	
	protected override void DoUpdate () {
		if(Manager.MyPlayer != null && LastRank != Manager.MyPlayer.Player.Rank)
		{
			SetRank(Manager.MyPlayer.Player.Rank);
		}	
	}
	
	void SetRank(int rank)
	{
		RankText.text = string.Format(LorvaTo.Ragerun.GUIMessages.DialogCurrentRankFormat, rank);
		LastRank = rank;
	}
}
