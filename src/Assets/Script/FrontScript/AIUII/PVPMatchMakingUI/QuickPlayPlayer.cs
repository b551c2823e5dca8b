/*
 * Represents one player in a quick-play lobby as a Photon networked object. On Start it reads the
 * player's character, role id, name and level from the view's instantiation data and registers
 * with the current QuickPlayVC; on destroy it unregisters. Emojis go out by RPC to every client,
 * and each client resolves the target and hands both to the cbEmoji callback. A position set
 * through MasterSetPosition reaches every copy of the object. The owning client then rebroadcasts
 * a buffered update, so players who join later also get it.
 */
using LorvaTo.Ragerun;
using UnityEngine;

namespace UI
{
	public class QuickPlayPlayer : Photon.MonoBehaviour
	{
	    public string Name { get; private set; }
	    public string Level { get; private set; }
	    public string RoleId { get; private set; }
		public string Character { get; private set; }
		public bool IsMine { get; private set; }
		/// <summary>
		/// Needs both _IsInGame and _PlayerObjectAwaken, and Start sets the latter only as its last
		/// step.
		/// </summary>
		public bool IsInGame { get { return _IsInGame && _PlayerObjectAwaken; } }
		public int Position { get; private set; }
		
		public UICallBack cbEmoji;
		
		private bool _IsInGame;
        public QuickPlayVC QuickPlay;
		bool _PlayerObjectAwaken;

        /// <summary>
        /// Static, so the analytics event below fires once per process, not once per player.
        /// </summary>
        static private bool FirstEmoji = true;

	    // Use this for initialization
		void Start ()
		{
		    QuickPlay = QuickPlayVC.CurrentInstance;

			IsMine = photonView.isMine;
            // Instantiation data layout: index 0 is the character, 1 the role id, 2 the name and 3
            // the level.
            if (photonView.instantiationData != null && photonView.instantiationData.Length >= 3)
            {
                Character = photonView.instantiationData[0].ToString();
                RoleId = photonView.instantiationData[1].ToString();
                Name = photonView.instantiationData[2].ToString();
                Level = photonView.instantiationData[3].ToString();
            }
            else
            {
                Debug.LogError("Invalid player data");
                UINetworkHelper.CurrentInstance.LeaveGame();
                UIManager.SPopViewController();
            }  
            // Ownership is also checked against the logged-in player's id. A view that Photon
            // reports as ours but that carries another role id is treated as remote.
            if(!RoleId.Equals(LorvaTo.Client.MomoClient.CurrentPlayer.Id) )
            {
                IsMine = false;
            }
			name = RoleId; // good for debugging;
            QuickPlay.PlayerEntered(this);
			// Only the local player signals readiness for the game.
			if (IsMine)
			{
				SetInGame ();
			}
			_PlayerObjectAwaken = true;
		}
		
		void OnDestroy()
		{
            if (QuickPlay != null)
            {
                QuickPlay.PlayerLeft(this);
            }
		}
		
		public bool IsMaster()
		{
			// Requires both that the view's owner is the master client and that this is the local
			// player. On other clients, a remote master's object therefore returns false.
			return photonView.owner.Equals(PhotonNetwork.masterClient) && IsMine;
		}

        public void DoEmoji(string emojiName, UIOnlineGamePlayerInfo target)
        {
            if (FirstEmoji)
            {
                GameAnalytics.PublishEvent("n_emoji");
                FirstEmoji = false;
            }

            // PhotonTargets.All includes the sender, so the local client shows its own emoji
            // through the same RPC. A missing target is sent as an empty string, which RPCEmoji
            // lets through.
            photonView.RPC("RPCEmoji", PhotonTargets.All, emojiName,
                target != null ? target.playerIndex : string.Empty);
        }
		
		[RPC]
		void RPCEmoji(string emojiName, string id)
		{
		    // An empty id passes this check and is looked up by FindPlayerById as is.
		    if (string.IsNullOrEmpty(emojiName) ||  id == null)
		    {
		        return;
		    }
            ShowEmoji(emojiName, QuickPlayVC.CurrentInstance.FindPlayerById(id));
		}

        public void ShowEmoji(string emojiName, QuickPlayPlayer target)
        {
            if (cbEmoji != null)
            {
                cbEmoji(emojiName, target);
            }
        }
		
		public void MasterSetPosition(int position) 
		{
			// Calling RPC will fail due to queuing issues (MasterClient is client with player object)
			photonView.RPC("RPCMasterSetPosition", PhotonTargets.Others, position);
		    // The local call covers this client's copy, because the RPC goes to Others only.
		    RPCMasterSetPosition(position);
			Position = position;
		}

		[RPC]
		void RPCMasterSetPosition(int position)
		{
		    // Only the client that owns this player object rebroadcasts, so the position is
		    // announced once.
		    if (photonView.isMine)
		    {
                SendPositionUpdate(position);
		    }
		}
		
		public void SendPositionUpdate(int position)
		{
            // OthersBuffered keeps the call in the room buffer, so players joining later still
            // receive the position. The local call applies it here, since Others excludes the
            // sender.
            photonView.RPC("RPCUpdatePosition", PhotonTargets.OthersBuffered, position);
            RPCUpdatePosition(position);
		}

		public void SetInGame()
		{
			UINetworkHelper.EventPlayerReadyForGame();
		}
		
		[RPC]
		void RPCUpdatePosition(int position)
		{
			Position = position;
		 	if (IsMine)
			{
				// Stored one-based: position 0 becomes InitialPosition 1.
				Global.InitialPosition = Position + 1;
			}
		}
	}
}
