/*
 * Holds one discount row for an order line as plain properties.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderLineDiscountBaseContract : BaseContract
    {
        public virtual Guid OrderLineDiscountID { get; set; }
        public virtual Guid OrderLineID { get; set; }

        /// <summary>
        /// The descriptive inputs are nullable, so a row can carry only DiscountAmount, which is
        /// non-nullable and reads 0m when never set.
        /// </summary>
        public virtual int? SortNumber { get; set; }
        public virtual bool? IsPercentageDiscount { get; set; }
        public virtual decimal? DiscountValue { get; set; }
        public virtual Guid? DiscountID { get; set; }
        public virtual Guid? RefOrderDiscountID { get; set; }
        public virtual decimal DiscountAmount { get; set; }
        public virtual Guid? UserID { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
