/*
 * Drives the in-race ranking list, pairing each entry of GameManager.PlayerRanks with the
 * PlayerRankItem at the same index. Init clears and hides every item, then Refresh shows one item
 * per ranked player and plays its slide-in tween once the player is in the game. DoUpdate keeps
 * calling Refresh until every ranked player has tweened. It also always calls UpdatePlayerInfo,
 * which recolours each item, sets its name and points the player's prop icons at it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LorvaTo.Ragerun;
using LorvaTo.Server.Shared;


public class PlayerRankItemManager : FrameRateMonoBehaviour
{

    public List<PlayerRankItem> playerRankItems = new List<PlayerRankItem>();

    private GameManager GameManager;

    /// <summary>
    /// Number of items whose slide-in tween has been played.
    /// </summary>
    private int HasTweenedCount;

    private bool CanStartUpdate = true;

    private StringBuilder builder = new StringBuilder();

    // Use this for initialization
    void Start()
    {
        GameManager = GameManager.FindGameManager();
        Init();
    }

    void Init()
    {
        foreach (var playerRankItem in playerRankItems)
        {
            playerRankItem.PlayerName.text = string.Empty;
            playerRankItem.gameObject.SetActive(false);
        }

        Refresh();
    }

    void Refresh()
    {
        // The check comes before the loop, so one more Refresh runs after the last tween. With 3
        // players, the call that tweens the third raises the count to 3, and the following call
        // turns updates off.
        if (HasTweenedCount >= GameManager.PlayerRanks.Count)
            CanStartUpdate = false;

        for (int i = 0; i < GameManager.PlayerRanks.Count; i++)
        {
            // Indexes items by player position, so the list must hold at least as many items as
            // there are ranked players.
            playerRankItems[i].SetItemState(true);

            if (GameManager.PlayerRanks[i].IsInGame && !playerRankItems[i].HasTweened)
            {
                playerRankItems[i].TweenPosition.DOPlay();
                playerRankItems[i].HasTweened = true;
                HasTweenedCount++;
            }
        }
    }

    protected override void DoUpdate()
    {
        if (CanStartUpdate)
        {
            Refresh();
        }
        UpdatePlayerInfo();
    }

    void UpdatePlayerInfo()
    {
        int myIndex = 0;
        PlayerRankItem playerRank = null;

        for (int i = 0; i < GameManager.PlayerRanks.Count; i++)
        {
            Player player = GameManager.PlayerRanks[i];

            // myIndex always equals i here. Ranked players beyond the item count are skipped
            // instead of indexed.
            if (myIndex >= 0 && myIndex < playerRankItems.Count)
            {
                playerRank = playerRankItems[myIndex];

                // In normal games, blue marks the local player. In other game types, blue marks
                // group 1.
                if (Global.CurrentRoom.GameType == GameType.Normal)
                {
                    if (player.IsMine)
                    {
                        playerRank.SetBlueRankBG();

                        playerRank.SetPlayerName(player);
                    }
                    else
                    {
                        playerRank.SetRedRankBG();

                        playerRank.SetPlayerName(player);
                    }
                }
                else
                {
                    if (player.Group == 1)
                    {
                        playerRank.SetBlueRankBG();

                        playerRank.SetPlayerName(player);
                    }
                    else
                    {
                        playerRank.SetRedRankBG();

                        playerRank.SetPlayerName(player);
                    }
                }

                if (!player.HasLeftGame)
                {
                    // Re-pointed and refreshed on every update while the player is still in the
                    // game.
                    player.PropsIcons = playerRank.PlayerProps;
                    player.RefreshPropsIcons();
                }
                else if (!playerRank.HasLeft)
                {
                    playerRank.SetPlayerOffLine();
                    playerRank.HasLeft = true;
                }
            }

            myIndex ++;
        }
    }
}
