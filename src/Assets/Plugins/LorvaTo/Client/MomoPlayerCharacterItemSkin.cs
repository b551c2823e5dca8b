/*
 * Describes a purchasable skin for a character: display data, the code of the character it belongs
 * to, prices and an expiry time. Price and payment type are derived from the two prices, and days
 * or hours left from the Unix timestamp through MomoUtility. Ownership and selection come from
 * MomoClient.CurrentPlayer, and the owning character is looked up lazily by code.
 */
using System;

namespace LorvaTo.Client
{
    /// <summary>
    /// 用户角色物品的皮肤
    /// </summary>
    [Serializable]
    public class MomoPlayerCharacterSkin : IPayableItem
    {
        private MomoPlayerCharacterItem originalItem;
        public int sortno;

        public MomoPlayerCharacterSkin()
        {
        }

        /// <summary>
        /// 皮肤的唯一代号（string类型）
        /// </summary>
        public string Code
        {
            get;
            internal set;
        }

        /// <summary>
        /// 皮肤名字
        /// </summary>
        public string Name
        {
            get;
            internal set;
        }

        /// <summary>
        /// 皮肤图标资源路径
        /// </summary>
        public string Icon
        {
            get;
            internal set;
        }

        /// <summary>
        /// 皮肤原来的代号
        /// </summary>
        public string OriginalCode
        {
            get;
            internal set;
        }

        /// <summary>
        /// 原来的物品
        /// </summary>
        public MomoPlayerCharacterItem OriginalItem
        {
            get
            {
                // Caches a character once found; a failed lookup leaves the cache null, so every
                // later call repeats the scan.
                if (this.originalItem != null)
                {
                    return this.originalItem;
                }

                this.originalItem = MomoPlayerCharacterItem.FindCharacterItemByCode(OriginalCode);

                return this.originalItem;
            }
        }

        /// <summary>
        /// 有效时限（秒为单位）
        /// </summary>
        public int ValidTime
        {
            get;
            internal set;
        }

        /// <summary>
        /// 到期时间(Unix时间戳格式)
        /// </summary>
        public int ExpireTime
        {
            get;
            internal set;
        }

        /// <summary>
        /// 金币价格（购买时间的价格）
        /// </summary>
        public int CoinPrice
        {
            get;
            internal set;
        }

        /// <summary>
        /// 钻石价格（购买时间的价格）
        /// </summary>
        public int DiamondPrice
        {
            get;
            internal set;
        }

        /// <summary>
        /// 当前最终的付款类型
        /// </summary>
        public MomoPlayerItemPaymentType FinalPaymentType
        {
            get
            {
                // Diamonds win whenever a diamond price is set, matching FinalCost. DiamondPrice 0
                // with CoinPrice 500 means 500 coins; DiamondPrice 20 means 20 diamonds whatever
                // the coin price.
                if (this.DiamondPrice > 0)
                {
                    return MomoPlayerItemPaymentType.ByDiamonds;
                }

                return MomoPlayerItemPaymentType.ByCoins;
            }
        }

        /// <summary>
        /// 当前最终所需的款项
        /// </summary>
        public int FinalCost
        {
            get
            {
                if (this.DiamondPrice > 0)
                {
                    return this.DiamondPrice;
                }

                return this.CoinPrice;
            }
        }

        /// <summary>
        /// 距离到期时间还剩几天
        /// </summary>
        public int RemainingDaysUntilExpire
        {
            get
            {
                // An ExpireTime of 0 or less is treated as no expiry and reports 0 days.
                if (this.ExpireTime > 0)
                {
                    return MomoUtility.GetSurplusDayFromUnixTimestamp(this.ExpireTime);
                }

                return 0;
            }
        }

        public int RemainingHourUntilExpire
        {
            get
            {
                if (this.ExpireTime > 0)
                {
                    return MomoUtility.GetSurplusHourFromUnixTimestamp(this.ExpireTime);
                }

                return 0;
            }
        }

        /// <summary>
        /// 是我拥有的皮肤?
        /// </summary>
        public bool IsMySkin
        {
            get
            {
                // Returns false rather than throwing when no player is loaded.
                return MomoClient.CurrentPlayer != null && MomoClient.CurrentPlayer.IsMySkin(this.Code);
            }
        }

        /// <summary>
        /// 是我选择的皮肤?
        /// </summary>
        public bool IsSelectedSkin
        {
            get
            {
                // Compares codes, so a different skin object with the same code still counts as
                // selected.
                return MomoClient.CurrentPlayer != null && MomoClient.CurrentPlayer.CurrentSkin != null && MomoClient.CurrentPlayer.CurrentSkin.Code.Equals(this.Code);
            }
        }
    }
}
