/*
 * Service charge setting plus the fulfillment types it is linked to.
 */
using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    public class ServiceChargeSettingContract : ServiceChargeSettingBaseContract
    {
        public List<ServiceChargeOrderFulfillmentTypeContract> ServiceChargeOrderFulfillmentTypes { get; set; }
    }
}
