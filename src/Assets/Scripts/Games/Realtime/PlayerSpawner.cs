/*
 * Places the local player at its start position and spawns it, then fills the race with AI
 * players. Start reads the player's StartingPosition from the current room, turns it into a rank
 * and moves this spawner to the matching StartPlayer marker. It then calls SpawnPlayer, which
 * creates the player over the network or locally and finally calls CreateAI. AI players come
 * either from Global.AIs or from AIManager, and SpawnAIPlayer places each one at its own rank.
 */
using ExitGames.Client.Photon;
using LorvaTo.Ragerun;
using LorvaTo.Udid;
using LorvaTo.VersionChecker;
using UnityEngine;

public class PlayerSpawner : Photon.MonoBehaviour
{
	private GameObject startPositions;

	private void Start()
	{
		// Move spawn point to appropriate player position
		transform.position = GetRankPosition(GetPlayerPosition(GameManager.GetCurrentPlayerId()));
		// The marker position already has z at 0, but the fallback in GetRankPosition keeps the z
		// of the StartPositions object, so z is forced to 0 here.
		transform.position = new Vector3(transform.position.x, transform.position.y, 0);

		SpawnPlayer();
	}

	private void SpawnPlayer()
	{
		GameObject player = null;
		// Network games pass character, id, name and role id as instantiation data, in that order.
		// Local games set Global.NextSpawningPlayerId before Instantiate, so the id is already in
		// place while the prefab is created.
		if(Global.IsNetworkGame)
		{
			// Spawn using PhotonNetwork
			player = PhotonNetwork.Instantiate(ResourceLoader.PLAYERS_PREFAB_PATH, transform.position, transform.rotation, 0, new object[] { GameManager.GetCurrentPlayerCharacter(), GameManager.GetCurrentPlayerId(), GameManager.GetCurrentPlayerName(), GameManager.GetCurrentPlayerRoleId() }); //network call

			//Control the player
			PlayerController controller = player.GetComponent<PlayerController>();
			controller.SetMyPlayer();
		}
		else
		{
			// Spawn using Instantiate
			Global.NextSpawningPlayerId = GameManager.GetCurrentPlayerId();
			player = Instantiate(ResourceLoader.LoadPrefabFromCache("_Players", "Player"), transform.position, transform.rotation) as GameObject;
			if(Global.IsNoobGame)
			{
				// Noob games always show CharacterManager.NewbieCharacter instead of the player's
				// chosen character.
				player.GetComponent<CurrentCharacterSprite>().LoadCharacter(CharacterManager.NewbieCharacter);
			}
			else
			{
				player.GetComponent<CurrentCharacterSprite>().LoadCharacter(GameManager.GetCurrentPlayerCharacter());
			}

			//Control the player
			PlayerController controller = player.GetComponent<PlayerController>();
			controller.SetMyPlayer();
		}

		CreateAI();
	}

	private Vector3 GetRankPosition(int rank)
	{
		if(startPositions == null)
		{
			startPositions = GameObject.Find("StartPositions");
		}

		// Rank n maps to the child named StartPlayer n, so rank 3 finds StartPlayer3. If that
		// child is missing, the position of the StartPositions object is returned with its own z.
		Transform rankPos = startPositions.transform.FindChild(@"StartPlayer" + rank);
		if(rankPos != null)
		{
			Vector3 rankPosition = rankPos.position;
			rankPosition.z = 0;
			return rankPosition;
		}

		return startPositions.transform.position;
	}

	public PlayerController SpawnAIPlayer(AIInfo ai, int position)
	{
		Vector3 playerSpawnPos = GetRankPosition(position);
		// This is needed for the fallback case, where GetRankPosition returns the StartPositions
		// position with its z unchanged.
		playerSpawnPos.z = 0;
		GameManager.SetCache(ai.Id, ai.Data);
		Global.NextSpawningPlayerId = ai.Id;
		GameObject player = Instantiate(ResourceLoader.LoadPrefabFromCache("_Players", "Player"), playerSpawnPos, transform.rotation) as GameObject;

		PlayerController playerController = player.GetComponent<PlayerController>();
		playerController.SetPlayerId(ai.Id);
		// The AI's id serves as both its player id and its role id.
		playerController.Player.RoleId = ai.Id;
		playerController.Player.PlayerName = ai.Name;
		playerController.Player.SetCharacter(ai.Character);
		playerController.SetAIPlayer();
		player.GetComponent<CurrentCharacterSprite>().LoadCharacter(ai.Character);

		return playerController;
	}

	private int GetPlayerPosition(string userId)
	{
		// Users not found in the current room get rank 4. Otherwise the 0-based StartingPosition
		// becomes a 1-based rank, so 0 gives rank 1.
		int position = 4;
		NetworkRoom.RoomPlayerInfo pi = Global.CurrentRoom.GetPlayerByUserId(userId);
		if(pi != null)
		{
			position = pi.Data.StartingPosition + 1;
		}
		return position;
	}

	private void CreateAI()
	{
		AIInfo[] AIsToUse = Global.AIs;

		// An empty Global.AIs array is treated like no array, so random AIs are picked instead.
		if(AIsToUse != null && AIsToUse.Length == 0)
		{
			AIsToUse = null;
		}

		int AICount  = GameSettings.GetMaxPlayers() - 1;

		switch (Global.CurrentMap)
		{
            case "01_Newbie":
				AICount = 1;
				break;
            case "02_Newbie_02":
				AICount = 1;
				break;
            case "02_Newbie_01":
				AICount = 0;
				break;
		}

		// An explicit Global.AICount overrides both the max-players default and the newbie-map
		// counts above.
		if(Global.IsAICountSet)
		{
			AICount = Global.AICount;
		}

		if(AIsToUse == null)
		{
			AIsToUse = AIManager.GetRandomAI(Global.CurrentGameDifficulty, AICount);

			// Spawn using instantiate
			int aiBaseRank = 4 - AICount;
			for(int i = 0; i < AIsToUse.Length; i++)
			{
				SpawnAIPlayer(AIsToUse[i], aiBaseRank++);
			}
		}
		else
		{
			// Spawn using instantiate
			for(int i = 0; i < AIsToUse.Length; i++)
			{
				// Preset AIs take the rank stored for their id in the current room, or rank 4 if
				// the room doesn't list them.
				SpawnAIPlayer(AIsToUse[i], GetPlayerPosition(AIsToUse[i].Id));
			}
		}
	}
}
