namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// Discriminator of the Fulfillment hierarchy.
    /// </summary>
    public enum FulfillmentType
    {
        DELIVERY_EXTERNAL,
        DELIVERY_INTERNAL
    }
}
