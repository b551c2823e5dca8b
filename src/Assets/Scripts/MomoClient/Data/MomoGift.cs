namespace LorvaTo.Client
{
    /// <summary>
    /// 礼包类信息。
    /// </summary>
    public class MomoGift
    {
        /// <summary>
        /// 获取或设置类别ID。
        /// </summary>
        /// <value>类别ID。</value>
        public int id;

        /// <summary>
        /// 获取或设置类别名称。。
        /// </summary>
        /// <value>类别名称。</value>
        public string description;

        /// <summary>
        /// 获取或设置礼包名称。
        /// </summary>
        /// <value>礼包名称。</value>
        public string name;

        /// <summary>
        /// 获取或设置礼包兑换码。
        /// </summary>
        /// <value>兑换码。</value>
        public string code;

        /// <summary>
        /// 获取或设置礼包等级。
        /// </summary>
        /// <value>等级。</value>
        public string grade;

        /// <summary>
        /// 获取或设置礼包奖励。
        /// </summary>
        /// <value>奖励</value>
        public string reward;

        /// <summary>
        /// 获取或设置可兑换的渠道ID。
        /// </summary>
        /// <value>渠道ID。</value>
        public int channel;

        /// <summary>
        /// 获取或设置礼包类型。
        /// </summary>
        /// <value>礼包类型。</value>
        public int category;

        /// <summary>
        /// 获取或设置有效时间。
        /// </summary>
        /// <value>有效时间。</value>
        public int time_limit;

        /// <summary>
        /// 获取或设置有效时间开始。
        /// </summary>
        /// <value>有效时间开始。</value>
        public int begin_time;

        /// <summary>
        /// 获取或设置有效时间结束。
        /// </summary>
        /// <value>有效时间结束。</value>
        public int end_time;

        /// <summary>
        /// 获取或设置显示时间类型。
        /// </summary>
        /// <value>显示时间类型。</value>
        public int show_time_type;

        /// <summary>
        /// 获取或设置显示开始时间。
        /// </summary>
        /// <value>显示开始时间。</value>
        public int show_time_begin;

        /// <summary>
        /// 获取或设置显示结束时间。
        /// </summary>
        /// <value>显示结束时间。</value>
        public int show_time_end;

        /// <summary>
        /// 获取或设置是否已领取该礼包。
        /// </summary>
        /// <value>是否已领取该礼包。</value>
        public int recieved;

        /// <summary>
        /// 获取或设置是否满足领取条件。
        /// </summary>
        /// <value>是否满足领取条件。</value>
        public int qualify;

        /// <summary>
        /// 判断是否已领取此礼包。
        /// </summary>
        /// <value>是否已领取此礼包。</value>
        public bool HasReceived
        {
            get
            {
                // Only the value 1 counts as received; 0 or any other number reads as not
                // received.
                return recieved == 1;
            }
        }

        /// <summary>
        /// 判断是否满足领取此礼包的条件。
        /// </summary>
        /// <value>是否满足领取此礼包的条件。</value>
        public bool QualifiedToReceive
        {
            get
            {
                // Only the value 1 counts as qualified.
                return qualify == 1;
            }
        }

        /// <summary>
        /// 设置为已领取此礼包。
        /// </summary>
        public void SetAsReceived()
        {
            // Changes only this local object; nothing is sent to the server here.
            recieved = 1;
        }

        /// <summary>
        /// 礼包数据切割
        /// </summary>
        public string[] fcGetRewards()
        {
            // Returns null rather than an empty array when there is no reward, so callers must
            // check for null.
            if (string.IsNullOrEmpty(reward))
            {
                return null;
            }

            // Empty segments are kept: "a;;b" gives three entries, the middle one empty.
            return reward.Split(';');
        }
    }
}
