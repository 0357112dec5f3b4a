/*
 * Links a discount, by Guid, to an order fulfillment type, by int key, with an optional tenant
 * identifier.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DiscountOrderFulfillmentTypeBaseContract : BaseContract
    {
        public virtual System.Guid DiscountOrderFulfillmentTypeID { get; set; }
        public virtual System.Guid DiscountID { get; set; }
        public virtual int OrderFulfillmentTypeID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
