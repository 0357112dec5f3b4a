/*
 * Pairs a service charge setting Guid with an order fulfillment type int code under its own key;
 * the concrete subclass adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ServiceChargeOrderFulfillmentTypeBaseContract : BaseContract
    {
        public virtual Guid ServiceChargeOrderFulfillmentTypeID { get; set; }
        public virtual Guid ServiceChargeSettingID { get; set; }

        public virtual int OrderFulfillmentTypeID { get; set; }

        public virtual Guid? TenantIdentifierID { get; set; }
    }

    public class ServiceChargeOrderFulfillmentTypeContract : ServiceChargeOrderFulfillmentTypeBaseContract
    {
    }
}
