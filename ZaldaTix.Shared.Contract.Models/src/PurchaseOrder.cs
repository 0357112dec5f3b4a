/*
 * Abstract purchase order contract holding its key, decimal amount, description and vendor id,
 * with a concrete contract that adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PurchaseOrderBaseContract : BaseContract
    {
        public virtual Guid PurchaseOrderID { get; set; }
        public virtual decimal Amount { get; set; }
        public virtual string Description { get; set; }
        public virtual Guid VendorID { get; set; }
    }

    public class PurchaseOrderContract : PurchaseOrderBaseContract
    {
    }
}
