/*
 * Holds one invoice line's details, tied to its invoice by InvoiceId and to a source by
 * InvoiceSourceID, with decimal discount and sale price.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class InvoiceLineItemDetailsBaseContract : BaseContract
    {
        public virtual System.Guid InvoiceLineItemDetailsID { get; set; }
        public virtual System.Guid InvoiceId { get; set; }
        public virtual int CheftechId { get; set; }
        public virtual string Description { get; set; }
        public virtual decimal Discount { get; set; }
        public virtual bool AggregateItem { get; set; }
        /// <summary>
        /// Decimal keeps money amounts exact in base ten, unlike float or double.
        /// </summary>
        public virtual decimal SalePrice { get; set; }
        public virtual string SerialNumber { get; set; }
        public virtual string ItemNotes { get; set; }
        public virtual string OrderNumber { get; set; }
        public virtual string PONumber { get; set; }
        public virtual System.Guid InvoiceSourceID { get; set; }
    }
}
