/*
 * Records a user's entry against an order, in the same shape as the line and payment logs, with a
 * nullable tenant link.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderStatusLogBaseContract : BaseContract
    {
        public virtual Guid OrderStatusLogID { get; set; }
        public virtual Guid OrderID { get; set; }

        public virtual Guid UserID { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class OrderStatusLogContract : OrderStatusLogBaseContract
    {
    }
}
