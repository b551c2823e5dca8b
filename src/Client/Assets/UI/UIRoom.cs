/*
 * Switches the room screen between the hall view and the private room view, leaving one of the two
 * active.
 */
namespace UI
{
    using UnityEngine;

    public class UIRoom : UIViewController
    {

        public UIRoomHall hall;
        public UIRoomPrivate room;

        public void OnEnterHall()
        {
            hall.fcSetActive(true);
            room.fcSetActive(false);
        }

        public void OnEnterRoom()
        {
            hall.fcSetActive(false);
            room.fcSetActive(true);
        }
    }
}
