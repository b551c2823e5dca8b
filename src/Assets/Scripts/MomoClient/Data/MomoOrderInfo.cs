using System;

namespace LorvaTo.Client
{
    /// <summary>
    /// 账单信息。
    /// </summary>
    public class MomoOrderInfo
    {
        /// <summary>
        /// 获取订单标识。
        /// </summary>
        /// <returns>订单标识。</returns>
        public String OrderNo { get; internal set; }

        /// <summary>
        /// 获取订单支付方式；
        /// </summary>
        /// <returns>订单支付方式。</returns>
        public MomoOrderPaymentType PaymentType { get; internal set; }

        /// <summary>
        /// 获取订单支付状态。
        /// </summary>
        /// <returns>订单支付状态。</returns>
        public MomoOrderPaymentStatus Status { get; internal set; }

        /// <summary>
        /// 获取订单支付消息。
        /// </summary>
        /// <returns>订单消息。</returns>
        public String Message { get; internal set; }
    }
}
