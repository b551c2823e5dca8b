/*
 * Draws one row of the friend picker. When tapped, it hands the friend's peopleInfo id and name to
 * UISelecteFriend.SOnSelected, which fires the picker's callback and closes it. The reported name
 * comes from peopleInfo, while the displayed name comes from packageData.name.
 */
using UnityEngine;
using LorvaTo.Ragerun;

namespace UI
{
    public class UISelecteFriendItem : UIScrollItem
    {
        public UICommunicationData data { get { return (UICommunicationData)itemData; } }
        public UISprite head;
        public UISprite statu;
        public UISprite medal;
        public UILabel names;
        public void OnSelected()
        {
            UISelecteFriend.SOnSelected(data.packageData.peopleInfo.id, data.packageData.peopleInfo.name);
        }

        protected override void fcSetItem()
        {
            statu.spriteName = data.packageData.peopleInfo.statuName;
            statu.MakePixelPerfect();
            names.text = data.packageData.name;
            head.LoadIcon(data.packageData.head);
            medal.LoadMedalIcon(data.packageData.peopleInfo.grade);
            medal.MakePixelPerfect();
        }
    }

}
