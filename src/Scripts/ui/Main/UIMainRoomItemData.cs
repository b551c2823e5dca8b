/*
 * Wraps a GameRoom for the scroll list, keying each entry by the room's number.
 */
using LorvaTo.Server.Shared;

namespace UI
{
    public class UIMainRoomItemData : IUIScrollItemData
    {
        public GameRoom packageData;


        public UIMainRoomItemData(GameRoom _data)
        {
            this.packageData = _data;
            this.IDData = _data.No;
        }


        public int IDScroll { get; set; }

        public string IDData { get; set; }
    }
}
