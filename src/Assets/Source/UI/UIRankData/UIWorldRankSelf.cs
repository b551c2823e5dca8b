/*
 * Fills the player's own world-rank panel from a MomoWorldRankPlayer. A null record leaves the
 * panel untouched. Otherwise the panel is shown with the local player name, a rank sentence only
 * when Title is 9, and a head sprite and explanation chosen by Title.
 */
using LorvaTo.Client;

namespace UI
{
    public class UIWorldRankSelf : MonoManager
    {
		private const string RANK_HEAD = "UIWorldRank_Icon_Head";
		
		public UISprite uisHead;
        public UILabel uilUpBang;
        public UILabel uilExplain;
		public UILabel uilName;

        public UIWorldRankSelf()
        {
        }
		public void fcSetSelf(MomoWorldRankPlayer _data)
		{
			if(_data == null)
			{
				return;
			}
			this.gameObject.SetActive(true);
			//因为在活动中提交的排名数据的名称，与本地服务器的名称不一样  ，所以显示更改为本地服务器的名称
			this.uilName.text = MomoClient.Instance.CurrentUser.PlayerInfo.Name;
            
			if (_data.Title == 9)
			{
			    this.uilUpBang.text = "您排在第" + _data.Rank + "位";
			}
			else
			{
			    this.uilUpBang.text = "未上榜"; 
			}

            this.uisHead.spriteName = RANK_HEAD + _data.Title;
			this.uisHead.MakePixelPerfect();

            // Titles outside 1 to 9 use the first message, and Title 3 reads index 2.
            if (_data.Title < 1 || _data.Title > 9)
            {
                this.uilExplain.text = LorvaTo.Ragerun.GUIMessages.ArrayWorldRankNumber[0];
            }
            else
            {
                this.uilExplain.text = LorvaTo.Ragerun.GUIMessages.ArrayWorldRankNumber[_data.Title - 1];
            }
		}
    }

}
