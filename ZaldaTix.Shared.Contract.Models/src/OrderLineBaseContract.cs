/*
 * Declares the abstract shape of an order line as overridable auto-properties with no behaviour of
 * their own, so callers and derived types set every value. Links, pricing, tax flags, quantity,
 * totals and text sit side by side, and nothing here checks that the totals agree with price,
 * quantity or rate.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderLineBaseContract : BaseContract
    {
        public virtual Guid OrderLineID { get; set; }
        public virtual Guid OrderID { get; set; }
        public virtual Guid ItemID { get; set; }
        /// <summary>
        /// Nullable, so a line can carry no referenced line, while the required Guid links read
        /// Guid.Empty when unset.
        /// </summary>
        public virtual Guid? RefOrderLineID { get; set; }
        public virtual decimal Cost { get; set; }
        public virtual decimal Price { get; set; }
        

        /// <summary>
        /// TaxID can be null while TaxRate, a non-nullable decimal, still reads 0m when never set.
        /// </summary>
        public virtual Guid? TaxID { get; set; }
        public virtual decimal TaxRate { get; set; }
               
        public virtual bool IsTaxInclusive { get; set; }
        public virtual bool IsCombinedTax { get; set; }
        public virtual int OrderQuantity { get; set; }
        public virtual int UOMID { get; set; }

        public virtual decimal Subtotal { get; set; }
        public virtual decimal ItemDiscountAmount { get; set; }
        public virtual decimal OrderDiscountAmount { get; set; }
        public virtual decimal TaxAmount { get; set; }
        public virtual decimal NetSubtotal { get; set; }
        public virtual bool IsFreeItem { get; set; }

        public virtual string Note { get; set; }
        public virtual string VoidReason { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }
}
