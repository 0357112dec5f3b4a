/*
 * Records table-service fulfillment for a table number, with a start and end DateTime and
 * free-text notes; nothing checks that the end follows the start.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class TableServiceFulfillmentBaseContract : BaseContract
    {
        public virtual int TableNumber { get ; set ; }
        public virtual Guid FulfillmentID { get ; set ; }
        public virtual DateTime FulfillmentStartTime { get ; set ; }
        public virtual DateTime FulfillmentEndTime { get ; set ; }
        public virtual string Notes { get ; set; }
    }

    public class TableServiceFulfillmentContract : TableServiceFulfillmentBaseContract
    {
    }
}
