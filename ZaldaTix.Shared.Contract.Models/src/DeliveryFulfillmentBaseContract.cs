/*
 * Carries a fulfillment's delivery method key, its start and end times as DateTime values, and
 * free-text notes.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class DeliveryFulfillmentBaseContract : BaseContract
    {
        public virtual System.Guid DeliveryMethodID { get; set; }
        public virtual System.Guid FulfillmentID { get; set; }
        public virtual System.DateTime FulfillmentStartTime { get; set; }
        public virtual System.DateTime FulfillmentEndTime { get; set; }
        public virtual string Notes { get; set; }
    }
}
