/*
 * Links a discount to an item category by Guid keys, with an optional tenant identifier.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DiscountItemCategoryBaseContract : BaseContract
    {
        public virtual System.Guid DiscountItemCategoryID { get; set; }
        public virtual System.Guid DiscountID { get; set; }
        public virtual System.Guid ItemCategoryID { get; set; }
        public virtual System.Nullable<System.Guid> TenantIdentifierID { get; set; }
    }
}
