/*
 * Connects a PlayerController to Photon for race lifecycle events. On the owning client it
 * subscribes to the controller's PlayerEvent and turns pickup, ready, in-scene and finish events
 * into custom server operations or RPCs to the other clients. On remote copies, the RPC methods
 * replay ready and finish on the local controller. Registration with GameManager happens in Awake
 * and is undone in OnDestroy, and both happen only in network games.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LorvaTo.Server.Shared;
using UnityEngine;

public class PlayerControllerNetworkHelper : Photon.MonoBehaviour {
    public PlayerController Controller;
    /// <summary>
    /// Records whether Awake subscribed to PlayerEvent, so OnDestroy removes the handler only when
    /// it was added.
    /// </summary>
    private bool IsMineNetworkView;
    private Dictionary<byte, object> pickupPropsParams = new Dictionary<byte, object>();

    private void Awake() {
        if (GameManager.IsNetworkGame) {
            GameManager.RegisterNetworkMessage(this);

            if (photonView.isMine) {
                IsMineNetworkView = true;
                Controller.PlayerEvent += PlayerEventHandler;
            }
        }
    }

    private void OnDestroy() {
        if (GameManager.IsNetworkGame) {
            GameManager.UnregisterNetworkMessage(this);

            if (IsMineNetworkView) {
                Controller.PlayerEvent -= PlayerEventHandler;
            }
        }
    }
    
    /// <summary>
    /// Runs only on the owning client, because Awake subscribes it only when photonView.isMine.
    /// </summary>
    public void PlayerEventHandler(PlayerEventType eventType) {
        switch (eventType) {
        case PlayerEventType.PickupProps:
            OpPickup();
            break;
        // Ready goes two ways: other clients are told by the RPCReady RPC, and the server gets
        // operation 114.
        case PlayerEventType.Ready:
            // notify other player that I'm ready
            photonView.RPC("RPCReady", PhotonTargets.Others);

            // send operation to server that I'm ready
            OpReadyForStartRace();
			break;
        case PlayerEventType.InScene:
            OpPlayerInScene();
            break;
		case PlayerEventType.FinishRace:
			// The finish time is passed along so that each remote copy calls FinishRaceInternal
			// with the owner's time rather than its own.
			photonView.RPC("RPCPlayerFinishRace", PhotonTargets.Others, Controller.Player.FinishTime);
			break;
        }
    }

    public void OpPickup() {
        // Each Op method sends a custom operation code with no parameters and sendReliable set to
        // true.
        PhotonNetwork.networkingPeer.OpCustom((byte)117, null, true);
    }

    public void OpPlayerInScene() {
        PhotonNetwork.networkingPeer.OpCustom((byte)120, null, true);
    }

    public void OpReadyForStartRace() {
        PhotonNetwork.networkingPeer.OpCustom((byte)114, null, true);
    }

    #region RPC Functions
    // RPC functions run on remote instance
	[RPC]
	public void RPCPlayerFinishRace(float raceTime) {
		// Runs on remote copies and applies the owner's reported finish time to this copy's
		// controller.
		Controller.FinishRaceInternal(raceTime);
	}

    // RPC functions run on remote instance
    [RPC]
    public void RPCReady() {
        Controller.Ready();
    }
    #endregion
}
