/*
 * Records a user's entry against an order line, with a concrete subclass that adds nothing; UserID
 * is required while the tenant link may be null.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderLineStatusLogBaseContract : BaseContract
    {
        public virtual Guid OrderLineStatusLogID { get; set; }
        public virtual Guid OrderLineID { get; set; }

        public virtual Guid UserID { get; set; }
        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class OrderLineStatusLogContract : OrderLineStatusLogBaseContract
    {
    }
}
