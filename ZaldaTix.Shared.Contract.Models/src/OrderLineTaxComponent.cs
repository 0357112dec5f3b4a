/*
 * Stores one tax component for an order line: the tax's Guid, its rate and an amount.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderLineTaxComponentBaseContract : BaseContract
    {
        public virtual Guid OrderLineTaxComponentID { get; set; }
        public virtual Guid OrderLineID { get; set; }
        public virtual Guid TaxID { get; set; }
        /// <summary>
        /// Rate and amount are separate decimals; no code here derives one from the other.
        /// </summary>
        public virtual decimal TaxRate { get; set; }
        public virtual decimal TaxAmount { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class OrderLineTaxComponentContract : OrderLineTaxComponentBaseContract
    {
    }
}
