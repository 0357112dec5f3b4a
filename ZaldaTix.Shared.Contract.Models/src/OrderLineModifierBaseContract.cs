/*
 * Holds one modifier option applied to an order line; ParentOrderLineModifierID is nullable, so a
 * row can point at another modifier row or at none.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderLineModifierBaseContract : BaseContract
    {
        public virtual Guid OrderLineModifierID { get; set; }
        public virtual Guid OrderLineID { get; set; }
        public virtual Guid ModifierOptionID { get; set; }
        public virtual Guid? ParentOrderLineModifierID { get; set; }
        public virtual decimal PriceAdd { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
