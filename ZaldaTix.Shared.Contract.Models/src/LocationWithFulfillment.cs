using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// A location with its order fulfillment types.
    /// </summary>
    public class LocationWithFulfillment
    {
        public LocationContract Location { get; set; }
        public List<LocationOrderFulfillmentTypeContract> LocationOrderFulfillments { get; set; }
    }
}
