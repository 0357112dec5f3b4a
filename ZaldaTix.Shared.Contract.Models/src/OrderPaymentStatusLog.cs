/*
 * Records a user's entry against an order's payment, keyed by OrderID and UserID; the concrete
 * subclass only makes the abstract shape instantiable.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderPaymentStatusLogBaseContract : BaseContract
    {
        public virtual Guid OrderPaymentStatusLogID { get; set; }
        public virtual Guid OrderID { get; set; }

        public virtual Guid UserID { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class OrderPaymentStatusLogContract : OrderPaymentStatusLogBaseContract
    {
    }
}
