/*
 * Renders one row of the main room list from a GameRoom snapshot and handles the tap that joins
 * that room. fcSetItem copies the room's number, map sprite, game-type sprite, lock icon, player
 * count, master name and title into the widgets, then re-stretches the layout against the shared
 * base stretch. OnEnterRoom stores the room name and then does one of three things: it opens the
 * password prompt with EnterGameRoom as the callback, it shows an already-started dialog, or it
 * calls EnterGameRoom directly. EnterGameRoom checks the typed password when the room needs one,
 * then hands the stored name to JoinOrCreateGame and pushes the join view.
 */
using System;
using UnityEngine;
using LorvaTo;
using LorvaTo.Ragerun;
using LorvaTo.Server.Configs;
using LorvaTo.Server.Shared;

namespace UI
{
    public class UIMainRoomItem : UIScrollItem
    {
        private const string TEAM_GAME = "Atlas004_082";
        private const string MIX_GAME = "Atlas004_081";
        private const string IN_GAME = "Atlas004_160";
        private const string PEOPLE_FORMAT = "{0}/{1}";
        /// <summary>
        /// The map sprite name is the room's Map value with Show appended, so a Map value X yields
        /// the sprite XShow.
        /// </summary>
        private const string MAP_FORMAT = "{0}Show";

        [SerializeField]
        private UISpriteNumber numbers;
        public UIStretch background;
        public UISprite selectMap;
        public UISprite selectType;
        public GameObject locked;
        public UIAdjust[] adjusts;
        public UILabel people;
        public UILabel roomName;
        public UILabel roomContent;

        /// <summary>
        /// The room name is captured when the tap is handled; EnterGameRoom reads it later,
        /// including when it runs as the password prompt's callback.
        /// </summary>
        private string currentEnterName = string.Empty;


        public UIMainRoomItemData data
        {
            get
            {
                // This assumes the list was filled with UIMainRoomItemData; any other item type
                // makes the cast throw.
                return (UIMainRoomItemData)(object)this.itemData;
            }
        }


        protected override void fcSetItem()
        {
            UIMainRoomItemData _data = this.data;

            this.numbers.Init(_data.packageData.No);
            this.selectMap.spriteName = string.Format(MAP_FORMAT, _data.packageData.Map);
            this.selectType.spriteName = _data.packageData.GameType == GameType.Team ? TEAM_GAME : MIX_GAME;
            // In-race overrides the team or mixed sprite chosen above, so a running team room
            // shows the in-game sprite.
            if (_data.packageData.IsInRace)
            {
                this.selectType.spriteName = IN_GAME;
            }
            this.locked.SetActive(_data.packageData.NeedPassword);
            // For example, 3 current players in a room of 8 shows 3/8.
            this.people.text = string.Format(PEOPLE_FORMAT, _data.packageData.CurrentPlayers, _data.packageData.MaxPlayers);
            this.roomName.text = _data.packageData.MasterName;
            this.roomContent.text = _data.packageData.Title;
            this.AdjustWorking();
        }

        public void OnEnterRoom()
        {
            this.currentEnterName = data.packageData.Name;
            // Password rooms go to the prompt first even when already in a race; the race check
            // below runs only for open rooms.
            if (data.packageData.NeedPassword)
            {
                UIMain.SOnEnterRoomNeedPassword(new UICallBack(EnterGameRoom));
                return;
            }
            if (data.packageData.IsInRace)
            {
                DialogWindow.SShowSimpleDialog(GUIMessages.DialogAlreadyStart, true);
                return;
            }
            EnterGameRoom(null);
        }

        public void AdjustWorking()
        {
            this.background.container = UIMain.SGetBaseStretch();
            // With no base stretch available, the layout is left untouched and the background
            // keeps a null container.
            if (this.background.container == null)
            {
                return;
            }
            this.background.Working();
            for (int i = 0; i < this.adjusts.Length; i++)
            {
                this.adjusts[i].Working();
            }
        }

        private void EnterGameRoom(object[] _os)
        {
            if (data.packageData.NeedPassword)
            {
                // A prompt result with no arguments makes the call do nothing, and no dialog is
                // shown.
                if (_os == null
                || _os.Length == 0)
                {
                    return;
                }
                string _passwordOfTyped = _os[0].ToString();
                // This is an exact, case-sensitive ordinal comparison against the room's stored
                // password.
                if (!_passwordOfTyped.Equals(data.packageData.Password))
                {
                    DialogWindow.SShowSimpleDialog(GUIMessages.DialogErrorPassword, true);
                    return;
                }
            }
            // Both static fields are set before the push, so they are in place when the join view
            // opens.
            JoinOrCreateGame.TargetRoom = this.currentEnterName;
            JoinOrCreateGame.Action = JoinGameAction.JoinExistingRoom;
            UIManager.SPushViewController("UIWJoinGame", true);
        }
    }
}
