/*
 * Pairs an invoice source's Guid key with a description.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class InvoiceSourceBaseContract : BaseContract
    {
        public virtual System.Guid InvoiceSourceID { get; set; }
        public virtual string Description { get; set; }
    }
}
