/*
 * Holds invoice data as virtual properties over BaseContract, including decimal discount and sale
 * price, order and PO numbers, and a link to its source.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class InvoiceBaseContract : BaseContract
    {
        public virtual System.Guid InvoiceID { get; set; }
        public virtual int CheftechId { get; set; }
        public virtual string Description { get; set; }
        public virtual decimal Discount { get; set; }
        public virtual bool AggregateItem { get; set; }
        public virtual decimal SalePrice { get; set; }
        public virtual string SerialNumber { get; set; }
        public virtual string ItemNotes { get; set; }
        /// <summary>
        /// Line item details are carried as one string here.
        /// </summary>
        public virtual string LineItemDetails { get; set; }
        public virtual string OrderNumber { get; set; }
        public virtual string PONumber { get; set; }
        public virtual System.Guid InvoiceSourceID { get; set; }
    }
}
