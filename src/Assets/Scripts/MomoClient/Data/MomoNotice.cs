namespace LorvaTo.Client
{
    /// <summary>
    /// 公告类。
    /// </summary>
    public class MomoNotice
    {
        /// <summary>
        /// 公告名称。
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// 公告开始时间。
        /// </summary>
        public string BeginTime { get; internal set; }

        /// <summary>
        /// 公告结束时间。
        /// </summary>
        public string EndTime { get; internal set; }

        /// <summary>
        /// 公告描述。
        /// </summary>
        public string Description { get; internal set; }
    }
}
