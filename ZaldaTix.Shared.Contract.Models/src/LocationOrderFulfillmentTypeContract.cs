namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete location fulfillment type shape with no members of its own.
    /// </summary>
    public class LocationOrderFulfillmentTypeContract : LocationOrderFulfillmentTypeBaseContract
    {
    }
}
