/*
 * Describes one variant option attached to an order line, keyed by its own Guid and the line's,
 * with a decimal price addition; the concrete subclass adds no members and only makes the abstract
 * shape instantiable.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderLineComboVariantOptionBaseContract : BaseContract
    {
        public virtual Guid OrderLineComboVariantOptionID { get; set; }
        public virtual Guid OrderLineID { get; set; }
        public virtual Guid VariantOptionID { get; set; }
        public virtual decimal PriceAdd { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class OrderLineComboVariantOptionContract : OrderLineComboVariantOptionBaseContract
    {
    }
}
