/*
 * Holds a delivery provider's Guid key, name and image URL string.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ExternalDeliveryProviderBaseContract : BaseContract
    {
        public virtual System.Guid ExternalDeliveryProviderID { get; set; }
        public virtual string Name { get; set; }
        public virtual string ImageUrl { get; set; }
    }
}
