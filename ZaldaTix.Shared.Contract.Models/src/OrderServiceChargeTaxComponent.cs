/*
 * Has the same shape as the order line tax component but hangs off an order instead of a line,
 * pairing a tax Guid with a rate and an amount held as independent decimals.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderServiceChargeTaxComponentBaseContract : BaseContract
    {
        public virtual Guid OrderServiceChargeTaxComponentID { get; set; }
        public virtual Guid OrderID { get; set; }
        public virtual Guid TaxID { get; set; }
        public virtual decimal TaxRate { get; set; }
        public virtual decimal TaxAmount { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class OrderServiceChargeTaxComponentContract : OrderServiceChargeTaxComponentBaseContract
    {
    }
}
