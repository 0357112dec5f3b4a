/*
 * Holds one tender against a receipt: the payment type as an int code and the tendered amount,
 * with a concrete subclass that adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class PaymentBaseContract : BaseContract
    {
        public virtual Guid PaymentID { get; set; }
        public virtual Guid ReceiptID { get; set; }
        public virtual int PaymentTypeID { get; set; }
        public virtual decimal TenderedAmount { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class PaymentContract : PaymentBaseContract
    {
    }
}
