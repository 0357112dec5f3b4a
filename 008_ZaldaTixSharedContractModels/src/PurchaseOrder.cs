using System;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Amount is float, not decimal like the other money fields, so it can lose cents.
    /// </summary>
    public abstract class PurchaseOrderBaseContract : BaseContract
    {
        public virtual Guid PurchaseOrderID { get; set; }
        public virtual float Amount { get; set; }
        public virtual string Description { get; set; }
        public virtual Guid VendorID { get; set; }
    }

    public class PurchaseOrderContract : PurchaseOrderBaseContract
    {
    }
}
