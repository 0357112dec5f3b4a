/*
 * Records an item at a location at a point in time, using Guid keys and a DateTime.
 */
using System;


namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class InventoryHistoryBaseContract : BaseContract
    {
        public virtual System.Guid InventoryHistoryID { get; set; }
        public virtual System.Guid ItemID { get; set; }
        public virtual System.Guid LocationID { get; set; }
        public virtual System.DateTime DateTime { get; set; }
    }
}
