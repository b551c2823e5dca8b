/*
 * Draws one row of the world ranking list from a MomoWorldRankPlayer. fcSetItem shows a medal
 * sprite for ranks 1 to 3 or digit sprites for other ranks, then fills in name, level and score.
 * It styles the row blue with a self background when the row's RoleId matches the logged-in
 * player. UIRankData is the list item that holds the record, with IDData taken from its RoleId.
 */
using UnityEngine;
using LorvaTo.Client;

namespace UI
{
    public class UIRankDataItem : UIScrollItem
    {
        private const string BACK_GROUND = "UIWorldRank_Back_ScendBack";
        private const string BACK_GROUND_SELF = "UIWorldRank_Back_ScendBackSelf";
        public UILabel uilName;
        public UILabel uilGrade;
        public UILabel uilScore;

        public UISprite uisRankIcon;
        public UISprite uisBackground;
        public UISprite[] uisRankNumber;

        /// <summary>
        /// Default gradient colours in 0 to 255 RGB: this pair is for other players, and the SELF
        /// pair is for the player's own row.
        /// </summary>
        private readonly Color TOP_COLOR = new Color(214 / 255.0f, 94 / 255.0f, 37 / 255.0f);
        private readonly Color BOTTOM_COLOR = new Color(127 / 255.0f, 54 / 255.0f, 19 / 255.0f);

        private readonly Color SELF_TOP_COLOR = new Color(37 / 255.0f, 154 / 255.0f, 202 / 255.0f);
        private readonly Color SELF_BOTTOM_COLOR = new Color(5 / 255.0f, 82 / 255.0f, 95 / 255.0f);




        /// <summary>
        /// Casts the base item data, so a different data type throws InvalidCastException.
        /// </summary>
        public UIRankData data
        {
            get
            {
                return (UIRankData)this.itemData;
            }
        }

        protected override void fcSetItem()
        {
            // Every rank display part is reset first so no medal or digits from an earlier call
            // remain; the switch then turns on only what this rank needs.
            uisRankIcon.enabled = true;
            uisRankNumber[0].enabled = false;
            uisRankNumber[1].enabled = false;
            uisRankNumber[2].enabled = false;

            uisRankIcon.MakePixelPerfect();
            int rank = data.packageData.Rank;
            switch (rank)
            {
                case 1:
                    uisRankIcon.spriteName = "UIWorldRank_Icon_Rank1";
                    break;

                case 2:
                    uisRankIcon.spriteName = "UIWorldRank_Icon_Rank2";
                    break;

                case 3:
                    uisRankIcon.spriteName = "UIWorldRank_Icon_Rank3";
                    break;

                default:
                    uisRankIcon.enabled = false;
                    fcSetRankNumber(data.packageData.Rank);
                    break;
            }


            uilName.text = data.packageData.Name.ToString();
            uilGrade.text = data.packageData.Level.ToString();
            uilScore.text = data.packageData.Score.ToString();

            // Both branches set every gradient and the background, so styling from an earlier call
            // never carries over; the own row also swaps in the local player name.
            if (data.packageData.RoleId.Equals(MomoClient.Instance.CurrentUser.PlayerInfo.Id))
            {
                //因为在活动中提交的排名数据的名称，与本地服务器的名称不一样  ，所以显示更改为本地服务器的名称
                uilName.text = MomoClient.Instance.CurrentUser.PlayerInfo.Name;

                uilName.gradientTop = SELF_TOP_COLOR;
                uilName.gradientBottom = SELF_BOTTOM_COLOR;

                uilGrade.gradientTop = SELF_TOP_COLOR;
                uilGrade.gradientBottom = SELF_BOTTOM_COLOR;

                uilScore.gradientTop = SELF_TOP_COLOR;
                uilScore.gradientBottom = SELF_BOTTOM_COLOR;

                uisBackground.spriteName = BACK_GROUND_SELF;
            }
            else
            {
                uilName.gradientTop = TOP_COLOR;
                uilName.gradientBottom = BOTTOM_COLOR;

                uilGrade.gradientTop = TOP_COLOR;
                uilGrade.gradientBottom = BOTTOM_COLOR;

                uilScore.gradientTop = TOP_COLOR;
                uilScore.gradientBottom = BOTTOM_COLOR;

                uisBackground.spriteName = BACK_GROUND;
            }
        }

        /// <summary>
        /// Below 10 a single digit sprite is used. Otherwise the tens go in slot 1 and the units in
        /// slot 2, so rank 47 shows RankNum4 then RankNum7.
        /// </summary>
        void fcSetRankNumber(int _rank)
        {
            string icon = "UIWorldRank_Icon_RankNum";

            if (_rank < 10)  //0-9
            {
                uisRankNumber[0].enabled = true;
                uisRankNumber[0].spriteName = icon + _rank;

            }
            else //大于10
            {
                uisRankNumber[1].enabled = true;
                uisRankNumber[2].enabled = true;

                int low = _rank / 10;
                int high = _rank % 10;

                uisRankNumber[1].spriteName = icon + low;
                uisRankNumber[2].spriteName = icon + high;

            }
        }
    }


    /// <summary>
    /// The constructors set IDData from the record's RoleId, from a given string, or to empty; only
    /// the first sets packageData.
    /// </summary>
    public class UIRankData : IUIScrollItemData
    {
        public MomoWorldRankPlayer packageData;

        public bool IsSelected;
        public bool isUnlock;
        public UIRankData(MomoWorldRankPlayer data)
        {
            packageData = data;
            IDData = data.RoleId.ToString();
        }

        public UIRankData(string _iddata)
        {
            IDData = _iddata;
        }

        public UIRankData()
        {
            IDData = string.Empty;
        }


        //IUIScrollItemData接口属性实现

        public int IDScroll { get; set; }
        public string IDData { get; set; }
    }

}
