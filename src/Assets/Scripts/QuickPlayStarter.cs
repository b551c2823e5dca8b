/*
 * Adds AI players to the current room one at a time once the room switches to an AI game, unless
 * the master has already started the game or the room disallows AI. Awake subscribes to the room's
 * SwitchedToAIGame event only when adding is allowed at that moment. StartGame then spawns AI
 * players through the room and the network helper, half a second apart, and checks the stop
 * condition again before each one. The master's start-game event sets the flag that halts further
 * additions.
 */
using UnityEngine;
using System.Collections;
using LorvaTo.Ragerun;
using LorvaTo.Client;
using LorvaTo.Server;
using UI;

public class QuickPlayStarter : MonoBehaviour
{
	const int MAX_WAIT_TIME = 10;

	bool hasEnoughWaiting;
	float waitingTime, waitedTime;
	bool processStarted;
	bool gameStarting;
	bool receivedStartGame;

	System.Collections.Generic.List<AIInfo> AIs = new System.Collections.Generic.List<AIInfo> ();
	WaitForSeconds waiter = new WaitForSeconds (1f);

	void Awake ()
	{
		// When stopping already applies here, no subscription is made, so the room can never
		// trigger StartAIGame for this component.
		if (ShouldStopAIPlayer) {
			processStarted = true;
		} else {
			Global.CurrentRoom.SwitchedToAIGame += this.StartAIGame;
		}
	}

	void Start ()
	{
		UINetworkHelper.RegisterNetworkCallbacks (gameObject);
		UINetworkHelper.CurrentInstance.MasterStartedGame += this.HandleMasterStartedGame;
	}

	void HandleMasterStartedGame (string map, string playerList)
	{
		receivedStartGame = true;
	}

	void OnDestroy ()
	{
		UINetworkHelper.RemoveNetworkCallbacks (gameObject);

		if (Global.CurrentRoom != null) {
			Global.CurrentRoom.SwitchedToAIGame -= this.StartAIGame;
		}
	}

	IEnumerator GameCheck ()
	{
		while (true) {
			if (PhotonNetwork.room.playerCount > 1) {
				waitedTime = 0;
			}

			waitedTime++;

			yield return waiter;

			if (waitedTime >= waitingTime) {
				break;
			}
		}
		hasEnoughWaiting = true;
	}

	void StartAIGame ()
	{
		StartCoroutine (StartGame ());
	}

	IEnumerator StartGame ()
	{
		gameStarting = true;
		// One seat is kept for the local player, so a maximum of 4 players gives 3 attempts.
		int aiCount = GameSettings.GetMaxPlayers () - 1;
		int actualAiCount = 0;
		for (int i = 0; i < aiCount; i++) {
			if (ShouldStopAIPlayer) {
				break;
			}

			if (EnterOnePlayer () != null) {
				actualAiCount++;
			}

			yield return new WaitForSeconds (0.5f);
		}
	}

	bool ShouldStopAIPlayer {
		get {
			// Either condition is enough to stop: a started game or a room that no longer allows
			// AI.
			return receivedStartGame || !Global.CurrentRoom.AllowAI;
		}
	}

	GameObject EnterOnePlayer ()
	{
		if (!receivedStartGame) {
			// Once the room reports a kicked AI player, no further AI players are added.
			if (!Global.CurrentRoom.IsAIPlayerKicked) {
				NetworkRoom.RoomPlayerInfo aiPlayer = Global.CurrentRoom.AddRandomAIPlayer ();
				if (aiPlayer != null) {
					aiPlayer.SceneObject = UINetworkHelper.CurrentInstance.SpawnPlayer (aiPlayer.Character,
						                       aiPlayer.RoleId,
						                       aiPlayer.Name,
						                       aiPlayer.Data.Level.ToString (),
						                       false);
				}
			}

		}
		return null;
	}
}
