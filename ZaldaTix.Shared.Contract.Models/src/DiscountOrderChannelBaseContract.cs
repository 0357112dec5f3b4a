/*
 * Links a discount to an order channel; the discount key is a Guid while the channel key is an
 * int.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DiscountOrderChannelBaseContract : BaseContract
    {
        public virtual System.Guid DiscountOrderChannelID { get; set; }
        public virtual System.Guid DiscountID { get; set; }
        public virtual int OrderChannelID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
