namespace LorvaTo.Client
{
    public class MomoNoviceGuideData
    {
        /// <summary>
        /// 新手引导的id
        /// </summary>
        public int id;

        /// <summary>
        /// 相关信息是否关联信息点
        /// </summary>
        public int relyPoint;

        /// <summary>
        /// 需要引导时间
        /// </summary>
        public float needTime;

        /// <summary>
        /// 前一个id
        /// </summary>
        public string preId;

        /// <summary>
        /// 新手引导根节点名字
        /// </summary>
        public string rootName;

        /// <summary>
        /// 问了省事，prefab的数据就存在这里了
        /// </summary>
        public string prefab;

        /// <summary>
        /// 相关的ui窗口的数据
        /// </summary>
        private string[] relyObjectsName;

        /// <summary>
        /// 是否关联信息点
        /// </summary>
        public bool isRelyPoint
        {
            get
            {
                return relyPoint == 1;
            }
        }
    }
}
