/*
 * Concrete delivery fulfillment contract that adds no members to its base.
 */
using ZaldaTix.Shared.Data.Models;


namespace ZaldaTix.Shared.Contract.Models
{
    public class DeliveryFulfillmentContract : DeliveryFulfillmentBaseContract
    {
    }
}
