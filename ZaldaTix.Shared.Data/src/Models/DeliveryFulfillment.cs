/*
 * A Fulfillment subtype that adds the chosen DeliveryMethod and any DeliveryModifiers applied to
 * the delivery.
 */
using System;
using System.Collections.Generic;

namespace ZaldaTix.Shared.Data.Models
{
    public class DeliveryFulfillment : Fulfillment
    {
        public Guid DeliveryMethodID { get; set; }
        public DeliveryMethod DeliveryMethod { get; set; }

        public ICollection<DeliveryModifier> DeliveryModifiers { get; set; } 

    }
}
