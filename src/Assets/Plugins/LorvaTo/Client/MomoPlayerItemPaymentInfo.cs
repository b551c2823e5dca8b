namespace LorvaTo.Client
{
    /// <summary>
    /// 玩家物品付款后的信息
    /// </summary>
    public class MomoPlayerItemPaymentInfo
    {
        // 角色ID
        public string RoleId;
        // 购买的物品ID
        public int[] Items;
		
        // 购买的物品数量
        public int ItemCount;
		
        // 付款后剩余金币数
        public int RemainingCoins;
		
        // 付款后剩余钻石数
        public int RemainingDiamonds;
		
        // 付款后剩余技能点数
        public int RemainingSkillpoints;
    }
}
