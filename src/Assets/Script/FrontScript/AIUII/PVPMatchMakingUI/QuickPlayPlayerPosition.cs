/*
 * Drives one seat slot in the quick-play lobby UI. Binding a QuickPlayPlayer loads that player's
 * character model, parents it under MainImage and fills in the name, master icon and level digits.
 * Rebinding replaces the previous model, and binding null tears the slot down and fires
 * cbOnUnistall. SetEmoji runs as a coroutine, waiting until a player is bound before attaching the
 * emoji callback to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorvaTo;
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UnityEngine;

namespace UI
{
    public class QuickPlayPlayerPosition : MonoManager
    {
		string ModeName = string.Empty;

        public QuickPlayPlayer Player { get; private set; }
        public Transform MainImage;
        public UILabel NameLabel;
        public UITexture MasterIcon;

        public UISprite uisOneGrade;
        public UISprite uisTwoGrade1;
        public UISprite uisTwoGrade2;

        public GameObject LastMode;
        public UICallBack cbOnUnistall;
		private bool isChating;
        private void fcCloseMode(object[] _o)
        {
            DestroyLastMode();
        }
		
		public IEnumerator SetEmoji(UICallBack _cb)
		{
			// Checks once per frame, so the callback is attached in the first frame after
			// SetPlayer has bound a player.
			while(this.Player == null)
			{
				yield return null;
			}
			this.Player.cbEmoji = _cb;
		}
		
        public void SetPlayer()
        {
            // Rebinds the current player and reloads its model; with no player bound this unbinds
            // the slot.
            SetPlayer(Player, null);
        }
		QuickPlayPlayer tempPlayer;
        UICallBack uiCallback;
        public void SetPlayer(QuickPlayPlayer player, UICallBack _cb)
        {
            if (player == null)
            {
                UnboundPlayer();
                return;
            }

      
            uiCallback = _cb;
			tempPlayer = player;
            // The body is loaded synchronously and passed straight to the callback, so tempPlayer
            // and uiCallback are already set when it runs.
            LoadBodyCallback(ResourceLoader.LoadBody(player.Character));

        }

        private void LoadBodyCallback(UnityEngine.Object obj)
        {
            lock (this)
            {
				GameObject randomCharacter = Instantiate(obj) as GameObject;
				// If instantiation fails the old model stays in place, but Player is still updated
				// below.
				if (randomCharacter)
				{
					ModeName = tempPlayer.Character;
					randomCharacter.name = ModeName;
					randomCharacter.transform.parent = MainImage;
					randomCharacter.transform.localPosition = Vector3.zero;
					randomCharacter.transform.localRotation = new Quaternion();
					// A z scale of 0 flattens the model along its depth axis.
					randomCharacter.transform.localScale = new Vector3(25, 25, 0);
					// The previous model is destroyed only once the new one exists, and the new
					// one then becomes LastMode.
					DestroyLastMode();
					LastMode = randomCharacter;

                    if (uiCallback != null)
                    {
                        uiCallback += fcCloseMode;
                    }
				}
                    
                Player = tempPlayer;
                UpdateMaster();

            }
        }
		
		public void UpdateMaster()
		{
            if (Player != null)
            {
                fcSetActive(true);
				
                if (Player.IsMaster())
					MasterIcon.enabled = true;
				else
					MasterIcon.enabled = false;
                NameLabel.text = Player.Name;

                // int.Parse throws a FormatException if Level is not numeric.
                int th = int.Parse(Player.Level);
                // Levels are drawn with digit sprites. Level 7 uses one sprite,
                // UIMultiplayer_Number_7, while 27 uses two, UIMultiplayer_Number_2 and
                // UIMultiplayer_Number_7.
                if (th < 10)
                {
                    uisOneGrade.enabled = true;
                    uisTwoGrade1.enabled = false;
                    uisTwoGrade2.enabled = false;
                    uisOneGrade.spriteName = "UIMultiplayer_Number_" + th;
                }
                else
                {
                    uisOneGrade.enabled = false;
                    uisTwoGrade1.enabled = true;
                    uisTwoGrade2.enabled = true;
                    uisTwoGrade1.spriteName = "UIMultiplayer_Number_" + th/10;
                    uisTwoGrade2.spriteName = "UIMultiplayer_Number_" + th%10;
                }
            }
            else
            {
				fcSetActive(false);
            }

		}
		
		public void UnboundPlayer()
		{
			DestroyLastMode();
            Player = null;
			// The whole slot object is deactivated here, rather than only its content being hidden
			// through fcSetActive.
			gameObject.SetActive(false);
            if (cbOnUnistall != null)
            {
                cbOnUnistall(null);
            }
		}
		
		void DestroyLastMode()
		{
			if (LastMode)
			{
				LastMode.renderer.enabled = false;
				LastMode.SetActive(false);
				// DestroyImmediate removes the model at once rather than at frame end, so it
				// cannot linger next to its replacement. The renderer and active flag are switched
				// off first.
				DestroyImmediate(LastMode);
				LastMode = null;
			}
		}
    }
}
