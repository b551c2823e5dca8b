/*
 * Exposes the payment type and cost that an item finally settles on, read-only.
 */
namespace LorvaTo.Client
{
    /// <summary>
    /// 可购买的物品：最终的支付方式和价格。
    /// </summary>
    public interface IPayableItem
    {
        MomoPlayerItemPaymentType FinalPaymentType { get; }

        int FinalCost { get; }
    }
}
