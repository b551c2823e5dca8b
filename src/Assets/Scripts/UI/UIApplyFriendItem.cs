/*
 * Scroll row showing up to two players side by side from a UIApplyFriendItemData pair. Each half
 * has its own child object, action button, head, medal and name at index 0 or 1. Pressing an
 * action reports that half's index to UIApplyFriend and hides its button.
 */
using UnityEngine;
using LorvaTo.Client;
using LorvaTo.Ragerun;

namespace UI
{
    public class UIApplyFriendItem : UIScrollItem
    {
        #region 变量
        public GameObject[] child;
        public GameObject[] opreat;
        public UISprite[] head;
        public UISprite[] medal;
        public UILabel[] names;
        #endregion

        #region 属性
        public UIApplyFriendItemData data
        {
            get { return itemData as UIApplyFriendItemData; }
        }
        #endregion

        #region 方法

        public void OnOpreat0()
        {
            UIApplyFriend.SOnItemOpreat(this, 0);
            opreat[0].SetActive(false);
        }
        public void OnOpreat1()
        {
            UIApplyFriend.SOnItemOpreat(this, 1);
            opreat[1].SetActive(false);
        }

        /// <summary>
        /// Walks both slots, since the pair array always has two entries. Each action button is
        /// reactivated, and a filled slot shows its name, head icon and a medal from
        /// peopleInfo.grade; a null slot hides its child.
        /// </summary>
        protected override void fcSetItem()
        {
            for (int i = 0; i < data.packageData.Length; ++i)
            {
                opreat[i].SetActive(true);
                if (data.packageData[i] != null)
                {
                    child[i].SetActive(true);

                    names[i].text = data.packageData[i].name;
                    UIUtilities.LoadIcon(head[i], data.packageData[i].head);
                    UIUtilities.LoadMedalIcon(medal[i], data.packageData[i].peopleInfo.grade);
                }
                else
                {
                    child[i].SetActive(false);
                }
            }
        }
        #endregion
    }

    public class UIApplyFriendItemData : IUIScrollItemData
    {
        #region 变量
        #endregion

        #region 属性
        public MomoCommunication.Communication[] packageData;

        /// <summary>
        /// IDData joins both ids. A missing player is replaced by the current Time.time, so a row
        /// whose second slot is null gets an id that depends on when it was built.
        /// </summary>
        public UIApplyFriendItemData(MomoCommunication.Communication _c1, MomoCommunication.Communication _c2)
        {
            packageData = new MomoCommunication.Communication[2];
            packageData[0] = _c1;
            packageData[1] = _c2;

            string _name1 = _c1 == null ? Time.time.ToString() : _c1.id;
            string _name2 = _c2 == null ? Time.time.ToString() : _c2.id;
            IDData = _name1 + _name2;
        }
        public int IDScroll
        {
            get;
            set;
        }
        public string IDData
        {
            get;
            set;
        }
        #endregion
    }
}
