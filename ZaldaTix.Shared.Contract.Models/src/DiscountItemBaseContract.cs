/*
 * Links a discount to one item by Guid keys, with an optional tenant identifier.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DiscountItemBaseContract : BaseContract
    {
        public virtual System.Guid DiscountItemID { get; set; }
        public virtual System.Guid DiscountID { get; set; }
        public virtual System.Guid ItemID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
