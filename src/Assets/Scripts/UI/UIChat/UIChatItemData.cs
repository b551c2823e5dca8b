using UnityEngine;
using LorvaTo.Client.Chat;

namespace UI
{
    /// <summary>
    /// Chat item data.
    /// </summary>
    public class UIChatItemData : IUIScrollItemData
    {
        private static int Id = 0;

        /// <summary>
        /// 聊天消息.
        /// </summary>
        public MomoChatMessage packageData = null;

        /// <summary>
        /// Gets or sets the I ds croll.
        /// </summary>
        /// <value>The I ds croll.</value>
        public int IDScroll { get; set; }

        /// <summary>
        /// Gets or sets the I ds data.
        /// </summary>
        /// <value>The I ds data.</value>
        public string IDData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UI.UIChatItemData"/> class.
        /// </summary>
        /// <param name="_data">Data.</param>
        public UIChatItemData(MomoChatMessage _data)
        {
            this.IDData = (++Id).ToString();
            this.packageData = _data;
        }
    }
}
