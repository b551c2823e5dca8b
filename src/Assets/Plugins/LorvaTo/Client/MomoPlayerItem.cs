/*
 * Base record for a shop item: identity, category, sort order, prices and descriptive text, with
 * an optional chip record for upgrade progress. FinalCost and FinalPaymentType resolve the price,
 * and subclasses override them. Clone builds a new item and CopyTo copies the shared fields. Items
 * order by SortingNumber.
 */
using System;
using System.Collections.Generic;

namespace LorvaTo.Client
{
    [Serializable]
    public class MomoPlayerItem : MomoObjectWithId, ICloneable, IComparable<MomoPlayerItem>, IPayableItem
    {
        /// <summary>
        /// Not serialized and not copied by Clone; it is attached through SetChips and read for
        /// upgrade progress, and subclasses also use it to spend chips.
        /// </summary>
        [NonSerialized]
        protected MomoPlayerChip chip;

        public MomoPlayerItem(int id, int categoryId) : base(id)
        {
            // CategoryId has a private setter, so only this constructor sets it.
            this.CategoryId = categoryId;
        }

        public MomoPlayerItem()
        {
        }

        public int CategoryId
        {
            get;
            private set;
        }

        public int SortingNumber
        {
            get;
            internal set;
        }

        public string Name
        {
            get;
            internal set;
        }

        public MomoPlayerItemPaymentType PaymentType
        {
            get;
            internal set;
        }

        public string Code
        {
            get;
            internal set;
        }

        public string Stunt
        {
            get;
            internal set;
        }

        public string Image
        {
            get;
            internal set;
        }
        public bool ForSale
        {
            get;
            internal set;
        }

        public int CoinCost
        {
            get;
            internal set;
        }

        public int DiamondCost
        {
            get;
            internal set;
        }

        public int Disaccount
        {
            get;
            internal set;
        }

        public string Description
        {
            get;
            internal set;
        }

        public string Effect
        {
            get;
            internal set;
        }

        public virtual MomoPlayerItemPaymentType FinalPaymentType
        {
            get
            {
                return this.PaymentType;
            }
        }

        public virtual int FinalCost
        {
            get
            {
                // ByCoins uses CoinCost; every other payment type falls through to DiamondCost.
                if (this.PaymentType == MomoPlayerItemPaymentType.ByCoins)
                {
                    return this.CoinCost;
                }

                return this.DiamondCost;
            }
        }

        public virtual object Clone()
        {
            var item = new MomoPlayerItem(Id, CategoryId);
            this.CopyTo(item);
            return item;
        }

        protected virtual void CopyTo(MomoPlayerItem item)
        {
            // Copies the descriptive and price fields. Id and CategoryId come from the constructor
            // that Clone uses, and chip is left out.
            item.Name = this.Name;
            item.PaymentType = this.PaymentType;
            item.Code = this.Code;
            item.CoinCost = this.CoinCost;
            item.Description = this.Description;
            item.DiamondCost = this.DiamondCost;
            item.Disaccount = this.Disaccount;
            item.Effect = this.Effect;
            item.ForSale = this.ForSale;
            item.Image = this.Image;
            item.SortingNumber = this.SortingNumber;
            item.Stunt = this.Stunt;
        }

        public bool IsCategory(MomoPlayerItemCategory category)
        {
            // Compares against the enum's integer value, which is how the constructor stores the
            // category.
            return this.CategoryId == (int)category;
        }

        public int CompareTo(MomoPlayerItem item)
        {
            return this.SortingNumber.CompareTo(item.SortingNumber);
        }

        internal void SetChips(MomoPlayerChip theChip)
        {
            this.chip = theChip;
        }

        public int GetCurrentLevelUpgradeChipsProgress()
        {
            // Returns the number of chips held, or 0 when no chip record is attached.
            if (chip != null)
            {
                return chip.Amount;
            }

            return 0;
        }
    }
}
