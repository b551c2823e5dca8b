/*
 * Wraps a Communication as scroll-list item data, with its id converted to text for IDData;
 * IDScroll is not set here.
 */
using LorvaTo.Client;
using LorvaTo.Ragerun;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 好友
    /// </summary>
    public class UICommunicationData : IUIScrollItemData
    {
        public MomoCommunication.Communication packageData;

        public UICommunicationData(MomoCommunication.Communication _friend)
        {
            IDData = _friend.id.ToString();
            packageData = _friend;
        }
        public int IDScroll { get; set; }
        public string IDData { get; set; }
    }
}
